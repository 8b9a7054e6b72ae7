/// <summary>
/// Reconnect message box states, where None is zero and the default.
/// </summary>
public enum ReconnectMsgBoxType
{
	None = 0,
	Disconnect,
	Reconnecting,
	Connected,
}
