/// <summary>
/// Name of the gacha lock popup in UIManager's UI list; the popup itself is a UI_LockContent.
/// </summary>
public static class UI_LockGacha
{
	public const string UIName = "LockGacha";
}
