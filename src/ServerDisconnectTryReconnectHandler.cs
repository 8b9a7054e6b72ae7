/// <summary>
/// Retries after a server disconnect by asking NetManager to reconnect, then records the
/// ServerDisconnect retry as requesting.
/// </summary>
public class ServerDisconnectTryReconnectHandler : TryReconnectHandler
{
    public override void TryReconnect()
    {
        Singleton<NetManager>.Instance.RequestReconnect();

        Singleton<NetManager>.Instance.tryReconnectInfo.SetTryReconnectInfo(TryReconnectType.ServerDisconnect, TryReconnectState.Requesting);
    }
}
