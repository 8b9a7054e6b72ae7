/*
 * Holds game-wide constants read from one JSON document. GameConstantHandler.Json_Parser
 * deserializes the whole text into a GameConstantData tree whose sections match its field names.
 * The handler then exposes currency caps and the stage order numbers at which features open. The
 * static properties reach the handler through the GameDataManager singleton, so they need that
 * instance to have parsed its JSON first.
 */
using ProjectA;
using JsonFx.Json;

/// <summary>
/// Sections are filled by matching field names to JSON keys; a section absent from the JSON stays
/// null, and reading through it throws.
/// </summary>
public class GameConstantData
{
    public GameConstantCurrencyData Currency;
    public GameConstantPlayerData Player;
    public GameConstantFriendData Friend;
    public GameConstantCastleDefenseData CastleDefense;
    public GameConstantAchievementDailyData AchievementDaily;
    public GameConstantScoreChallengeData ScoreChallenge;
    public GameConstantGachaData Gacha;
    public GameConstantScenarioData Scenario;
    public GameConstantBossData Boss;
}

public class GameConstantCurrencyData
{
    /// <summary>
    /// MaxScroll is an int, but GetMaxCurrency widens it to long like the other caps.
    /// </summary>
    public long MaxRuby;
    public long MaxGold;
    public int MaxScroll;
    public long MaxDefSword;
    public int MaxGachaFreeTicket;
    public int MaxBossTicket;
}

public class GameConstantBossData
{
    public int ActivationStageOrderNumber;
    public int IntervalInSecs;
    public int CalculationTimeInSecs;
}

public class GameConstantPlayerData
{
    public int MinNicknameLetterCount;
    public int MaxNicknameLetterCount;
    public int InitialGold;
    public int InitialRuby;
    public int InitialScroll;
    public int DefaultScrollRegenIntervalInSecs;
    public int DefaultDefSwordRegenIntervalInSecs;
    public int DefSwordRegenAmount;
    public int RubyCostForRoulette;
    public int InitialDefSword;

}

public class GameConstantFriendData
{
    public int GiftSendingIntervalInSecs;
    public int GiftRequestingIntervalInSecs;
    public int UnsealingThemeRequestingIntervalInSecs;
    public int MaxFriendCount;
    public int MaxTakingRequestCount;
    public int MaxDisplayingRequestCount;
    public int MaxRemovingFriendCountPerDay;
    public int FacebookLinkingRewardRuby;
}

public class GameConstantScenarioData
{
    public long TimeForUnsealingThemeInSecs;
    public int FacebookFriendRankUpRubyReward;
    public int FreeItemUnlockStageOrderNumber;
    public int MaxFreeItemPoint;
    public int[] ItemTutorialStageOrderNumber;
    public int[] ItemTutorialItemGuid;
}

public class GameConstantCastleDefenseData
{
    public int DefActivationStageOrderNumber;
    public int DefCalculationTimeInSecs;
    public int DefWeeklyTotalDefault;
    public int DefUnitMaxLevel;
    public int DefDefaultCost;
}

public class GameConstantAchievementDailyData
{
    public int ActivationStageOrderNumber;
}

public class GameConstantScoreChallengeData
{
    public int CalculationTimeInSecs;
    public int ActivationStageOrderNumber;
    public int EntranceFee;
    public int PlayTimeInMinutes;
}

public class GameConstantGachaData
{
    public int InitialGachaFreeTicket;
    public int DefaultGachaFreeTicketUseIntervalInSecs;
    public int ActivationStageOrderNumber;
}

public class GameConstantHandler : DataHandlerBase
{
    public GameConstantData constantData;
    
    public GameConstantHandler(EDataType dataType, string filePath) : base(dataType, filePath)
	{
    }

    public override bool Json_Parser(string jsonString)
    {
        // Each call replaces the whole constant tree.
        constantData = JsonReader.Deserialize<GameConstantData>(jsonString);
        return true;
    }

    /// <summary>
    /// Only Gold, Ruby, Scroll and DefSword are mapped here; any other item type returns 0.
    /// Requires constantData and its Currency section to be non-null.
    /// </summary>
    public long GetMaxCurrency(ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.Gold:
                return constantData.Currency.MaxGold;
            case ItemType.Ruby:
                return constantData.Currency.MaxRuby;
            case ItemType.Scroll:
                return constantData.Currency.MaxScroll;
            case ItemType.DefSword:
                return constantData.Currency.MaxDefSword;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Reads through the singleton on every access rather than caching, so it always reflects the
    /// latest parsed constants.
    /// </summary>
    public static int openDefenceChallengeStageOderID
    {
        get
        {
            return Singleton<GameDataManager>.Instance.GameConstant.constantData.CastleDefense.DefActivationStageOrderNumber;
        }
    }
    /// <summary>
    /// Same lookup path as above, for the score challenge section.
    /// </summary>
    public static int openScoreChallengeStageOderID
    {
        get
        {
            return Singleton<GameDataManager>.Instance.GameConstant.constantData.ScoreChallenge.ActivationStageOrderNumber;
        }
    }
    /// <summary>
    /// Same lookup path, for the daily achievement section.
    /// </summary>
    public static int openDailyTaskStageOderID
    {
        get
        {
            return Singleton<GameDataManager>.Instance.GameConstant.constantData.AchievementDaily.ActivationStageOrderNumber;
        }
    }

	/// <summary>
	/// Same lookup path, for the gacha section.
	/// </summary>
	public static int openGachaStageOderID
	{
		get
		{
			return Singleton<GameDataManager>.Instance.GameConstant.constantData.Gacha.ActivationStageOrderNumber;
		}
	}
}
