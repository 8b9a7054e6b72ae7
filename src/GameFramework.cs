/*
 * Bootstraps the game as a singleton component and switches game modes as scenes load. Awake
 * builds child manager objects from setting components found under this object, caches singleton
 * references, initialises many other singletons in a fixed order, and hooks a log callback that
 * reports exceptions. On the first scene (Start) and on each later load (OnLevelWasLoaded),
 * PreInit derives a GameModeType from the level name and tears down the old mode. Init then adds
 * the matching GameModeBase component and notifies listeners. Pausing and resuming the app switch
 * the screen sleep policy, re-check login and may open the pause menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameFramework : Singleton<GameFramework>
{
    /// <summary>
    /// Raised at the end of Init with the newly selected mode type, after that mode's own Init has
    /// run.
    /// </summary>
    public System.Action<GameModeType> OnChangedModeListenter;

    private GameFramework _gameFramework      = null;
    private TestManager    _testManager       = null;
    private SceneManager _sceneManager        = null;
    private TimeManager _timeManager          = null;
    private LobbyManager _lobbyManager        = null;
    private CameraManager _cameraManager      = null;
    private StageManager _stageManager        = null;
    private ScenarioDataManager _scenarioDataManager = null;
    private GameDataManager _gameDataManager  = null;
    private BenzeneManager _benzeneManager    = null;
    private LocalizeManager _localizeManager  = null;

    /// <summary>
    /// Component added to this GameObject by Init and removed by PreInit; Start treats null here as
    /// "no mode created yet".
    /// </summary>
    private GameModeBase _gameMode            = null;
    private GameModeType _gameModeType;
    /// <summary>
    /// Only overwritten when the current type is not Test, so passing through a Test level keeps
    /// the last real mode as the previous one.
    /// </summary>
    private GameModeType _prevGameModeType;
    /// <summary>
    /// Filled lazily from the UI Root prefab whenever it is null, both in Awake and after every
    /// level load.
    /// </summary>
    private UIManager _uiManager              = null;

    private PatchManager _patchManager        = null;

    private bool _gameModeInitialized         = false;

    private string _version;
    private int _dirtyVersion;
    private ProjectA.ResourceType _resourceType;

    /// <summary>
    /// Public static and writable; starts as a 720 by 1280 portrait size.
    /// </summary>
    public static int DisplayWidth  = 720;
    public static int DisplayHeight = 1280;

    private const int MAX_EXCEPTION_LIST_COUNT = 3;
    /// <summary>
    /// Static store of recently reported exception dictionaries, used by HandleException to skip
    /// repeats; trimmed to three entries.
    /// </summary>
    private static List<Dictionary<string, string>> exceptionList = new List<Dictionary<string, string>>();

    public int GetDirtyVersion() { return _dirtyVersion; }
    public void SetDirtyVersion(int dirty) { _dirtyVersion = dirty; }
    /// <summary>
    /// Named values for the int passed to SetDirtyVersion; None is 0, which matches the field's
    /// default.
    /// </summary>
    public static class DirtyVersion
    {
        public const int None = 0;
        public const int DownOldApk = 1;
        public const int DownOldResource = 2;
    }
    public ProjectA.ResourceType GetResourceType() { return _resourceType; }

    public string GetVersion()
    {
        return _version;
    }

    /// <summary>
    /// Awake stores "KF_R_" plus Application.version here, and HandleException sends it as
    /// ClientVer.
    /// </summary>
    public void SetVersion(string version)
    {
        _version = version;
    }

    void Awake()
    {
        base.Awake();

        // Paired with OnApplicationPause, which handles the return from background.
        Application.runInBackground = false;

        // Singleton이 아니면 망해...
        if(this != Instance)
        { 
            // Duplicate instances stop here, so only the first one creates managers and registers
            // the log callback.
            return;
        }

        _gameFramework  = Singleton<GameFramework>.Instance;

        // Runs before the reference lookups below so the child manager components it adds already
        // exist when they are fetched.
        CreateManagers();
        _testManager            = Singleton<TestManager>.Instance;
        _timeManager            = Singleton<TimeManager>.Instance;
        _lobbyManager           = Singleton<LobbyManager>.Instance;
        _cameraManager          = Singleton<CameraManager>.Instance;
        _stageManager           = Singleton<StageManager>.Instance;
        _scenarioDataManager    = Singleton<ScenarioDataManager>.Instance;
        _gameDataManager        = Singleton<GameDataManager>.Instance;
        _benzeneManager         = Singleton<BenzeneManager>.Instance;
        _localizeManager        = Singleton<LocalizeManager>.Instance;
        _patchManager           = Singleton<PatchManager>.Instance;

        _gameModeInitialized = false;

        // 기타 Manager Setting Here
        // UIManager
        if (null == _uiManager)
        {
            InitUIManager();
        }

        // 기타
        MathUtil.Init();
        // Order matters here: ScenarioDataManager is initialised before Load, and LocalizeManager
        // calls Load on it again whenever the language changes.
        Singleton<PlayDataManager>.Instance.Init();
        Singleton<TextManager>.Instance.Init();
        Singleton<FxManager>.Instance.Init();
        Singleton<GameDataManager>.Instance.Init();
        Singleton<BenzeneManager>.Instance.Init();
        Singleton<ScenarioDataManager>.Instance.Init();
        Singleton<ScenarioDataManager>.Instance.Load();
        Singleton<AchievementManager>.Instance.Init();
        Singleton<GachaManager>.Instance.Init();
        Singleton<ConnectSocketManager>.Instance.Init();
        TimeUtil.Init();

        LeanTween.init();

        // Caps rendering at 45 fps and keeps the screen awake; OnApplicationPause relaxes the
        // sleep setting while paused.
        Application.targetFrameRate = 45;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        AnimationCurveUtil.Init();

    	Singleton<SoundManager>.Instance.InitSoundDataByTable();

        // An FPSDisplay on this same object, if present, starts disabled.
        FPSDisplay fps = Singleton<GameFramework>.Instance.GetComponent<FPSDisplay>();
        if (fps)
        { 
            fps.enabled = false; 
        }

    	// Every log message is routed to HandleException, which acts only on LogType.Exception.
    	Application.RegisterLogCallback(HandleException);
		Singleton<GameFramework>.Instance.SetVersion ("KF_R_" + Application.version.ToString());
    }

    /// <summary>
    /// Reports an exception only while BenzeneManager says the device is logged in. It builds a
    /// dictionary of version, OS, user index, ncode, message and stack trace, then compares it with
    /// each stored dictionary. A stored entry counts as a match when every one of its keys exists
    /// in the new dictionary with a value that string.Compare finds equal. A match returns without
    /// sending; otherwise the entry is stored and sent through Benzene.Instance.SendLog.
    /// </summary>
    static void HandleException(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            if(Singleton<BenzeneManager>.Instance.IsDeviceLogin)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("ClientVer", Singleton<GameFramework>.Instance.GetVersion());
                
                // A fixed string, not read from the running platform.
                dic.Add("BuildOS", "Android");
                dic.Add("UserIdx", Singleton<PlayDataManager>.Instance.userIdx.ToString());
                dic.Add("ncode", Singleton<BenzeneManager>.Instance.Ncode);
                
                dic.Add("Exception", condition);
                dic.Add("StatckTrace", stackTrace);

                // Example: with A, B and C stored, a repeat of B returns at i = 1 with nothing
                // sent; a new D is appended, making four, and then A is removed.
                for(int i = 0; i < exceptionList.Count; i++)
                {
                    Dictionary<string, string> tempDic = exceptionList[i];
                    bool isDuplicated = true;

                    foreach (KeyValuePair<string, string> pair in tempDic)
                    {
                        string tempOutValue;
                        if(dic.TryGetValue(pair.Key, out tempOutValue) == true)
                        {
                            //중복가능성
                            if(string.Compare(tempOutValue, pair.Value) != 0)
                            {
                                isDuplicated = false;
                                break;
                            }
                        }
                        else
                        {
                            //중복 실패
                            isDuplicated = false;
                            break;
                        }                    
                    }

                    //중복됨
                    if (isDuplicated)
                    {
                        return;
                    }
                }

                exceptionList.Add(dic);
                // Keeps the history at three entries, oldest first, so a repeat that falls out of
                // the window is reported again.
                if(exceptionList.Count > 3)
                {
                    exceptionList.RemoveAt(0);
                }

                Benzene.Instance.SendLog("kf_clientlog_exception_history", dic, null);
            }            
        }
    }

    /// <summary>
    /// Creates the mode for the current level only if OnLevelWasLoaded has not already done so.
    /// </summary>
    void Start()
    {
        if(null == _gameMode)
        { 
            PreInit();
            Init(); 
        }
    }

    /// <summary>
    /// Gives each manager its own child GameObject under this transform. Settings come from Setting
    /// components among this object's children, so each one must exist there or the settingVariable
    /// access throws. Most settings are cloned, but FxManager gets the setting object itself,
    /// shared with its Setting component.
    /// </summary>
    void CreateManagers()
    {
        GameObject goTimeManager = CreateChildGameObject("TimeManager");
        TimeManager tim = goTimeManager.AddComponent<TimeManager>();

        // LocalizeManager comes from a prefab rather than AddComponent and is re-parented and
        // renamed to match the others.
        GameObject tempLocalize = (GameObject)Object.Instantiate(Resources.Load("1.Prefabs/9.Manager/LocalizeManager"));
        tempLocalize.transform.parent = this.transform;
        tempLocalize.name = "LocalizeManager";

        // Text Manager
        TextManagerSetting tms = this.GetComponentInChildren<TextManagerSetting>();
        GameObject goTextManager = CreateChildGameObject("TextManager");
        TextManager tm = goTextManager.AddComponent<TextManager>();
        tm.settingVariable = tms.settingVariable.Clone();

        // Scene Mangaer
        SceneManagerSetting sms = this.GetComponentInChildren<SceneManagerSetting>();
        GameObject goSceneManager = CreateChildGameObject("SceneManager");
        SceneManager sm = goSceneManager.AddComponent<SceneManager>();
        sm.settingVariable = sms.settingVariable.Clone();

        // Sound Manager
        SoundManagerSetting soMSetting = this.GetComponentInChildren<SoundManagerSetting>();
        GameObject goSoundManager = CreateChildGameObject("SoundManager");
        SoundManager som = goSoundManager.AddComponent<SoundManager>();
        som.settingVariable = soMSetting.settingVar.Clone();
        // SoundManager is initialised here immediately; Awake later adds its table data through
        // InitSoundDataByTable.
        som.Init();
        
        // Fx Manager
        FxManagerSetting fms = this.GetComponentInChildren<FxManagerSetting>();
        GameObject goFxManager = CreateChildGameObject("FxManager");
        FxManager fm = goFxManager.AddComponent<FxManager>();
        Singleton<FxManager>.Instance.settingVariable = fms.settingVariable;

        // Shader Manager
        ShaderManagerSetting shms = this.GetComponentInChildren<ShaderManagerSetting>();
        GameObject goShaderManager = CreateChildGameObject("ShaderManager");
        ShaderManager shm = goShaderManager.AddComponent<ShaderManager>();
        Singleton<ShaderManager>.Instance.settingVariable = shms.settingVariable.Clone();
        shm.Init();

        // Stage Manager
        StageManagerSetting sMSetting = this.GetComponentInChildren<StageManagerSetting>();
        GameObject goStageManager = CreateChildGameObject("StageManager");
        StageManager sm1 = goStageManager.AddComponent<StageManager>();
        sm1.settingVariable = sMSetting.settingVariable.Clone();

        // ScenarioDataManager
        GameObject gScenarioDataManager = CreateChildGameObject("ScenarioDataManaager");
        ScenarioDataManager sdm = gScenarioDataManager.AddComponent<ScenarioDataManager>();

        GameObject goLobbyManager = CreateChildGameObject("LobbyManager");
        LobbyManager lm = goLobbyManager.AddComponent<LobbyManager>();

        NoticeFlowManager nfm = Singleton<NoticeFlowManager>.Instance;
    }

    GameObject CreateChildGameObject(string managerName)
    {
        // The object initializer sets the parent first, then zeroes localPosition so the child
        // sits at the manager's origin.
        return new GameObject(managerName) { transform = { parent = this.transform, localPosition = Vector3.zero } };
    }

    /// <summary>
    /// Instantiates UI Root without a parent and keeps the UIManager from its root object; a null
    /// result leaves _uiManager null, so the next level load tries again.
    /// </summary>
    void InitUIManager()
    {
        GameObject popup = (GameObject)Resources.Load("1.Prefabs/5.UI/UI Root");
        GameObject obj   = Object.Instantiate(popup) as GameObject;
        _uiManager       = obj.GetComponent<UIManager>();
    }

    /// <summary>
    /// Order on each scene load: PreInit picks the new mode and exits the old one, cached castle
    /// defense textures are cleared, unused assets are unloaded, the UI is recreated if missing,
    /// and then Init starts the new mode.
    /// </summary>
    void OnLevelWasLoaded()
    {
        // Singleton이 아니면 망해...
        if (this != Instance)
        {
            return;
        }

        PreInit();

        CastleDefenseUtil.TextureCasheClear();
        
        Resources.UnloadUnusedAssets();

        if (null == _uiManager)
        {
            InitUIManager();
        }

        Init();
    }

    /// <summary>
    /// Tests numeric values 0 to 1000 as GameModeType and takes the first whose ToString is a
    /// prefix of the loaded level name, with Test as the fallback. Lower values are tried first, so
    /// if two names are both prefixes, the lower one wins. For example, a level named "Lobby2"
    /// resolves to Lobby.
    /// </summary>
    void PreInit()
    {
        string levelName = Application.loadedLevelName;

        if (_gameModeType != GameModeType.Test)
        {
            _prevGameModeType = _gameModeType;
        }
        
        _gameModeType = GameModeType.Test;
        for (int iMode = 0; iMode < 1001; iMode++)
        {
            if (levelName.StartsWith(((GameModeType)iMode).ToString()))
            {
                _gameModeType = (GameModeType)iMode;
                break;
            }
        }

        // The old mode gets Exit before its component is destroyed, and the field is cleared so
        // Init can assign the new one.
        if (null != _gameMode)
        {
            _gameMode.Exit();
            Destroy(_gameMode);
            _gameMode = null;
        }
    }

    /// <summary>
    /// Maps the type chosen by PreInit to a component. SCN_Battle, Stage and Bonus all share
    /// GameModeStage, and ScenarioLobby uses GameModeSelectStage.
    /// </summary>
    void Init()
    {
        switch(_gameModeType)
        {
            case GameModeType.Initialize:
                _gameMode = gameObject.AddComponent<GameModeInitialize>();
                break;
            case GameModeType.Title:
                _gameMode = gameObject.AddComponent<GameModeTitle>();
                break;
            case GameModeType.Lobby:
                _gameMode = gameObject.AddComponent<GameModeLobby>();                
                break;
            case GameModeType.ScenarioLobby:
                _gameMode = gameObject.AddComponent<GameModeSelectStage>();
                break;
            case GameModeType.SCN_Tutorial:
                _gameMode = gameObject.AddComponent<GameModeTutorial>();
                break;
			case GameModeType.SCN_Battle:
			case GameModeType.Stage:
			case GameModeType.Bonus:
                _gameMode = gameObject.AddComponent<GameModeStage>();
                break;
            case GameModeType.SCN_Cine:
                _gameMode = gameObject.AddComponent<GameModeCinematic>();
                break;
            case GameModeType.CastleDefenseLobby:
                _gameMode = gameObject.AddComponent<GameModeCastleDefenseLobby>();
                break;
            case GameModeType.Test:
                _gameMode = gameObject.AddComponent<GameModeTest>();
                break;        
        }

        _gameMode.Init();

        if(OnChangedModeListenter != null)
            OnChangedModeListenter(_gameModeType);
    }

    /// <summary>
    /// While the stored type is Lobby, the live lobby sub-mode refines it. A ScoreChallengeLobby
    /// sub-mode is not listed here, so it falls through to Lobby, whereas the overload below maps
    /// it to GambleLobby.
    /// </summary>
    public GameModeType GetGameModeType()
    {
        if (_gameModeType == GameModeType.Lobby)
        {
            var lobbyMode = (GetGameMode() as GameModeLobby);
            if (lobbyMode != null)
            {
                switch (lobbyMode.CurrentMode)
                {
                case GameModeLobby.LobbyMode.MainLobby:             return GameModeType.Lobby;
                case GameModeLobby.LobbyMode.ScenarioLobby:         return GameModeType.ScenarioLobby;
                case GameModeLobby.LobbyMode.CastleDefenseLobby:    return GameModeType.CastleDefenseLobby;
                }
            }
        }

        return _gameModeType;
    }

    /// <summary>
    /// Maps a given lobby sub-mode without looking at the live mode; an unlisted value falls back
    /// to the stored type.
    /// </summary>
    public GameModeType GetGameModeType(GameModeLobby.LobbyMode lobbyMode)
    {
        switch (lobbyMode)
        {
        case GameModeLobby.LobbyMode.MainLobby:             return GameModeType.Lobby;
        case GameModeLobby.LobbyMode.ScenarioLobby:         return GameModeType.ScenarioLobby;
        case GameModeLobby.LobbyMode.CastleDefenseLobby:    return GameModeType.CastleDefenseLobby;
        case GameModeLobby.LobbyMode.ScoreChallengeLobby:   return GameModeType.GambleLobby;
        }

        return _gameModeType;
    }

    public bool IsLobbyMode(GameModeType gameModeType)
    {
        switch (gameModeType)
        {
        case GameModeType.CastleDefenseLobby:
        case GameModeType.GambleLobby:
        case GameModeType.Lobby:
        case GameModeType.ScenarioLobby:
            return true;                    
        }
        return false;
    }

    public GameModeType GetPrevGameModeType()
    {
        return _prevGameModeType;
    }

    public GameModeBase GetGameMode()
    {
        return _gameMode;
    }
    
    /// <summary>
    /// On pause, screen sleep goes back to the system setting. On resume, login is re-checked if
    /// the device is logged in, sleep is disabled again, and during stage play the pause menu opens
    /// unless a dialog is already showing.
    /// </summary>
    void OnApplicationPause( bool isPaused )
    {
        if( isPaused )
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
        else 
        {
            if (Singleton<BenzeneManager>.Instance.IsDeviceLogin)
            {
                Singleton<BenzeneManager>.Instance.BenzeneAuthCheck();
            }

            Screen.sleepTimeout = SleepTimeout.NeverSleep;            
            if (Singleton<StageManager>.Instance.IsPlaying())
            {
                if (null != Singleton<UIManager>.Instance.Dialog)
                {
                    return;
                }

                Singleton<UIManager>.Instance.ShowPauseMenu();
            }
        }
    }

    void OnApplicationQuit()
    {
    }
}
