/// <summary>
/// Name of the daily task lock popup in UIManager's UI list; the popup itself is a UI_LockContent.
/// </summary>
public static class UI_LockDailyTask
{
	public const string UIName = "LockDailyTask";
}
