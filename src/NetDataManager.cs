using UnityEngine;

/// <summary>
/// Holds what the game server (and the Benzene platform) sent: one info object per mode, filled by
/// the packet handlers and read by the screens, plus a few flags of the login and stage flow.
/// </summary>
public partial class NetDataManager : Singleton<NetDataManager>
{
	public LoginInfo Login = new LoginInfo();
	public ScenarioInfo Scenario = new ScenarioInfo();
	public CastleDefenseInfo CastleDefense = new CastleDefenseInfo();
	public GambleInfo Gamble = new GambleInfo();
	public BossInfo Boss = new BossInfo();
	public FriendInfo Friend = new FriendInfo();
	public StoreInfo Store = new StoreInfo();
	public BenzeneClientEvent ClientEvent = new BenzeneClientEvent();

	/// <summary>
	/// Set from the login reply: false means the account has no game data yet (sign-up needed).
	/// </summary>
	public bool isExistMyAccount = false;

	/// <summary>
	/// Name sent in the last create-game-data request; saved as AccountID once the server accepts it.
	/// </summary>
	public string creatingPlayerId = string.Empty;

	/// <summary>
	/// True while the stage is being restarted from its result screen, so the begin reply keeps
	/// the current stage.
	/// </summary>
	public bool restartStage = false;

	/// <summary>
	/// Set while the lobby waits for the basic user data reply, and when the wait began
	/// (Time.realtimeSinceStartup).
	/// </summary>
	public bool waitingUserGameDataBasic = false;
	public float waitingUserGameDataBasicTime = 0f;

	/// <summary>
	/// Which clear conditions a lost stage had still reached, for the defeat screen.
	/// </summary>
	public bool defeatScoreComplete = false;
	public bool defeatConditionComplete = false;

	/// <summary>
	/// Drops the packets kept for the stage just played, when the player leaves for another mode.
	/// </summary>
	public void PacketClear()
	{
		Scenario.scenarioBeginStageReq = null;
		Scenario.scenarioBeginStageRes = null;
		Scenario.scenarioFinishStageRes = null;
		Scenario.reqRewardDataId = 0;
	}

	/// <summary>
	/// Replaces the Facebook friends with the re-sorted list the stage finish reply carries and
	/// rebuilds the scenario ranking from it.
	/// </summary>
	public void UpdateFacebookFriendList(cFacebookFriendInfo[] friendInfoList)
	{
		if (null == friendInfoList)
			return;

		if (null == Friend.facebookFriendListRes)
			Friend.facebookFriendListRes = new cGC_FACEBOOK_FRIEND_LIST_RES();

		Friend.facebookFriendListRes.facebookFriendInfoList = friendInfoList;
		Friend.SortScenarioRanking();
	}
}
