/*
 * Holds the play-progress state shared across scenes as one singleton, and saves part of it in
 * PlayerPrefs and a small text file. Init resets the session flags, reads the tutorial flags and
 * the sound and graphics options, and attaches an AchievementSystem. Scenario scene viewing is
 * kept as per-stage bit flags in an int array. LoadScenarioPlayData loads that array,
 * SetScenarioPlayComplete sets bits in it, and the file is rewritten only when
 * CheckSaveScenarioPlayData finds the dirty flag set. UpdateThemeUnlock rebuilds theme unlock and
 * clear state from the theme table and UserData.unlockedStageInfoArray, and the theme queries read
 * the array it builds, so it must run before them. The ranking methods compare the local player's
 * stars and scores with friend data held by NetDataManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using ProjectA;

/// <summary>
/// 플레이 진행 데이터 관리 매니져(예: 스테이지 진행 정보, 유닛 강화 수치 정보) <br/>
/// ※ PlayerDataManager 와 다름!
/// </summary>
public class PlayDataManager : Singleton<PlayDataManager> {
	/// <summary>
	/// 정상적으로 PlayerPrefs 에 저장 됐는지 체크
	/// </summary>
	private const int SAVE_VERSION = 0x01;
	#region Save Keyword
	/// <summary>
	/// Save writes SAVE_VERSION under this key. Load reads a missing key as 0, treats that as no
	/// saved data, and then skips reading the tutorial flags.
	/// </summary>
	private const string SavePlayerDataVer             = "PlayerDataVer";
	// 업적 관련
	private const string SaveClearChapterCount         = "ClearChapterCount";
	private const string SaveClearChapter              = "ClearChapter";
	private const string SaveClearChapterGrade         = "ClearChapterGrade";
	private const string SavePlayerLevel               = "PlayerLevel";
	private const string SavePlayerExp                 = "PlayerExp";

	private const string SaveScenarioTakeCount         = "ScenarioTakeCount";
	private const string SaveScenarioTakeChapterID     = "STakeChapterID";
	private const string SaveScenarioTakeSceneID       = "STakeSceneID";

	// Option 관련
	private const string SaveTutorial1Complete     = "Tutorial1Complete";
	private const string SaveTutorial2Complete     = "Tutorial2Complete";
	private const string SaveTutorialState         = "TutorialState";
	private const string SaveTutorialCastleDefense = "TutorialCastleDefense";
	private const string SaveTutorialGamble        = "TutorialGamble";
	private const string SaveTutorialBoss          = "TutorialBoss";

	/// <summary>
	/// Used twice in SetScenarioPlayComplete: as the log name passed to SendLog and as the "dbname"
	/// field inside the log.
	/// </summary>
	private const string ScenePlayLogKey = "kf_clientlog_sceneplay";
	#endregion // Save Keyword
	
	// sound config 
	private const string SaveSoundBGM     = "SaveSoundBGM";
	private const string SaveSoundEffect     = "SaveSoundEffect";

	// graphic config
	private const string SaveGraphicQuality     = "SaveGraphicQuality";

	/// <summary>
	/// 열어본 컨텐츠 정보 관리 - 카지노 사용 함.
	/// </summary>
	public const string SaveOpenContent_Gacha              = "SaveOpenContent_Gacha";
	public const string SaveOpenContent_DailyTask          = "SaveOpenContent_DailyTask";
	public const string SaveOpenContent_DefenseChallenge   = "SaveOpenContent_DefenseChallenge";
	public const string SaveOpenContent_ScoreChallenge     = "SaveOpenContent_ScoreChallenge";
	public const string SaveOpenContent_Boss               = "SaveOpenContent_Boss";
	public const string SavePlayOpeningMovie		   	   = "SavePlayOpeningMovie";

	private const string SaveOpenFxDailyQuest            = "OpenFxDailyQuest";
	private const string SaveOpenFxGacha                 = "OpenFxGacha";
	private const string SaveOpenFxCastleDefense         = "OpenFxCastleDefense";
	/// <summary>
	/// The key string ends with a space. PlayerPrefs matches keys exactly, so trimming the space
	/// would stop the getter from finding values already stored under this key.
	/// </summary>
	private const string SaveOpenFxScoreChallenge        = "OpenFxScoreChallenge ";

	public const int DayHourMinSecTextId = 2353;
	public const int DayHourMinTextId = 2352;

	public bool debugUpdateDrag;
	public bool debugHexagonDrag;

	public bool startUnityTest = true;
	
	public bool isStopSoldier;

	// for result
	public int clearCount;
	public int clearChapter;
	public bool wasVictory;

	public AchievementSystem achivementSystem;
	public Vector3 stageEnterCameraTargetPos;
	public bool startFromTitle;
	
	// for scenario
	private const int ScenarioScenePrologue = 0x01;
	private const int ScenarioSceneEpilogue = 0x02;
	/// <summary>
	/// Chapter/scene pairs, filled by AddPlayedScenario, checked by WasPlayedScenario and emptied
	/// by ResetAllData.
	/// </summary>
	private System.Collections.Generic.List<ScenarioTakeInfo> _scenarioTakeInfoArray
		= new System.Collections.Generic.List<ScenarioTakeInfo>();
	/// <summary>
	/// Indexed by stage order id. It stays null until LoadScenarioPlayData allocates it, and
	/// SetScenarioPlayComplete reads its Length, so loading has to happen first.
	/// </summary>
	private int[] _scenarioPlayArray;
	public System.Action NoticeUpdateListener;
	
	/// <summary>
	/// 플레이어의 데이터
	/// </summary>
	public UserGameDataInfoExtend UserData = new UserGameDataInfoExtend();

	public short Level { get; set; }
	public int Exp { get; set; }

	/// <summary>
	/// 튜토리얼 클리어 여부
	/// </summary>
	public bool IsTutorial1Complete { get; private set; }
	public bool IsTutorial2Complete { get; private set; }

	/// <summary>
	/// 튜토리얼 진행 상태 (0 - 미진행, 1 - 1스테이지 클리어함)
	/// </summary>
	public int PlayerTutorialState { get; set; }
	
	public bool IsInGameItemGuide_Reserve { get; set; }
	public bool IsScenarioCompleteGuide_Reserve { get; set; }

	/// <summary>
	/// 미션모드에서 플레이중인지 판별하는 값. 미션 클리어나 미션 실패 체크 및 ResultUI 에서 활용을 위해 저장
	/// </summary>
	public bool IsMissionModeBattle { get; set; }

	/// <summary>
	/// 플레이어 진영 셋팅 값
	/// </summary>
	public int PlayerCamp { get; set; }

	/// <summary>
	/// 현재 시리즈에 진입한 첫 스테이지의 guid. LobbyUI 에서 다음 맵으로 넘어가면 비어야 합니다.
	/// </summary>
	public int ScenarioBeginStageId { get; set; }
	public int ScenarioStarEffectThemeId { get; set; }
	
	/// <summary>
	/// 해당 맵에서 최초 접근했을 때 갱신된 베스트 스테이지 클리어 성적<br/>
	/// 추후 획득 별 수에 대한 연출을 위해 스테이지 시작 시, 획득했던 별 갯수가 필요함<br/>
	/// LobbyUI 에서 다음 맵으로 넘어가면 비어야 합니다. 
	/// </summary>
	public int ScenarioBeginStageBestClear { get; set; }
	public int ScenarioBeginStageBestScore { get; set; }
	public int ScenarioBeginStageTotalScore { get; set; }
	
	/// <summary>
	/// 레포츠 충전용 아이템 갯수
	/// </summary>
	public int ScenarioBeginStageFreeItemPoint { get; set; }

	/// <summary>
	/// 소녀셔틀 수집 가방에서 바로 재생할 때 랜덤박스에서 얻은 버프 가이드
	/// </summary>
	public int ScenarioBeginBuffGuidFromRandomBox { get; set; }

	/// <summary>
	/// 소녀셔틀 수집 가방에서 바로 재생할 때 랜덤박스에서 얻은 아이템 가이드
	/// </summary>
	public int ScenarioBeginItemGuidFromRandomBox { get; set; }

	/// <summary>
	/// 로비에서 스테이지 정보 재생 버튼을 통해 플레이 할 떄 시작 스테이지 저장
	/// </summary>
	public int ScenarioPlayFirstStageIdFromLobby { get; set; }

	/// <summary>
	/// 로비에서 스테이지 정보 재생 버튼을 통해 플레이 할 떄 마지막 스테이지 저장
	/// </summary>
	public int ScenarioPlayLastStageId { get; set; }

	/// <summary>
	/// 스테이지 시작 씬이 로비에서 왔는지 판별
	/// </summary>
	public bool StartScenarioByLobby { get; set; }

	/// <summary>
	/// 데이터 갱신을 위한 기회(이벤트 Begin~End) 참/거짓 값<br/>
	/// 오르면 변화수치 추출 코루틴 작동 (해당 씬에서 처리 하고 타입에 따른 처리 코루틴 3종 만들면 됨)<br/>
	/// 다음 기회는 Begin-End 의 End 에서 처리
	/// </summary>
	public bool EnableAddClearData { get; set; }

	/// <summary>
	/// 다시하기를 위한 시나리오 진입 예약 여부
	/// </summary>
	public bool ReserveScenarionEnter { get; set; }

	/// <summary>
	/// 다시하기를 위해 시나리오 스테이지의 ID
	/// </summary>
	public int ReserveScenarioStageID { get; set; }
	
	/// <summary>
	/// 최고 기록에 기록 된 값이 갱신 되었는지 체크 <br/>
	/// 결과창에서 비교해서 확인 용도 <br/>
	/// 화면 처리는 결과 창에서 <br/>
	/// 확인만^^^^; ㅋ Reset() 은 다음 스테이지 진입시
	/// </summary>
	public bool NeedCheckNewRecord { get; set; }
	
	/// <summary>
	/// 시나리오 스테이지 재시작
	/// </summary>
	public bool RestartGame { get; set; }
	
	/// <summary>
	/// 스테이지 리얼 시작 서버에 알림을 보냈음
	/// </summary>
	public bool StageStartPacketSent;
	
	/// <summary>
	/// 새로운 테마가 해금되었음
	/// </summary>
	public bool NewThemeUnlocked { get; set; }
	
	/// <summary>
	/// 가장 최근 해금된 스테이지
	/// </summary>
	public cUnlockedStageInfo LatestUnlockedStage { get; set; }
	
	/// <summary>
	/// 공지사항 요약
	/// </summary>
	public AdminNoticeList adminNoticeList { get; set; }
	
	/// <summary>
	/// 현재 테마의 별 카운트
	/// </summary>
	public int ThemeStarCount { get; set; }
	
	/// <summary>
	/// 시작 타임 스케일 정지 지정(패턴이든 이펙트든 모든 타임스케일에 의한 연산 제한)
	/// </summary>
	public bool FreezeTimeScale { get; set; }

	/// <summary>
	/// 시나리오 랭킹 새로운 랭킹
	/// </summary>
	public int scenarioFriendNewRank;

	/// <summary>
	/// 시나리오 랭킹 피해자 목록
	/// </summary>
	public long[] scenarioFriendVictimArray = new long[0];

	/// <summary>
	/// 현재 스테이지 랭킹(순위 체크용, DB 갱신 용도 아님)
	/// </summary>
	public int CurrentStageRanking { get; set; }

	/// <summary>
	/// 리그 이력 로그인 보상 여부(로그인 상태에 따라 처리하거나 하지 않아야 함)
	/// </summary>
	public bool LeagueHistoryByAbsence { get; set; }

	/// <summary>
	/// SNS 초기화 실행 상태<br/>
	/// 죽겠음 ㅡ.-
	/// </summary>
	public bool IsSnsInitExecuted { get; set; }
	
	/// <summary>
	/// 로그인을 통한 초기화 지시가 있으면
	/// </summary>
	public bool IsSnsInitByLogin { get; set; }

	/// <summary>
	/// 밴 당한 계정인지 체크, And 인증 이후에는 이미 별도 처리를 하고 있습니다.<br />
	/// I-O-S 때문에 추가해 놓은 변수
	/// </summary>
	public bool IsBannedUser { get; set; }

	/// <summary>
	/// I-O-S 모니터링 모드<br />
	/// iOS 심사 시 호출 되지 않아야 하는 함수(웹 결재 페이지 등 외부 오픈 링크)를 호출하지 않도록 하는 변수
	/// </summary>
	public bool IsIosTest { get; set; }
	
	/// <summary>
	/// 스크롤이 다시 충전되기 시작할 남은 시간<br/>
	/// 충전 실패 시 유지되던 시간을 기록할 변수 (예: 1-2-3-4-5-6-7 스크롤 최고치, 8 에서 딜레이 중... 9초가 되면)
	/// </summary>
	public long finalScrollChargeRaminTimeSec { get; set; }
	public long finalSoldierMaxCount { get; set; }
	public long finalSoldierChargeAmount { get; set; }

	/// <summary>
	/// SFX Volumn
	/// </summary>
	public float sound_BGM { get; private set; }
	public float sound_Effect { get; private set; }
	public EGraphicQuality graphicQuality { get; private set; }

	// 프렌드 갱신 시간
	public float lastFriendRefreshTime { get; set; }

	/// <summary>
	/// SNS 소식 화면 확인 유무 체크<br/>
	/// 화면을 켰거나 친구 소식이 갱신 되었으면 화면을 리프레시 시킬 예정(이 플래그 연동)
	/// </summary>
	public bool IsViewSnsNews { get; set; }

	/// <summary>
	/// SAMSUNG 연동 성공 & SNS 네트워크 활용<br/>
	/// (진행 플래그였는데 SNS 연동 시 구현 확인 필요)
	/// </summary>
	public bool sucessVALRARIXMapping { get; set; }

	// login server, GameServer
	public long userIdx { get; set; }

	public ScenarioPlayType ScenarioPlayDataType { get; set; }
	public int ScenarioPlayStageNo { get; set; }
	public List<MultipleClearStageData> ScenarioPlayStageDataList { get; set; }
	public bool MultipleClearTestData { get; set; }
	
	/// <summary>
	/// 게임정보 티토리얼
	/// </summary>
	public bool OpenOptionGameInfo { get; set; }
	
	public bool IsLobbyCameraMoving { get; set; }
	
	private const int ScenarioPlayDataVersion = 0x01;
	public delegate void CommonCallBackEvent();
	private const string ScenarioPlayDataFileName = "ScenarioPlayData.dat"; 

	/// <summary>
	/// 해금 정보 및 별 관리
	/// </summary>
	private ThemeUnlockData[] themeUnlockDataArray;        
	
	public event CommonCallBackEvent ThemeChangeListener = null;
	public System.Action OnCurrentThemeChanged;
	public System.Action OnTutorialModeChanged;

	/// <summary>
	/// 룰렛 다음 충전까지 남은 시간(Tick)
	/// </summary>
	public long finalWaitingTimeForGainingGameFriendGift { get; private set; }

	/// <summary>
	/// 현재 테마 인덱스 값
	/// </summary>
	private int _currentThemeIndex = 0;
	/// <summary>
	/// 현재 테마 인덱스
	/// </summary>
	public int CurrentThemeID
	{
		// The setter is private, so themes change only through SetCurrentTheme. Every assignment
		// fires OnCurrentThemeChanged, even when the value is the same.
		get { return _currentThemeIndex; }
		private set
		{
			_currentThemeIndex = value;
			if (null != OnCurrentThemeChanged)
			{
				OnCurrentThemeChanged();
			}
		}
	}

	private bool _isTutorialMode = false;
	/// <summary>
	/// 튜토리얼 모드
	/// </summary>
	public bool IsTutorialMode { 
		get { return _isTutorialMode; }
		set
		{
			// Unlike CurrentThemeID, this raises OnTutorialModeChanged only when the value
			// actually flips, so assigning the same value twice notifies once.
			var haschanged = (value != _isTutorialMode);
			_isTutorialMode = value;
			if (haschanged && null != OnTutorialModeChanged)
			{
				OnTutorialModeChanged();
			}
		}
	}

	/// <summary>
	/// Resets the per-session flags, then restores saved data. LoadOption goes through
	/// SoundManager, so that singleton must be usable before Init runs.
	/// </summary>
	public void Init() {
		this.MultipleClearTestData = false;
		this.isStopSoldier = false;
		this.clearCount    = 0;

		this.IsViewSnsNews = false;
		this.OpenOptionGameInfo = false;
		this.lastFriendRefreshTime = 0.0f;

		// A fresh list on each Init drops any stage data left from an earlier session.
		this.ScenarioPlayStageDataList = new List<MultipleClearStageData>();
		this.Load();
		this.LoadOption();
		// GetOrAddComponent returns an AchievementSystem already on this GameObject or adds one.
		// The null check guards the Init call on it.
		this.achivementSystem = this.GetOrAddComponent<AchievementSystem>();
		if (this.achivementSystem) {
			this.achivementSystem.Init();
		}

		FileLogManager.Instance.ClearLog(FileLogName.NoticeFlow.ToString());
	}

	/// <summary>
	/// Writes only the version marker and then calls PlayerPrefs.Save. The tutorial setters call
	/// this method so that the values they just set are flushed to disk together with the marker.
	/// </summary>
	public void Save() {
		PlayerPrefs.SetInt(SavePlayerDataVer, SAVE_VERSION);
		PlayerPrefs.Save();
	}
	
	private void Load() {
		int loadVer = PlayerPrefs.GetInt(SavePlayerDataVer, 0);
		// A version of 0 means Save has never run, so nothing is read and the tutorial flags keep
		// their defaults of false.
		if (loadVer == 0) return;
		this.LoadVer1(loadVer);
	}

	public void LoadScenarioPlayData() {
		// The array has StageCount + 1 slots so that a stage order id equal to StageCount is a
		// valid index. It is allocated before the file check, so with no file every entry stays 0.
		this._scenarioPlayArray = new int[Singleton<GameDataManager>.Instance.ClientConstant.constantData.Scenario.StageCount + 1];
		string savePath = Util.GetSaveFilePath(ScenarioPlayDataFileName); 
		if (!System.IO.File.Exists(savePath))
			return;
		System.IO.FileStream fileStream = new System.IO.FileStream(savePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
		System.IO.StreamReader streamReader = new System.IO.StreamReader(fileStream);
		// The file holds one line: a five-character zero-padded version followed by one digit per
		// stage. For example, "00001031" is version 1 with entries [0, 3, 1], meaning stage 1 saw
		// both scenes and stage 2 saw only the prologue.
		string loadData = streamReader.ReadLine();
		int version = 1;
		version = int.Parse(loadData.Substring(0, 5));
		for (int i = 0; i < this._scenarioPlayArray.Length; i++) {
			this._scenarioPlayArray[i] = 0;
		} 
		int headerSize = 5;
		// Reads one character per entry starting after the header. Entries past the end of the
		// line stay 0, so a file with fewer digits than the array has slots still loads.
		for (int i = headerSize; i < loadData.Length; i++) {
			this._scenarioPlayArray[i-headerSize] = int.Parse(loadData[i].ToString());
		}
		streamReader.Close();
		fileStream.Close();
	}

	/// <summary>
	/// Dirty flag: SetScenarioPlayComplete sets it when a bit changes, and
	/// CheckSaveScenarioPlayData clears it and writes the file.
	/// </summary>
	private bool saveScenarioPlayData = false;
	private void SaveScenarioPlayData() {
		string savePath = Util.GetSaveFilePath(ScenarioPlayDataFileName); 
		// FileMode.Create truncates any existing file, so every save rewrites the whole line.
		System.IO.FileStream fileStream = new System.IO.FileStream(savePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
		System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(fileStream);
		// The "{0:00000}" format pads the version to exactly five digits (1 becomes "00001"),
		// matching the fixed headerSize of 5 that LoadScenarioPlayData skips.
		streamWriter.Write(string.Format("{0:00000}", ScenarioPlayDataVersion)); 
		string saveData = string.Empty; 
		for (int i = 0; i < this._scenarioPlayArray.Length; i++) {
			// Digits are joined with no separator. This only parses back because each entry is a
			// single digit from 0 to 3.
			saveData += this._scenarioPlayArray[i].ToString();
		}
		streamWriter.WriteLine(saveData);
		streamWriter.Close();
		fileStream.Close();
	}
	
	private void LoadVer1(int version) {
		// GetInt without a default returns 0 for a missing key, so a tutorial counts as complete
		// only when 1 was stored.
		this.IsTutorial1Complete = PlayerPrefs.GetInt(SaveTutorial1Complete) == 1;
		this.IsTutorial2Complete = PlayerPrefs.GetInt(SaveTutorial2Complete) == 1;
	}

	/// <summary>
	/// Reads each option with a fallback: SoundManager's default volumes and High graphics quality.
	/// It passes force = true so that the setters push the values to SoundManager and
	/// QualitySettings even when the stored value equals the property's current value.
	/// </summary>
	private void LoadOption() {
		this.PlayerTutorialState = PlayerPrefs.GetInt(SaveTutorialState, 0);

		// The fallback comes from SoundManager's settingVariable, so SoundManager must be
		// initialised before LoadOption runs.
		float value = PlayerPrefs.GetFloat(SaveSoundBGM, Singleton<SoundManager>.Instance.settingVariable.defaultBGMVolume);
		this.SetSound_BGM(value, true);

		value = PlayerPrefs.GetFloat(SaveSoundEffect, Singleton<SoundManager>.Instance.settingVariable.defaultSEVolume);
		this.SetSound_Effect(value, true);

		int intValue = PlayerPrefs.GetInt(SaveGraphicQuality, (int)EGraphicQuality.High);
		this.SetGraphicQuality((EGraphicQuality)intValue, true);
	}

	/// <summary>
	/// 현재 재화 수치와 추가 될 수치의 합이 최대 허용치를 초과하는지 체크
	/// </summary>
	/// <param name="itemType">재화의 형태</param>
	/// <param name="addValue">추가할 수치</param>
	/// <returns></returns>
	public bool CheckMaxCurrency(ItemType itemType, long addValue) {
		// Returns true when the sum stays within the limit, including equality. For example, with
		// current 900 and max 1000, adding 100 gives 1000, which is not greater than 1000, so it
		// returns true; adding 101 returns false.
		long currentValue = this.UserData.GetPlayerCurrency(itemType);
		long maxValue = Singleton<GameDataManager>.Instance.GameConstant.GetMaxCurrency(itemType);
		if (addValue + currentValue > maxValue) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Keeps the best grade per stage and adds the improvement to scenarioStarCount. With a best of
	/// 1, a new grade of 3 adds 2 stars and stores 3; a grade of 3 or lower on a stage already at 3
	/// changes nothing.
	/// </summary>
	public void AddClearedStage(int stageID, int clearGrade) {
		foreach (cUnlockedStageInfo info in this.UserData.unlockedStageInfoArray) {
			if (info.stageGuid == stageID) {
				if (info.bestClearingTypeEver >= clearGrade) {
					return;
				}
				// The difference is always positive here, because equal or lower grades already
				// returned above.
				this.UserData.scenarioStarCount += ProjectA.Util.MinusToZero(clearGrade - info.bestClearingTypeEver);
				info.bestClearingTypeEver = clearGrade;
				return;
			}
		}
		// For an unseen stage, the array is copied into one that is a slot longer, the new entry
		// is appended, and the full grade is counted as new stars.
		cUnlockedStageInfo[] stageInfoArray = this.UserData.unlockedStageInfoArray;
		this.UserData.unlockedStageInfoArray = new cUnlockedStageInfo[stageInfoArray.Length + 1];
		for (int i = 0; i < stageInfoArray.Length; i++) {
			this.UserData.unlockedStageInfoArray[i] = stageInfoArray[i];
		}
		cUnlockedStageInfo newStageInfo = new cUnlockedStageInfo();
		newStageInfo.stageGuid	= stageID;
		newStageInfo.bestClearingTypeEver = clearGrade;
		this.UserData.unlockedStageInfoArray[stageInfoArray.Length] = newStageInfo;
		this.UserData.scenarioStarCount += clearGrade;
	}
	
	public bool WasPlayedScenario(int chapterID, int sceneID) {
		foreach (ScenarioTakeInfo info in this._scenarioTakeInfoArray) {
			if (info.chapterID == chapterID && info.sceneID == sceneID) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A pair is stored at most once: a duplicate returns false and skips Save. Only a new pair
	/// returns true.
	/// </summary>
	public bool AddPlayedScenario(int chapterID, int sceneID) {
		foreach (ScenarioTakeInfo info in this._scenarioTakeInfoArray) {
			if (info.chapterID == chapterID && info.sceneID == sceneID) {
				return false;
			}
		}
		ScenarioTakeInfo newInfo = new ScenarioTakeInfo();
		newInfo.chapterID = chapterID;
		newInfo.sceneID = sceneID;
		this._scenarioTakeInfoArray.Add(newInfo);
		this.Save();
		return true;
	}
	
	/// <summary>
	/// 현재 클리어 정보에 기반하여 테마 해금 정보 갱신
	/// </summary>
	public void UpdateThemeUnlock() {
		// Rebuilds the whole unlock table from scratch, so it must be called again after clear
		// data changes before IsThemeUnlocked, IsThemeCleared or GetClearedStarCount are trusted.
		if (this.themeUnlockDataArray != null) {
			this.themeUnlockDataArray = null;
		}
		ThemeDataHandler themeTable = Singleton<GameDataManager>.Instance.ThemeTable;
		int count = themeTable.GetCount();
		int totalStarCount = 0;
		for (int i = 0; i < count; ++i) {
			ThemeData themeData = themeTable.GetThemeDataByIndex(i);
			if (themeData == null) continue;
			
			for (int j = 0; j < themeData.stageArray.Length; ++j) {
				if (themeData.stageArray[j] == 0) continue;
				totalStarCount += Singleton<PlayDataManager>.Instance.UserData.GetClearGrade(themeData.stageArray[j]);
			}	
		}

		// One entry per theme, in table index order. Each theme is unlocked only when the previous
		// one is cleared, and the first theme is always unlocked because isPreThemeClear starts
		// true.
		this.themeUnlockDataArray = new ThemeUnlockData[themeTable.GetCount()];
		this.LatestUnlockedStage = null;
		bool isPreThemeClear = true;
		for (int index = 0; index < this.themeUnlockDataArray.Length; ++index) {
			// 첫 테마는 무료로 해금해준다.
			ThemeData themeData		 = themeTable.GetThemeDataByIndex(index);
			ThemeUnlockData unlockData = new ThemeUnlockData();
			unlockData.themeID	= themeData.id;
			unlockData.unlocked	= false;
			// cleared starts true and turns false only when a stage of this theme that is in the
			// unlocked list has a lose grade. Stages missing from the list do not block clearing.
			unlockData.cleared	= true;
			unlockData.unsealed	= true;
			
			if (isPreThemeClear) {
                unlockData.unlocked = true;

				// 임시 사용 코드
                unlockData.unsealed = true;
            }
			
			// 스테이지 정보를 돌면서 클리어 하지 못한 스테이지가 있으면 미클리어
			for (int stageIndex = 0; stageIndex < themeData.stageArray.Length; ++stageIndex) {
				if (themeData.stageArray[stageIndex] == 0) continue;
				
				cUnlockedStageInfo findStage = this.GetUnlockedStageInfo(themeData.stageArray[stageIndex]);
				if (null == findStage) continue;
				
				// LatestUnlockedStage ends up as the last unlocked-list entry met while walking
				// every theme in table order. Within a theme, the walk stops at the first lost
				// stage.
				this.LatestUnlockedStage = findStage;
				if (findStage.bestClearingTypeEver == (int)StageClearingType.lose) {
					unlockData.cleared	= false;
					break;
				}
			}
			// A locked theme can never count as cleared, so the chain stops there. For example,
			// with themes A, B and C, if A is cleared and B has a lost stage, then A is unlocked
			// and cleared, B is unlocked but not cleared, and C stays locked.
			if (unlockData.unlocked == false) unlockData.cleared	= false;
			if (unlockData.cleared) {
				isPreThemeClear = true;
			} else {
				isPreThemeClear	 = false;
			}
			this.themeUnlockDataArray[index]		  = unlockData;
		}
		// 아무 스테이지도 깨지 않은 상태라면 1-1 찾기
		if (this.LatestUnlockedStage == null) {
			ThemeData themeData = themeTable.GetThemeDataByIndex(0);
			if (themeData != null) {
				for (int index = 0; index < themeData.stageArray.Length; ++index) {
                    if (themeData.stageArray[index] == 0) continue;
					
					this.LatestUnlockedStage				= new cUnlockedStageInfo();
					this.LatestUnlockedStage.bestClearingTypeEver = 0;
					this.LatestUnlockedStage.stageGuid		  = themeData.stageArray[index];

					this.UserData.unlockedStageInfoArray = new cUnlockedStageInfo[1];
					this.UserData.unlockedStageInfoArray[0] = this.LatestUnlockedStage;

                    break;
                }
			}
		}

	}
	
	/// <summary>
	/// Fills the caller's array from the theme table and sorts it in place, ascending by
	/// themeOrder. The array must have at least as many slots as the table has themes.
	/// </summary>
	private void SortThemeData(ThemeData[] _themeDataArray) {
		for (int i = 0; i < Singleton<GameDataManager>.Instance.ThemeTable.GetCount(); ++i) {
			_themeDataArray[i] = Singleton<GameDataManager>.Instance.ThemeTable.GetThemeDataByIndex(i);
		}
		System.Array.Sort(
			_themeDataArray,
			new System.Comparison<ThemeData>(this.CompareThemeOrder)
		);		
	}
	
	public int CompareThemeOrder(ThemeData data1, ThemeData data2) {
		return data1.themeOrder.CompareTo(data2.themeOrder);
	}

	/// <summary>
	/// Sums the clear grades of every nonzero stage in the theme that owns stageID. If no theme
	/// owns it, ThemeStarCount keeps its previous value.
	/// </summary>
	public void UpdateThemeStarCount(int stageID) {
		ThemeData themeData = Singleton<PlayDataManager>.Instance.GetThemeDataByOwnedStageId(stageID);
		if (themeData == null) return;

		this.ThemeStarCount = 0;
		for (int index = 0; index < themeData.stageArray.Length; ++index) {
			if (themeData.stageArray[index] == 0) continue;
			this.ThemeStarCount += Singleton<PlayDataManager>.Instance.UserData.GetClearGrade(themeData.stageArray[index]);
		}
	}
	
	/// <summary>
	/// Returns the first theme in table index order that contains the stage, or null if none does.
	/// </summary>
	public ThemeData GetThemeDataByOwnedStageId(int stageId) {
		int count = Singleton<GameDataManager>.Instance.ThemeTable.GetCount();
		for (int index = 0; index < count; index++)  {
			ThemeData themeData = Singleton<GameDataManager>.Instance.ThemeTable.GetThemeDataByIndex(index);
			if (themeData.HasStageID(stageId)) return themeData;
		}
		return null;
	}
	
	public ThemeUnlockData GetLatestUnlockedTheme() {
		
		ThemeData[] themeDataArray;
		themeDataArray = new ThemeData[Singleton<GameDataManager>.Instance.ThemeTable.GetCount()];
		this.SortThemeData(themeDataArray);
		
        ThemeUnlockData unlockData = null;
		int themeOrder		= 0;
		int lastOrder			= -1;
		// Keeps the unlocked theme with the highest position after sorting by themeOrder; it
		// returns null only when no theme is unlocked.
		foreach (ThemeUnlockData unlockTheme in this.themeUnlockDataArray) {
			if (unlockTheme.unlocked == false) continue;
			
			// themeOrder here is the theme's position in the sorted array, not its themeOrder
			// field. It stays -1 when the theme id is not found, and such themes are skipped.
			themeOrder = -1;
			for(int i = 0; i < themeDataArray.Length; ++i) {
				ThemeData themeData = themeDataArray[i];
				if (themeData.id == unlockTheme.themeID) {
					themeOrder = i;
					break;
				} 
			}

			if (themeOrder != -1 && lastOrder < themeOrder) {
				lastOrder = themeOrder;
                unlockData = unlockTheme;
            }
        }
		return unlockData;
	}
	
	/// <summary>
	/// Returns 0 before UpdateThemeUnlock has built the array.
	/// </summary>
	public int GetUnlockedThemeCount() {
		if (this.themeUnlockDataArray == null) return 0;
		int count = 0;
        foreach (ThemeUnlockData data in this.themeUnlockDataArray) {
            if (data.unlocked) count++;
        }
		return count;
    }
	
	/// <summary>
	/// The index runs over all themes in table order, unlocked or not.
	/// </summary>
	public ThemeUnlockData GetUnlockedThemeData(int index) {
		return this.themeUnlockDataArray[index];
	}

	public ThemeUnlockData[] GetThemeUnlockDataArray() {
		return this.themeUnlockDataArray;
	}

	/// <summary>
	/// Returns the first entry with the matching stage guid, or null when the stage is not in the
	/// unlocked list.
	/// </summary>
	public cUnlockedStageInfo GetUnlockedStageInfo(int stageID) {
		foreach (cUnlockedStageInfo stageInfo in this.UserData.unlockedStageInfoArray) {
			if (stageInfo.stageGuid.Equals(stageID) == true) {
				return stageInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Appends without checking for an existing entry with the same stage guid.
	/// </summary>
	public void AddUnlockedStageInfo(cUnlockedStageInfo newStageInfo) {
		cUnlockedStageInfo[] newInfoArray = new cUnlockedStageInfo[UserData.unlockedStageInfoArray.Length + 1];
		for(int index = 0; index < UserData.unlockedStageInfoArray.Length; ++index) {
			newInfoArray[index] = UserData.unlockedStageInfoArray[index];
		}
		newInfoArray[newInfoArray.Length - 1] = newStageInfo;
		UserData.unlockedStageInfoArray = newInfoArray;
	}

	/// <summary>
	/// Returns false for a theme id that is not in the table built by UpdateThemeUnlock.
	/// </summary>
	public bool IsThemeCleared(int themeID) {
        foreach (ThemeUnlockData data in this.themeUnlockDataArray) {
            if (data.themeID == themeID) {
                return data.cleared;
            }
        }
        return false;
    }
	
	public bool IsThemeUnlocked(int themeID) {
        foreach (ThemeUnlockData data in this.themeUnlockDataArray) {
            if (data.themeID == themeID) {
                return data.unlocked;
            }
        }
        return false;
    }
	
	public ThemeUnlockData GetThemeUnlockData(int themeID) {
		foreach (ThemeUnlockData data in this.themeUnlockDataArray) {
			if (data.themeID == themeID) {
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// Counts every entry in the unlocked-stage list, whatever its grade, including the grade-0
	/// entry that UpdateThemeUnlock may create.
	/// </summary>
	public int GetClearedStageCount() {
		return this.UserData.unlockedStageInfoArray.Length;
	}
	
	public int GetClearedStageID(int index) {
		return this.UserData.unlockedStageInfoArray[index].stageGuid;
	}
	
	/// <summary>
	/// A stage that is not in the list, or a list that is null, reads as grade 0.
	/// </summary>
	public int GetStageClearedGrade(int stageID) {
		if (this.UserData.unlockedStageInfoArray == null) return 0;
		foreach (cUnlockedStageInfo stageInfo in this.UserData.unlockedStageInfoArray) {
			if (stageInfo.stageGuid == stageID) {
				return stageInfo.bestClearingTypeEver;
			}
		}
		return 0;
	}

	public bool IsUnlockedStage(int stageID) {
        foreach (cUnlockedStageInfo data in this.UserData.unlockedStageInfoArray) {
            if (data.stageGuid == stageID) {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Unlike IsUnlockedStage, this needs a grade above 0, so an entry that is only unlocked does
	/// not count.
	/// </summary>
	public bool IsCleardStage(int stageID) {
		foreach(cUnlockedStageInfo data in this.UserData.unlockedStageInfoArray) {
			if( data.stageGuid != stageID)	continue;
			if(data.bestClearingTypeEver > 0)
				return true;
		}
		return false;
	}

	public int GetClearedStarCount() {
        int result = 0;
		// Indexing only the first N entries works because unlocking is chained: a theme is
		// unlocked only when all earlier themes are unlocked and cleared. The unlocked themes
		// therefore form a prefix of the array.
		int themeCount = this.GetUnlockedThemeCount();
        for (int i = 0; i < themeCount; ++i) {
            ThemeUnlockData unlockData = this.GetUnlockedThemeData(i);
			if (unlockData.unlocked == false) continue;
			
            ThemeData themeData = Singleton<GameDataManager>.Instance.ThemeTable.GetThemeData(unlockData.themeID);
            for (int j = 0; j < themeData.stageArray.Length; ++j) {
                if (themeData.stageArray[j] == 0) continue;

                result += this.UserData.GetClearGrade(themeData.stageArray[j]);
            }
        }
        return result;
    }

	/// <summary>
	/// Calls Save only, which rewrites the version marker and flushes PlayerPrefs.
	/// </summary>
	public void ResetClearInfo() {
		this.Save();
	}
	
	/// <summary>
	/// Resets level, experience and the played-scenario list in memory, then flushes PlayerPrefs
	/// through Save.
	/// </summary>
	public void ResetAllData() {
		this.Level = 0;
		this.Exp = 0;
		this._scenarioTakeInfoArray.Clear();
		
		this.Save();
	}
	
	public void SetTutorial1Complete() {
		this.IsTutorial1Complete = true;
		PlayerPrefs.SetInt(SaveTutorial1Complete, 1);
		this.Save();
	}
	public void SetTutorial2Complete() {
		this.IsTutorial2Complete = true;
		PlayerPrefs.SetInt(SaveTutorial2Complete, 1);
		this.Save();
	}
	
	/// <summary>
	/// Replaces the whole state value, whereas AddTutorialState below combines the new flag into
	/// the existing value through DirtyFlagInt.Add.
	/// </summary>
	public void SetTutorialState(TutorialState setFlag) {
		this.PlayerTutorialState = (int)setFlag;
		PlayerPrefs.SetInt(SaveTutorialState, this.PlayerTutorialState);
		this.Save();
	}
	
	public void AddTutorialState(TutorialState addFlag) {
		this.PlayerTutorialState = DirtyFlagInt.Add(this.PlayerTutorialState, (int)addFlag);
		PlayerPrefs.SetInt(SaveTutorialState, this.PlayerTutorialState);
		this.Save();
	}

	/// <summary>
	/// Skips the work when the value is unchanged, unless force is set. It stores the value in
	/// PlayerPrefs without calling PlayerPrefs.Save and applies it to SoundManager.
	/// </summary>
	public void SetSound_BGM(float value, bool force = false) {
		if (!force && this.sound_BGM == value) {
			return;
		}
		
		this.sound_BGM = value;
		PlayerPrefs.SetFloat(SaveSoundBGM, value);

		SoundManager.Instance.SetBGMVolume(value);
	}

	public void SetSound_Effect(float value, bool force = false) {
		if (!force && this.sound_Effect == value) {
			return;
		}
		
		this.sound_Effect = value;
		PlayerPrefs.SetFloat(SaveSoundEffect, value);
		
		SoundManager.Instance.SetSEVolume(value);
	}

	public void SetGraphicQuality(EGraphicQuality qualityLevel, bool force = false) {
		if (!force && this.graphicQuality == qualityLevel) {
			return;
		}
		
		this.graphicQuality = qualityLevel;
		PlayerPrefs.SetInt(SaveGraphicQuality, (int)qualityLevel);

		// Low maps to Unity quality level 0 and High to level 1. Any other enum value is stored
		// but leaves QualitySettings untouched. The true argument lets the change apply expensive
		// settings as well.
		switch (this.graphicQuality) {
		case EGraphicQuality.Low:
			QualitySettings.SetQualityLevel(0, true);
			break;
		case EGraphicQuality.High:
			QualitySettings.SetQualityLevel(1, true);
			break;
		}
	}

	/// <summary>
	/// The CurrentThemeID setter fires OnCurrentThemeChanged first, and ThemeChangeListener runs
	/// after it.
	/// </summary>
	public void SetCurrentTheme(int themeID) {
		this.CurrentThemeID = themeID;
		if (this.ThemeChangeListener != null) {
			this.ThemeChangeListener();
		}
	}

	/// <summary>
	/// Returns 1 when the stage is not unlocked locally. Otherwise it collects a score for every
	/// scenario and Facebook friend, where a friend without the stage keeps the default score of 0,
	/// adds the player's highestScore, sorts descending and returns the player's 1-based position.
	/// </summary>
	public int GetStageRanking(int stageId) {
		cUnlockedStageInfo info = this.GetUnlockedStageInfo(stageId);
		if (null == info)
			return 0x01;
		
		List<TmpScoreInfo> infoArray = new List<TmpScoreInfo>();
		cScenarioFriendInfoExtend[] friendList = Singleton<NetDataManager>.Instance.Friend.scenarioFriendList;
		// facebookFriendListRes is dereferenced directly, so this needs the Facebook friend
		// response to be loaded.
		cFacebookFriendInfo[] facebookFriendList = Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList;

		for (int i = 0; i < friendList.Length; ++i) {
			TmpScoreInfo newTmpInfo = new TmpScoreInfo();
			newTmpInfo.userIdx = friendList[i].friendInfo.userIdx;
			for (int j = 0; j < friendList[i].friendInfo.unlockedStageInfoList.Length; ++j) {
				if (stageId == friendList[i].friendInfo.unlockedStageInfoList[j].stageGuid) {
					newTmpInfo.score = friendList[i].friendInfo.unlockedStageInfoList[j].highestScore;
					break;
				}
			}		
			infoArray.Add(newTmpInfo);
		}

		for (int i = 0; i < facebookFriendList.Length; ++i) {
			TmpScoreInfo newTmpInfo = new TmpScoreInfo();
			newTmpInfo.userIdx = facebookFriendList[i].userIdx;
			for (int j = 0; j < facebookFriendList[i].unlockedStageInfoList.Length; ++j) {
				if (stageId == facebookFriendList[i].unlockedStageInfoList[j].stageGuid) {
					newTmpInfo.score = facebookFriendList[i].unlockedStageInfoList[j].highestScore;
					break;
				}
			}
			infoArray.Add(newTmpInfo);
		}

		TmpScoreInfo newInfo = new TmpScoreInfo();
		newInfo.score = info.highestScore;
		newInfo.userIdx = Singleton<PlayDataManager>.Instance.userIdx;
		infoArray.Add(newInfo);

		// Sorting descending with scores 500, 300 and the player's 400 gives 500, 400, 300, so the
		// method returns 2. List.Sort does not keep the order of equal scores, so a tie may land
		// either way.
		infoArray.Sort(new System.Comparison<TmpScoreInfo>(this.SortByTmpScoreInfo));
		for (int i = 0; i < infoArray.Count; ++i) {
			if(infoArray[i].userIdx == Singleton<PlayDataManager>.Instance.userIdx) {
				return (i + 1);
			}
		}
		return 0x01;
	}

	/// <summary>
	/// Arguments are swapped relative to an ascending compare, so higher scores sort first.
	/// </summary>
	private int SortByTmpScoreInfo(TmpScoreInfo score1, TmpScoreInfo score2) {
		return score2.score.CompareTo(score1.score);
	}

	/// <summary>
	/// Returns -1 when no Facebook friend response exists. Otherwise the rank is 1 plus the number
	/// of friends who beat the player. Ties are broken in turn by total stars, latest stage order,
	/// summed highest score, and finally userIdx, where a friend with a higher userIdx ranks above.
	/// </summary>
	public int GetFacebookFriend_ScenarioRank() {
		if(Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes == null) {
			return -1;
		}
		cFacebookFriendInfo[] friendList = Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList;
		// id - score
		cFacebookFriendInfo userInfo = new cFacebookFriendInfo();
		userInfo.totalClearingResultMark = Singleton<PlayDataManager>.Instance.UserData.GetStageClearedTotalStarCount();
		userInfo.userIdx = Singleton<PlayDataManager>.Instance.userIdx;
		userInfo.nickname = Singleton<PlayDataManager>.Instance.UserData.nickname;
		userInfo.profilePicture = Singleton<PlayDataManager>.Instance.UserData.profilePicture;
		// LatestUnlockedStage must be set, as UpdateThemeUnlock does, because its stageGuid is
		// read without a null check.
		userInfo.lastStageOrderNumber = Singleton<GameDataManager>.Instance.StageTable.GetStageOrderID(Singleton<PlayDataManager>.Instance.LatestUnlockedStage.stageGuid);
		int localUnlockedStageLength = Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray.Length;
		for (int i = 0; i < localUnlockedStageLength; ++i) {
			userInfo.totalHighestScore += Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i].highestScore;
			// This is a reference comparison. Summing stops after the entry that is
			// LatestUnlockedStage itself, so list entries placed after it add nothing to
			// totalHighestScore.
			if (Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i] == Singleton<PlayDataManager>.Instance.LatestUnlockedStage) {
				break;
			}
		}
		int currentRank = 1;
		foreach(cFacebookFriendInfo info in friendList) {
			// 1차.별갯수를 비교하여 높다면,
			if(userInfo.totalClearingResultMark > info.totalClearingResultMark) {
				continue;
			} else if (userInfo.totalClearingResultMark < info.totalClearingResultMark) {
				++currentRank;			
				continue;
			}
			// 2차.별갯수를 비교하였으나 동일한 상태에서 토탈 히스토리를 비교해봄
			if(userInfo.lastStageOrderNumber > info.lastStageOrderNumber) {
				continue;
			} else if (userInfo.lastStageOrderNumber < info.lastStageOrderNumber) {
				++currentRank;			
				continue;
			}
			// 3차.별갯수와 히스토리가 같으면 Score 값을 비교해서 높아? 난 아니잖아?
			if(userInfo.totalHighestScore > info.totalHighestScore) {
				continue;
			} else if (userInfo.totalHighestScore < info.totalHighestScore) {
				++currentRank;			
				continue;
			}
			// 4차.같은 경우는 userIdx 로 비교합니다
			if(userInfo.userIdx > info.userIdx) {
				continue;
			} else if (userInfo.userIdx < info.userIdx) {
				++currentRank;			
				continue;
			} else {
			}
		}
		// A friend equal on all four keys leaves the rank unchanged.
		return currentRank;
	}
	
	/// <summary>
	/// 내 현재 스테이지 아이디를 넘겨주면 순위를 알려줘 ^^;;
	/// </summary>
	/// <param name="stageID">내 스테이지 아이디</param>
	/// <returns></returns>
	public int GetFriendStageRanking(int stageID) {
		cUnlockedStageInfo stageInfo = this.GetUnlockedStageInfo(stageID);
		if(stageInfo == null) {
			return -1;
		}
		int currentRank = 1;
		if(Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes != null) {
			List<FriendInfo.FriendClearInfo> arrayList = Singleton<NetDataManager>.Instance.Friend.GetStageClearedFriends(stageID);
			if (arrayList != null) {
				foreach (FriendInfo.FriendClearInfo clearInfo in arrayList) {
					if(stageInfo.highestScore < clearInfo.highScore) {
						++currentRank;
					}
				}
			}
		}
		if(Singleton<NetDataManager>.Instance.Friend.scenarioFriendList != null) {
			cScenarioFriendInfoExtend[] arrayList = Singleton<NetDataManager>.Instance.Friend.scenarioFriendList;
			for (int i = 0; i < arrayList.Length; ++i) {
				cScenarioFriendInfo_UnlockedStageInfo[] arrayStage = arrayList[i].friendInfo.unlockedStageInfoList;
				// Only the first matching stage entry of each scenario friend is compared, because
				// of the break.
				for (int j = 0; j < arrayStage.Length; ++j) {				
					if (arrayStage[j].stageGuid == stageID) {
						if(stageInfo.highestScore < arrayStage[j].highestScore) {
							++currentRank;
						}
						break;
					}
				}
			}
		}
		return currentRank;
	}
	
	/// <summary>
	/// 스테이지 아이디와 내 스코어를 넘겨주면 순위를 알려줘 ^^;;
	/// </summary>
	/// <param name="stageID">스테이지 아이디</param>
	/// <param name="myScore">내 스코어</param>
	/// <returns></returns>
	public int GetFriendStageRanking_Score(int stageID, int myScore) {
		
		if(Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes == null) {
			return -1;
		}
		
		List<FriendInfo.FriendClearInfo> arrayList = Singleton<NetDataManager>.Instance.Friend.GetStageClearedFriends(stageID);
		if (arrayList == null) {
			return -1;
		}
		
		int currentRank = 1;
		foreach (FriendInfo.FriendClearInfo clearInfo in arrayList) {
			if(myScore < clearInfo.highScore) {
				++currentRank;
			}
		}
		
		return currentRank;
	}

	/// <summary>
	/// These tutorial state setters write PlayerPrefs without flushing. They reach disk on the next
	/// PlayerPrefs.Save, for example through Save().
	/// </summary>
	public void SetTutorialState_CastleDefense(int state) {
		PlayerPrefs.SetInt(SaveTutorialCastleDefense, state);
	}
	
	public int GetTutorialState_CastleDefense() {
		return PlayerPrefs.GetInt(SaveTutorialCastleDefense, (int)TutorialState_CastleDefense.None);
	}

	public void SetTutorialState_Gamble(int state) {
		PlayerPrefs.SetInt(SaveTutorialGamble, state);
	}
	
	public int GetTutorialState_Gamble() {
		return PlayerPrefs.GetInt(SaveTutorialGamble, (int)TutorialState_Gamble.None);
	}

	public void SetTutorialState_Boss(int state) {
		PlayerPrefs.SetInt(SaveTutorialBoss, state);
	}
	
	public int GetTutorialState_Boss() {
		return PlayerPrefs.GetInt(SaveTutorialBoss, (int)TutorialState_Boss.None);
	}

	/// <summary>
	/// 일일 미션 이펙트 체크용
	/// </summary>
	/// <returns></returns>
	public int GetOpenFx_DailyQuest() {
		// With no default given, a missing key reads as 0.
		return PlayerPrefs.GetInt(SaveOpenFxDailyQuest);
	}
	
	public void SetOpenFx_DailyQuest(int state) {
		PlayerPrefs.SetInt(SaveOpenFxDailyQuest, state);
	}

	/// <summary>
	/// 소녀 셔틀 가챠 이펙트 체크용
	/// </summary>
	/// <returns></returns>
	public int GetOpenFx_Gacha() {
		return PlayerPrefs.GetInt(SaveOpenFxGacha);
	}
	
	public void SetOpenFx_Gacha(int state) {
		PlayerPrefs.SetInt(SaveOpenFxGacha, state);
	}
	
	/// <summary>
	/// 침략자 습격 이펙트 체크용
	/// </summary>
	/// <returns></returns>
	public int GetOpenFx_CastleDefense() {
		return PlayerPrefs.GetInt(SaveOpenFxCastleDefense);
	}
	
	public void SetOpenFx_CastleDefense(int state) {
		PlayerPrefs.SetInt(SaveOpenFxCastleDefense, state);
	}

	/// <summary>
	/// 점수 레이스 이펙트 체크용
	/// </summary>
	/// <returns></returns>
	public int GetOpenFx_ScoreChallenge() {
		return PlayerPrefs.GetInt(SaveOpenFxScoreChallenge);
	}
	
	public void SetOpenFx_ScoreChallenge(int state) {
		PlayerPrefs.SetInt(SaveOpenFxScoreChallenge, state);
	}

	private void OnApplicationQuit() {
	}

	/// <summary>
	/// Only the scroll regen interval is refreshed here, copied from the game constants.
	/// </summary>
	public void UpdateVipFinalData() {
		GameConstantData gameConstant = Singleton<GameDataManager>.Instance.GameConstant.constantData;
		// 스크롤 충전 시간 계산
		finalScrollChargeRaminTimeSec = gameConstant.Player.DefaultScrollRegenIntervalInSecs;
	}



	/// <summary>
	/// Filters by comparing the stored int unitType with the enum value. It returns an empty list
	/// when NetDataManager has no unit array.
	/// </summary>
	public List<cCastleDefenseUnit> GetCastleDefenseUnitByType(eCastleDefenseUnitType type) {
		cCastleDefenseUnit[] datas = Singleton<NetDataManager>.Instance.CastleDefense.unitArray;
		List<cCastleDefenseUnit> localList = new List<cCastleDefenseUnit>();
		if(datas != null) {
			for(int i = 0; i < datas.Length; ++i) {
				if(datas[i].unitType == (int)type ) {
					localList.Add(datas[i]);
				}
			}
		}
		return localList;
	}


	/// <summary>
	/// The content activation flag is checked first. An order id of 0 or less then means open with
	/// no stage condition. Otherwise the stage with that order id must be cleared with a grade
	/// above 0, and an unknown order id keeps the mode closed.
	/// </summary>
	public bool isOpenDefCastleMode() {
		if(GetContentOpenState (eContentActivationCategory.ContentActivationCategory_CastleDefenseMode) == false) {
			return false;
		}
		
		int stageOderID	= GameConstantHandler.openDefenceChallengeStageOderID;
		if(0 >= stageOderID) {
			return true;
		}
		
		StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData_OrderID(stageOderID);
		if (stageData == null) {
			return false;
		}
		
		return Singleton<PlayDataManager>.Instance.IsCleardStage(stageData.id);
	}
	
	/// <summary>
	/// Open only when the latest unlocked stage's order id is strictly greater than the activation
	/// order number; a stage exactly at that number does not open it.
	/// </summary>
	public bool isOpenBossMode() {
		if(GetContentOpenState (eContentActivationCategory.ContentActivationCategory_Boss) == false) {
			return false;
		}
		
		cUnlockedStageInfo stageInfo = Singleton<PlayDataManager>.Instance.LatestUnlockedStage;
		if (stageInfo == null) {
			return false;
		}
		
		StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(stageInfo.stageGuid);
		if(stageData == null) {
			return false;
		}
		
		if(stageData.orderId > Singleton<GameDataManager>.Instance.GameConstant.constantData.Boss.ActivationStageOrderNumber) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Has no content activation check; it follows the same order-id rule as the castle defense
	/// check.
	/// </summary>
	public bool IsOpenGacha() {
		int stageOderID	= GameConstantHandler.openGachaStageOderID;
		if(0 >= stageOderID) {
			return true;
		}
		
		StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData_OrderID(stageOderID);
		if (stageData == null) {
			return false;
		}
		
		return Singleton<PlayDataManager>.Instance.IsCleardStage(stageData.id);
	}
	
	public bool IsOpenDailyTask() {
		int stageOderID	= GameConstantHandler.openDailyTaskStageOderID;
		if(0 >= stageOderID) {
			return true;
		}
		
		StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData_OrderID(stageOderID);
		if (stageData == null) {
			return false;
		}
		
		return Singleton<PlayDataManager>.Instance.IsCleardStage(stageData.id);
	}
	
	public bool isOpenGamble() {
		if(GetContentOpenState (eContentActivationCategory.ContentActivationCategory_Gamble) == false) {
			return false;
		}
		
		int stageOderID	= GameConstantHandler.openScoreChallengeStageOderID;
		if(0 >= stageOderID) {
			return true;
		}
		
		StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData_OrderID(stageOderID);
		if (stageData == null) {
			return false;
		}
		
		return Singleton<PlayDataManager>.Instance.IsCleardStage(stageData.id);
	}

	/// <summary>
	/// Indexes contentActivationList by the enum's int value. A null list or an index past its end
	/// reads as closed, and any nonzero entry reads as open.
	/// </summary>
	public bool GetContentOpenState(eContentActivationCategory eContent) {
		if(UserData == null || UserData.contentActivationList == null) {
			return false;
		}
		
		int result = (int)eContent;
		if(UserData.contentActivationList.Length <= result) {
			return false;
		}
		return UserData.contentActivationList[result] == 0 ? false : true;
	}

	void Update() {
	}

	/// <summary>
	/// 루울렛 다음 충전까지 남은 시간 설정 
	/// </summary>
	/// <param name="remainingTime">남은 시간(Ms)</param>
	public void SetRemainWaitingTimeForGainingGameFriendGift(int remainingTime) {
		// Each unit of remainingTime adds 10,000 × 1,000 = 10,000,000 ticks, which is one second
		// at 100 ns per tick; for example, 30 gives a deadline 300,000,000 ticks after now. The
		// long literals make the product long, so it cannot overflow int.
		this.finalWaitingTimeForGainingGameFriendGift = System.DateTime.Now.Ticks + remainingTime * 10000L * 1000L;
	}

	/// <summary>
	/// 루울렛 다음 충전까지 남은 시간이 종료 되었는지 체크
	/// </summary>
	/// <returns>
	/// <c>true</c> 아직 시간이 남았음 <br/>
	/// <c>false</c> 시간이 되었음
	/// </returns>
	public bool IsRemainWaitingTimeForGainingGameFriendGift() {
		// The deadline starts at 0, so before any set this returns false. The comparison uses
		// local DateTime.Now ticks.
		if(System.DateTime.Now.Ticks < this.finalWaitingTimeForGainingGameFriendGift) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// 시나리오 플레이 종료 처리
	/// </summary>
	/// <param name="stageOrderId"></param>
	/// <param name="playType"></param>
	public void SetScenarioPlayComplete(int stageOrderId, ScenarioPlayType playType) {
		// Order ids past the array are ignored. The array must already be allocated by
		// LoadScenarioPlayData. For example, a value of 1 with Epilogue becomes 3.
		if (this._scenarioPlayArray.Length <= stageOrderId) return;
		int beforePlayData = this._scenarioPlayArray[stageOrderId];
		switch (playType) {
		case ScenarioPlayType.Prologue:
			this._scenarioPlayArray[stageOrderId] |= ScenarioScenePrologue;
			break;
		case ScenarioPlayType.Epilogue : 
			this._scenarioPlayArray[stageOrderId] |= ScenarioSceneEpilogue;
			break;
		}
		// If the bit was already set, or the play type is neither prologue nor epilogue, the value
		// is unchanged and nothing is logged or marked for saving.
		if(beforePlayData.Equals(this._scenarioPlayArray[stageOrderId])) {
			return;
		}

		Dictionary<string, string> logDic = new Dictionary<string, string>();
		logDic.Add("stg_order", stageOrderId.ToString());
		StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData_OrderID(stageOrderId);
		// Logs -1 as the guid when no stage has this order id.
		logDic.Add("stg_guid", stageData == null ? (-1).ToString() : stageData.id.ToString());
		logDic.Add("bitflag", this._scenarioPlayArray[stageOrderId].ToString());
		logDic.Add("ncode", Singleton<BenzeneManager>.Instance.Ncode);
		logDic.Add("dbname", ScenePlayLogKey);
		Benzene.Instance.SendLog(ScenePlayLogKey, logDic, null);
		// Only marks the data dirty; the file is written later by CheckSaveScenarioPlayData.
		this.saveScenarioPlayData = true;
	}

	/// <summary>
	/// Several changes in a row lead to a single file write, and calling this when nothing changed
	/// does no file work.
	/// </summary>
	public void CheckSaveScenarioPlayData() {
		if (!this.saveScenarioPlayData) {
			return;
		}
		this.saveScenarioPlayData = false;
		this.SaveScenarioPlayData();
	}
	
	/// <summary>
	/// One played scenario scene, identified by a chapter id and a scene id pair.
	/// </summary>
	private class ScenarioTakeInfo {
		public int chapterID;
		public int sceneID;
	}

	/// <summary>
	/// A ranking row used by GetStageRanking. score stays 0 for a friend who has no entry for the
	/// stage.
	/// </summary>
	public class TmpScoreInfo {
		public long userIdx;
		public int score;
	}
}
