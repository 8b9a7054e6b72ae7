/*
 * Builds and holds the game's static data tables. Each table is a handler loaded in CSV, XML, Json
 * or internal form, mostly from paths under GameConstants.GAMEDATA_PATH_REF, and exposed through a
 * property with a private setter. Init loads localized text first and subscribes to
 * LocalizeManager language changes. It then constructs every handler and runs the extra Init steps
 * and extension initializers that need the loaded tables. When the language does change,
 * ReloadLanguageDatas rebuilds the text and a subset of the tables and repeats their dependent
 * setup. The class also answers wave lookups by score from DefWaveData and loads text assets from
 * resources.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class GameDataManager : Singleton<GameDataManager>
{
    /// <summary>
    /// Shared by Init and ReloadLanguageDatas so both build the stage table from the same path.
    /// </summary>
    public static string StageDataPath = GameConstants.GAMEDATA_PATH_REF + "/StageData";
	/// <summary>
	/// Points at the Kor locale folder; LoadTextDatas builds its own path from the current language
	/// tag instead.
	/// </summary>
	public static string TextDataPath = string.Format("{0}/Localize/Kor/{1}", GameConstants.GAMEDATA_PATH_REF, "TextData");

    #region Data Varialbes
    /// <summary>
    /// 게임 상수 데이터
    /// </summary>
    public GameConstantHandler GameConstant
    {
        get;
        private set;
    }
    
    /// <summary>
    /// 월드별 스테이지 데이터
    /// </summary>
    public ThemeDataHandler ThemeTable
    {
        get;
        private set;
    }

    /// <summary>
    /// 스테이지별 스테이지 데이터
    /// </summary>
    public StageDataHandler StageTable
    {
        get;
        private set;
    }

    /// <summary>
    /// 아이템 정보
    /// </summary>
    public ItemDataHandler itemDataHandler
    {
        get;
        private set;
    }

    /// <summary>
    /// Like the other tables here, this can be set only inside this class; a reload assigns a new
    /// instance, so a reference fetched before a reload keeps pointing at the old handler.
    /// </summary>
    public AchievementDataHandler achievementDataHandler
    {
        get;
        private set;
    }

    public ArrangeStageDataHandler arrangeStageDataHandler
    {
        get;
        private set;
    }

    public StageBuffDataHandler stageBuffDataHandler
    {
        get;
        private set;
    }

    public StoreDataHandler storeDataHandler
    {
        get;
        private set;
    }

    public TextDataHandler textDataHandler
    {
        get;
        private set;
    }

    public MessageDataHandler messageDataHandler
    {
        get;
        private set;
    }

    public UnitDataHandler unitDataHandler
    {
        get;
        private set;
    }

    public UnitPrefabDataHandler unitPrefabDataHandler
    {
        get;
        private set;
    }

    public KioskDataHandler kioskDataHandler
    {
        get;
        private set;
    }

    public RandomBoxDataHandler randomBoxDataHandler
    {
        get;
        private set;
    }

    /// <summary>
    /// Loaded from Json alongside GameConstant and not rebuilt on a language change.
    /// </summary>
    public ClientConstantHandler ClientConstant
    {
        get;
        private set;
    }

    public FriendMailDataHandler friendMailDataHandler
    {
        get;
        private set;
    }

    public RewardMailDataHandler rewardMailDataHandler
    {
        get;
        private set;
    }

    public SocialNoticeDataHandler socialNoticeDataHandler
    {
        get;
        private set;
    }

    public PublicNoticeDataHandler publicNoticeDataHandler
    {
        get;
        private set;
    }

    public EffectDataHandler effectDataHandler
    {
        get;
        private set;
    }

    public IconTextureDataHandler iconTextureDataHandler
    {
        get;
        private set;
    }

    public SoundDataHandler soundDataHandler
    {
        get;
        private set;
    }

   
    /// <summary>
    /// Generic tables are typed by their row class; lookups such as GetData and GetDataList come
    /// from this handler type.
    /// </summary>
    public GenericDataHandler<ExperienceData> experienceDataHandler
    {
    	get;
    	private set;
    }
    
    public GenericDataHandler<TitleData> titleDataHandler
    {
    	get;
    	private set;
    }

	public GenericDataHandler<DefRotationMapData> DefRotationMapDataHandler
	{
		get;
		private set;
	}

	public GenericDataHandler<DefUnitBuffData> DefUnitBuffDataHandler
	{
		get;
		private set;
	}

	public GenericDataHandler<DefUnitData> DefUnitDataHandler
	{
		get;
		private set;
	}

	public GenericDataHandler<DefUnitLevelData> DefUnitLevelDataHandler
	{
		get;
		private set;
	}

	public GenericDataHandler<DefWaveData> DefWaveDataHandler
	{
		get;
		private set;
	}
	
	public GenericDataHandler<DefWeeklyTotalData> DefWeeklyTotalDataHandler
	{
		get;
		private set;
	}

	public GenericDataHandler<SocialNewsData> SocialNewsDataHandler
	{
		get;
		private set;
	}

	public GenericDataHandler<CombatGradeData> CombatGradeDataHandler
	{
		get;
		private set;
	}

	public GenericDataHandler<DefLeagueData> DefLeagueDataHandler
	{
		get;
		private set;
	}

	public GenericDataHandler<DefCombatLevelData> DefCombatLevelDataHandler
	{
		get;
		private set;
	}

	public GenericDataHandler<DefUnitGradeIconData> DefUnitGradeIconDataHandler
	{
		get;
		private set;
	}

	public GenericDataHandler<DefWeeklyBuffData> DefWeeklyBuffDataHandler
	{
		get;
		private set;
	}

	public GenericDataHandler<DefWeeklyBuffRaceData> DefWeeklyBuffRaceDataHandler
	{
		get;
		private set;
	}

	public GenericDataHandler<DefUnitLevelUpData> DefUnitLevelUpDataHandler
	{
		get;
		private set;
	}

	public GenericDataHandler<ScenarioBookRewardData> ScenarioBookRewardDataHandler
	{
		get;
		private set;
	}
	
	public GenericDataHandler<GachaData> GachaDataHandler
	{
		get;
		private set;
	}

	public GenericDataHandler<UserPortraitData> UserPortraitDataHandler 
	{
		get;
		private set;
	}

	public GenericDataHandler<BossAttackRankingRewardData> BossAttackRankingRewardDataHandler 
	{
		get;
		private set;
	}

	public GenericDataHandler<BossAttackRotationData> BossAttackRotationDataHandler 
	{
		get;
		private set;
	}

	/// <summary>
	/// Loaded only by Init; a language change leaves it as it is.
	/// </summary>
	public AddSoldierDataHandler addSoldierDataHandler 
	{
		get;
		private set;
	}

    /// <summary>
    /// Like addSoldierDataHandler, rebuilt only by Init.
    /// </summary>
    public LoadingTipDataHandler loadingTipDataHandler
    {
        get;
        private set;
    }
    #endregion

    #region Override
    protected override void Awake() 
    {
        // Awake only runs the Singleton base, so every table stays null until Init is called.
        base.Awake();
    }
    #endregion

    #region Public Method
    public void Init()
    {
		// Text loads first, and the listener is removed before it is added, so repeated Init calls
		// such as ReloadDatas leave one subscription.
		LoadTextDatas();
		Singleton<LocalizeManager>.Instance.LanguageChangeListener -= ReloadLanguageDatas;
		Singleton<LocalizeManager>.Instance.LanguageChangeListener += ReloadLanguageDatas;
		
		unitDataHandler = new UnitDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/UnitData");
		unitPrefabDataHandler = new UnitPrefabDataHandler(EDataType.XML, GameConstants.GAMEDATA_PATH_REF + "/UnitPrefabData");

        // GambleManager reads ScoreChallenge.CalculationTimeInSecs through this handler, so its
        // countdown methods need Init to have run.
        GameConstant = new GameConstantHandler(EDataType.Json, GameConstants.GAMEDATA_PATH_REF + "/GameConstant");
		ClientConstant = new ClientConstantHandler(EDataType.Json, GameConstants.GAMEDATA_PATH_REF + "/ClientConstant");

		achievementDataHandler = new AchievementDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/AchievementData", true);

		titleDataHandler = new GenericDataHandler<TitleData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/TitleData", true);
		experienceDataHandler = new GenericDataHandler<ExperienceData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/ExperienceData", true);

        arrangeStageDataHandler = new ArrangeStageDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/ArrangeStageData");
        stageBuffDataHandler = new StageBuffDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/StageBuffData");
        itemDataHandler = new ItemDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/ItemData");
        StageTable = new StageDataHandler(EDataType.CSV, StageDataPath);
        storeDataHandler = new StoreDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF+ "/StoreData");
        ThemeTable = new ThemeDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/ThemeData");
        kioskDataHandler = new KioskDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/KioskData");
        randomBoxDataHandler = new RandomBoxDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/RandomBoxData");

		friendMailDataHandler = new FriendMailDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/FriendMailData");
		rewardMailDataHandler = new RewardMailDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/RewardMailData");
		socialNoticeDataHandler = new SocialNoticeDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/SocialNoticeData");
		publicNoticeDataHandler = new PublicNoticeDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/PublicNoticeData");
		effectDataHandler = new EffectDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/EffectData");
		// The icon table comes from an internal, lower-cased resource path rather than the data
		// folder; LoadIconTextureData can rebuild it alone.
		iconTextureDataHandler = new IconTextureDataHandler(EDataType.InternalData, "5.Textures/3.UI/Icon".ToLower());
		soundDataHandler = new SoundDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/SoundData", true);

		DefRotationMapDataHandler = new GenericDataHandler<DefRotationMapData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefRotationMapData", true);
		DefUnitDataHandler = new GenericDataHandler<DefUnitData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefUnitData", true);
		DefUnitLevelDataHandler = new GenericDataHandler<DefUnitLevelData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefUnitLevelData", true);
		DefUnitBuffDataHandler = new GenericDataHandler<DefUnitBuffData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefUnitBuffData", true);
		DefWaveDataHandler = new GenericDataHandler<DefWaveData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefWaveData", true);
		DefWeeklyTotalDataHandler = new GenericDataHandler<DefWeeklyTotalData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefWeeklyTotalData", true);
		SocialNewsDataHandler = new GenericDataHandler<SocialNewsData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/SocialNewsData", true);
		CombatGradeDataHandler = new GenericDataHandler<CombatGradeData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/CombatGradeData", true);

		DefLeagueDataHandler = new GenericDataHandler<DefLeagueData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefLeagueData", true);
		DefCombatLevelDataHandler = new GenericDataHandler<DefCombatLevelData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefCombatLevelData", true);
		DefUnitGradeIconDataHandler = new GenericDataHandler<DefUnitGradeIconData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefUnitGradeIconData", true);
		DefWeeklyBuffDataHandler = new GenericDataHandler<DefWeeklyBuffData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefWeeklyBuffData", true);
		DefWeeklyBuffRaceDataHandler  = new GenericDataHandler<DefWeeklyBuffRaceData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefWeeklyBuffRaceData", true);
		DefUnitLevelUpDataHandler = new GenericDataHandler<DefUnitLevelUpData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefUnitLevelUpData", true);
		ScenarioBookRewardDataHandler = new GenericDataHandler<ScenarioBookRewardData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/ScenarioBookRewardData", true);
		GachaDataHandler = new GenericDataHandler<GachaData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/GachaData", true);

		UserPortraitDataHandler = new GenericDataHandler<UserPortraitData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/UserPortraitData", true);
		BossAttackRankingRewardDataHandler = new GenericDataHandler<BossAttackRankingRewardData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/BossAttackRankingRewardData", true);
		BossAttackRotationDataHandler = new GenericDataHandler<BossAttackRotationData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/BossAttackRotationData", true);

		addSoldierDataHandler = new AddSoldierDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/AddSoldierData");

        loadingTipDataHandler = new LoadingTipDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/LoadingTipData");

        // These calls must follow construction because they work on the tables just built; the
        // item and kiosk handlers need an explicit Init, and the extension classes are handed the
        // DefUnit, DefUnitLevel and Gacha tables.
        itemDataHandler.Init();
		kioskDataHandler.Init();

		DefUnitDataHandlerExtention.Init(DefUnitDataHandler);
		DefUnitLevelDataHandlerExtention.Init(DefUnitLevelDataHandler);
		GachaDataExtention.Init(GachaDataHandler);
    }
    #endregion

	#region Language
	void LoadTextDatas()
	{
		// Uses the language LocalizeManager currently reports.
		LoadTextDatas(Singleton<LocalizeManager>.Instance.CurrentLanguage);
	}

	public void LoadTextDatas(int languageId)
	{
		// Both the text and the message tables come from Localize/<tag>/ under the data root and
		// replace the earlier instances.
		var languageTag = Singleton<LocalizeManager>.Instance.GetLanguageTag(languageId);
		
		// 텍스트 데이터 준비
		textDataHandler = new TextDataHandler(EDataType.CSV, string.Format("{0}/Localize/{1}/{2}", GameConstants.GAMEDATA_PATH_REF, languageTag, "TextData"));
		messageDataHandler = new MessageDataHandler(EDataType.CSV, string.Format("{0}/Localize/{1}/{2}", GameConstants.GAMEDATA_PATH_REF, languageTag, "MessageData"));
	}
	#endregion

	public void ReloadDatas()
    {
        // Re-runs Init, rebuilding every table, text included, and leaving one language listener
        // in place.
        Init();
    }

	void ReloadLanguageDatas(bool isChanged)
	{
		// A false argument means the language did not change, so nothing reloads.
		if (isChanged == false)
		{
			return;
		}
		LoadTextDatas();

		// 아래는 언어가 변경 되었을 경우 다시 로드 되어야 하는 목록입니다.. 
		achievementDataHandler = new AchievementDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/AchievementData", true);
		DefUnitBuffDataHandler = new GenericDataHandler<DefUnitBuffData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefUnitBuffData", true);
		DefUnitDataHandler = new GenericDataHandler<DefUnitData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefUnitData", true);
		DefWeeklyBuffDataHandler = new GenericDataHandler<DefWeeklyBuffData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefWeeklyBuffData", true);
		DefLeagueDataHandler = new GenericDataHandler<DefLeagueData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefLeagueData", true);
		DefWeeklyTotalDataHandler = new GenericDataHandler<DefWeeklyTotalData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/DefWeeklyTotalData", true);
		itemDataHandler = new ItemDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/ItemData");
		publicNoticeDataHandler = new PublicNoticeDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/PublicNoticeData");
		rewardMailDataHandler = new RewardMailDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/RewardMailData");
		socialNoticeDataHandler = new SocialNoticeDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/SocialNoticeData");
		stageBuffDataHandler = new StageBuffDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/StageBuffData");
		StageTable = new StageDataHandler(EDataType.CSV, StageDataPath);
		storeDataHandler = new StoreDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF+ "/StoreData");
		titleDataHandler = new GenericDataHandler<TitleData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/TitleData", true);
		GachaDataHandler = new GenericDataHandler<GachaData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/GachaData", true);
		CombatGradeDataHandler = new GenericDataHandler<CombatGradeData>(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/CombatGradeData", true);
		unitDataHandler = new UnitDataHandler(EDataType.CSV, GameConstants.GAMEDATA_PATH_REF + "/UnitData");

		// The dependent setup is repeated only for the rebuilt DefUnit, item and gacha tables.
		// Kiosk and DefUnitLevel setup stays as it was, and CastleDefenseManager runs last so it
		// sees the new unit tables.
		DefUnitDataHandlerExtention.Init(DefUnitDataHandler);
		itemDataHandler.Init();
		GachaDataExtention.Init(GachaDataHandler);
		Singleton<CastleDefenseManager>.Instance.InitNotExitsUnit();
	}
	
	public void LoadIconTextureData()
	{
		// Rebuilds only the icon table, with the same source and path as Init.
		iconTextureDataHandler = new IconTextureDataHandler(EDataType.InternalData, "5.Textures/3.UI/Icon".ToLower());
	}

	public int FindWave(long score)
	{
		// Returns the id of the first row, in list order, whose clearScore is above the score, so
		// the rows must be ordered by clearScore. With clearScores 100, 300, 600 for ids 1 to 3, a
		// score of 250 gives 2 and 300 gives 3. A score past every row, or an empty list, gives 1.
		List<DefWaveData> dataList = DefWaveDataHandler.GetDataList();
		for (int i = 0; i < dataList.Count; i++)
		{
			var data = dataList[i];
			if (data == null)
			{
				continue;
			}

			if (data.clearScore > score)
			{
				return data.id;
			}
		}
		return 1;
	}

	/// <summary>
	/// 보려는 웨이브의 시작 점수와 끝 점수를 구합니다.
	/// </summary>
	/// <param name="waveID">Wave I.</param>
	public void FindWaveScroeRange(out int from, out int to, int waveID)
	{
		// from defaults to 0 and takes the previous wave's clearScore when that row exists; to is
		// this wave's clearScore. With waves 1 and 2 at 100 and 300, wave 2 gives 100 to 300 and
		// wave 1 gives 0 to 100.
		DefWaveData dataList = Singleton<GameDataManager>.Instance.DefWaveDataHandler.GetData(waveID);
		from = 0;

		if (dataList != null || waveID > 1)
		{
			DefWaveData prevDataList = Singleton<GameDataManager>.Instance.DefWaveDataHandler.GetData(waveID - 1);

			if (prevDataList != null)
			{
				from = prevDataList.clearScore;
			}
		}
		to = dataList.clearScore;
	}

	public static TextAsset GetTextData(string fullPath)
    {
        TextAsset textData = null;
		// The path goes unchanged to ProjectA.Util.ResourceLoad with ResourceType.Resource, and
		// whatever it returns is passed back.
		textData = ProjectA.Util.ResourceLoad<TextAsset>(ProjectA.ResourceType.Resource, fullPath);
        return textData;
    }
}
