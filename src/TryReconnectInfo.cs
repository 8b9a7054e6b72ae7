/// <summary>
/// What is being retried after a connection problem (Benzene init, device login or the game socket)
/// and how far the retry has got. None/Complete means nothing is pending.
/// </summary>
public class TryReconnectInfo
{
	public TryReconnectType tryReconnectType = TryReconnectType.None;
	public TryReconnectState tryReconnectState = TryReconnectState.Complete;

	public void SetTryReconnectInfo(TryReconnectType type, TryReconnectState state)
	{
		tryReconnectType = type;
		tryReconnectState = state;
	}
}
