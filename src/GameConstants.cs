/// <summary>
/// Root folder of the data tables under Resources (the same folder as ProjectA.Path.PF_GameData).
/// </summary>
public static class GameConstants
{
	public const string GAMEDATA_PATH_REF = ProjectA.Path.PF_GameData;
}
