/// <summary>
/// Retries the device login step by starting a new login through BenzeneManager, then marks that
/// retry as requesting in NetManager.
/// </summary>
public class BenzeneLoginTryReconnectHandler : TryReconnectHandler
{
    public override void TryReconnect()
    {
        Singleton<BenzeneManager>.Instance.StartDeviceLogin(new BenzeneCallBack.DeviceLoginCallback());

        Singleton<NetManager>.Instance.tryReconnectInfo.SetTryReconnectInfo(TryReconnectType.BenzeneDeviceLogin, TryReconnectState.Requesting);
    }
}
