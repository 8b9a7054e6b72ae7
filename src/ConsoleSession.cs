/// <summary>
/// The dev console's copy of what the server last sent about the test user.
/// </summary>
public class ConsoleSession
{
	public cGC_USER_GAME_DATA_GENERAL_RES user;
	public cGC_USER_GAME_DATA_SCENARIO_MODE_RES scenario;
	public cGC_USER_GAME_DATA_CASTLE_DEFENSE_RES castleDefense;
	public cGC_USER_GAME_DATA_GAMBLE_RES gamble;
	public cGC_GACHA_LIST_RES gacha;
	public cGC_GAME_FRIEND_LIST_RES gameFriends;

	public void Set(cGC_USER_GAME_DATA_GENERAL_RES data) { user = data; }
	public void Set(cGC_USER_GAME_DATA_SCENARIO_MODE_RES data) { scenario = data; }
	public void Set(cGC_USER_GAME_DATA_CASTLE_DEFENSE_RES data) { castleDefense = data; }
	public void Set(cGC_USER_GAME_DATA_GAMBLE_RES data) { gamble = data; }
}
