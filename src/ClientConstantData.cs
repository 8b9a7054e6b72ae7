/*
 * Plain classes shaped to match the client constant JSON: ClientConstantHandler deserializes the
 * whole document into ClientConstantData, whose fields each hold one section, so field names must
 * stay in step with the JSON keys.
 */
using System.Collections.Generic;
/// <summary>
/// Client constant Json
/// </summary>
public class ClientConstantData
{
	public ClientData Client;
	public ScenarioConstantData Scenario;
	public FriendData Friend;
	public ClientConstantTutorialData Tutorial;
	public DefenseChallengeData CastleDefense;
	public BossChallengeData BossChallenge;
	public ScoreChallengeData ScoreChallenge;
}

public class ClientData
{
	public int DefaultLanguage;
	public int DefaultTitleID;
	public int RefreshButtonTime;	// 새로 고침 버튼에 대한 간격 (sec)
}

public class ScenarioConstantData
{
	public int RequestFaceBookConnectStageOderID;
	public int RequestStoreReviewStageOrderID;
	public int StageCount;
	public int FreeItemPointMax;  
	/// <summary>
	/// Raw ';'-separated text from the JSON; ClientConstantHandler splits it into
	/// stageEnterItemArray after loading.
	/// </summary>
	public string StageEnterItem; // 구분자로 들어있음 - 무기 강화용
	/// <summary>
	/// Derived from StageEnterItem by ClientConstantHandler, with empty entries dropped.
	/// </summary>
	public int[] stageEnterItemArray;	// stageEnterItemArray
}

public class FriendData
{
	public int GameFriendRefreshTime;  
	public int FbInviteCountMax;  
}

public class ClientConstantTutorialData
{
	public long PlayerGold;
	public bool IgnorScenarioItemPurchasePrice;
	/// <summary>
	/// Tutorial item grants, each pairing an item guid with a count.
	/// </summary>
	public List<ClientConstantItemInfo> list;
}

public class ClientConstantItemInfo
{
	public int ItemGuid;
	public int ItemCount;
}

public class DefenseChallengeData
{
	public int MaxHeroSlot;
	public int MaxArcherSlot;
	public int FirstPlayAchievementsNum;
	public int ThirdPlayAchievementsNum;
	public int DefaultGate;
	public int ModeOpenTextId;
}

public class BossChallengeData
{
	public int MaxHeroSlot;					// 보스모드에서 선택할수있는 최대 유닛수..
	public int ModeOpenTextId;
}

public class ScoreChallengeData
{
	public int ModeOpenTextId;
}
