/*
 * Runs scene transitions as coroutines. A fade or loading UI covers the screen, then leave-scene
 * listeners and the UI are reset. An intermediate scene named ClearScene is loaded so stage
 * materials, atlases and other cached resources can be released and garbage collected. The target
 * scene then loads and, for stages, the stage and its cinematic scenes are set up before the
 * screen fades back in. Both FadeScene overloads run their coroutine through the
 * InterruptableCoroutine created in Awake, so Awake must run before any FadeScene call. The
 * string-name path also sends start and end timing logs and chooses between plain scene loading
 * and asset bundle loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneManager : Singleton<SceneManager>
{
    public SceneManagerSettingVar settingVariable;

    /** 장면 변경을 위한 코루틴 */
    private InterruptableCoroutine _fadeCoroutines = null;
    /** 메인 카메라 */
    private Camera _mainCamera = null;

    /// <summary>
    /// Set at the start of the string-name transition. It is compared with the previously loaded
    /// scene name to decide whether bundles and unused assets are unloaded, and GetNextSceneName
    /// returns it.
    /// </summary>
    private string _nextSceneName;
    public delegate void LeaveSceneEvent();
    /// <summary>
    /// Invoked from OnLeaveScene in both transitions, after the fade-out wait and before ClearScene
    /// loads.
    /// </summary>
    public LeaveSceneEvent OnLeaveSceneEventListener;
    private bool _isTestButton;
	/// <summary>
	/// When true, Start registers the scene test handler with TestManager.
	/// </summary>
	public bool regTest = true;
	
    #region Mono
    /// <summary>
    /// Hides the base Awake with new but calls it first. Camera.main is cached here once, so the
    /// integer-level fade uses the camera present at that moment.
    /// </summary>
    private new void Awake()
    {
        base.Awake();
        _fadeCoroutines = new InterruptableCoroutine(this);
        _mainCamera = Camera.main;
    }

    void Start()
    {
		RegTest();
    }
    #endregion

    #region Function Load Scne
    /// <summary>
    /// Synchronous loads. The additive form adds the scene without unloading the current one.
    /// </summary>
    private void LoadScene(int level, bool additive = false)
    {
        if (additive)
            Application.LoadLevelAdditive(level);
        else
            Application.LoadLevel(level);
    }

    private void LoadScene(string sceneName, bool additive = false)
    {
        if (additive)
            Application.LoadLevelAdditive(sceneName);
        else
            Application.LoadLevel(sceneName);
    }

    /// <summary>
    /// Returns the Unity async operation so a coroutine can yield on it until the load completes.
    /// </summary>
    public AsyncOperation LoadSceneAsync(int level, bool additive = false)
    {
        if (additive) { return Application.LoadLevelAdditiveAsync(level); }

        return Application.LoadLevelAsync(level);
    }

    public AsyncOperation LoadSceneAsync(string sceneName, bool additive = false)
    {
        if (additive) { return Application.LoadLevelAdditiveAsync(sceneName); }

        return Application.LoadLevelAsync(sceneName);
    }

    public void FadeScene(int level, bool additive = false, bool isLoadStage = false, int stageId = 0, StageMode stageMode = StageMode.Scenario)
    {
        _fadeCoroutines.Run(CoFadeScene(level, additive, isLoadStage, stageId, stageMode));
    }

    /// <summary>
    /// Fades with a CameraFade component on the cached main camera, adding one if missing. Unlike
    /// the string overload, it unloads all textures and releases all draw calls, never compares
    /// scene names and sends no logs.
    /// </summary>
    public IEnumerator CoFadeScene(int level, bool additive, bool isLoadStage = false, int stageId = 0, StageMode stageMode = StageMode.Scenario)
    {
        CameraFade fade = _mainCamera.GetComponent<CameraFade>();
        if (fade == null)
            fade = _mainCamera.gameObject.AddComponent<CameraFade>();

        // Stops stage playback before the fade when a stage will be loaded.
        if (isLoadStage)
        {
            Singleton<StageManager>.Instance.PlayStop();
        }
		
        // The same 0.3 second value is used for both fade-out and fade-in.
        float fadeTime = 0.3f;
		
        fade.FadeOut(fadeTime);
        // The full fade-out time elapses before teardown starts, so the screen is covered first.
        yield return StartCoroutine(WaitForSecondsByUnscaledTime(fadeTime));

        OnLeaveScene();
		
        // Stage id and mode are handed to StageManager even when isLoadStage is false, in which
        // case they are the defaults 0 and Scenario.
        Singleton<StageManager>.Instance.SetForceStageData(stageId, stageMode);
        // ClearScene loads first, with the same additive flag, and is awaited. Only then are stage
        // materials, atlases, textures, draw calls and lobby data released.
        AsyncOperation clearSyncOper = LoadSceneAsync("ClearScene", additive);
        yield return clearSyncOper;
        Singleton<StageManager>.Instance.ClearStageMaterial();
        Singleton<StageManager>.Instance.ClearSpriteAtlas();
        Singleton<TextureManager>.Instance.UnloadAllTextures();
        UIDrawCall.ReleaseAll();
        Singleton<ScenarioLobbyManager>.Instance.Clear();
        // One frame is yielded before and one after the forced collection.
        yield return null;
        System.GC.Collect();
        yield return null;

        AsyncOperation syncOper = LoadSceneAsync(level, additive);
        yield return syncOper;
        // LoadStage runs only after the target scene has finished loading.
        if (isLoadStage)
        {
            Singleton<StageManager>.Instance.LoadStage(stageId, stageMode);
        }

        // A 0.1 second unscaled pause comes before the fade-in.
        yield return StartCoroutine(WaitForSecondsByUnscaledTime(0.1f));

        fade.FadeIn(fadeTime);
        yield return StartCoroutine(WaitForSecondsByUnscaledTime(fadeTime));

        // Destroys the CameraFade component whether it was added here or was already on the
        // camera.
        Destroy(fade);
    }

    /// <summary>
    /// Calls the leave-scene listener if one is set, then resets UIManager.
    /// </summary>
    private void OnLeaveScene()
    {
        if (null != OnLeaveSceneEventListener)
            OnLeaveSceneEventListener();

        Singleton<UIManager>.Instance.Reset();
    }

    public void FadeScene(string levelName, bool additive = false, bool isLoadStage = false, int stageId = 0, StageMode stageMode = StageMode.Scenario)
    {
        _fadeCoroutines.Run(CoFadeScene(levelName, additive, isLoadStage, stageId, stageMode));
    }

    /// <summary>
    /// Yields one frame at a time and adds TimeManager's unscaled delta after each frame, stopping
    /// once the sum reaches time. A time of 0 or less ends without yielding. Example: time 0.3 with
    /// 0.25 s frames gives 0.25 after the first frame and 0.5 after the second, so it ends after
    /// two frames.
    /// </summary>
    public IEnumerator WaitForSecondsByUnscaledTime(float time)
    {
        float sumTime = 0;
        while (sumTime < time)
        {
            yield return null;
            sumTime += TimeManager.GetUnscaledDeltaTime();
        }
    }

    /// <summary>
    /// True means the scene loads through LoadSceneAsync. In Resource mode every scene does;
    /// otherwise only Title, ClearScene and LobbyScene do, and all other names go through
    /// AssetBundleManager.
    /// </summary>
    private bool CheckNotAssetBundleScene(string levelName)
    {
        if (Singleton<GameFramework>.Instance.GetResourceType() == ProjectA.ResourceType.Resource)
            return true;

        if (levelName == "Title" || levelName == "ClearScene" || levelName == "LobbyScene")
            return true;

        return false;
    }

    /// <summary>
    /// Covers the screen with the SceneLoading UI, parented to the top static UI. If creation
    /// returns null there is no fade-out wait, and the UI is looked up again before fading in.
    /// </summary>
    public IEnumerator CoFadeScene(string levelName, bool additive, bool isLoadStage = false, int stageId = 0, StageMode stageMode = StageMode.Scenario)
    {
        _nextSceneName = levelName;

        if (isLoadStage)
        {
            Singleton<StageManager>.Instance.PlayStop();
        }

        // Captured before ClearScene loads, so reloading the same scene can be detected below.
        string preSceneName = Application.loadedLevelName;

        UI_SceneLoading sceneLoading = Singleton<UIManager>.Instance.CreateUI<UI_SceneLoading>("SceneLoading", true, true, Singleton<UIManager>.Instance.topStaticUI.transform, true);
        float fadeOutTime = 0;
        if (null != sceneLoading)
        {
            fadeOutTime = sceneLoading.fadeOutTime;
            sceneLoading.FadeOut();
        }
        yield return StartCoroutine(WaitForSecondsByUnscaledTime(fadeOutTime));

        OnLeaveScene();

        Singleton<StageManager>.Instance.SetForceStageData(stageId, stageMode);
        AsyncOperation clearSyncOper = LoadSceneAsync("ClearScene", additive);
        yield return clearSyncOper;
        Singleton<StageManager>.Instance.ClearStageMaterial();
        Singleton<StageManager>.Instance.ClearSpriteAtlas();
        // Only inactive draw calls are released here, whereas the integer overload releases all of
        // them.
        UIDrawCall.ReleaseInactive();

        // string.Compare returns 0 for equal names. Only a move to a different scene unloads all
        // asset bundles, clears lobby data and unloads unused assets.
        if (string.Compare(_nextSceneName, preSceneName) != 0)
        {
            AssetBundleManager.UnloadAllAssetBundle();
            Singleton<ScenarioLobbyManager>.Instance.Clear();
            Resources.UnloadUnusedAssets();
        }

        yield return null;
        System.GC.Collect();
        yield return null;

        // 로딩시작시간 로그 전송
        Dictionary<string, string> dataDict = new Dictionary<string, string>();
        // The UTC start time is kept so the end log can report the duration.
        System.DateTime startDatetime = System.DateTime.Now.ToUniversalTime();
        dataDict.Add("clientver", Singleton<GameFramework>.Instance.GetVersion());
        dataDict.Add("scenename", levelName);
        // Timestamp text carries six fractional-second digits.
        dataDict.Add("starttime", startDatetime.ToString("yyyy-MM-dd HH:mm:ss.ffffff"));
        dataDict.Add("ncode", Singleton<BenzeneManager>.Instance.Ncode);
        dataDict.Add("dbname", "kf_clientlog_sceneloadingstart");
        // The start log is sent only when the log service instance exists; the dictionary is built
        // either way.
        if (null != Benzene.Instance)
            Benzene.Instance.SendLog("kf_clientlog_sceneloadingstart", dataDict, null);

        if (CheckNotAssetBundleScene(levelName))
        {
            AsyncOperation syncOper = LoadSceneAsync(levelName, additive);
            yield return syncOper;
        }
        else
        {
            // Builds the bundle path from the "scene" category and the level name, then yields on
            // the bundle operation.
            AssetBundleLoadOperation syncOper = AssetBundleManager.LoadLevelAsync(ProjectA.Util.GetAssetBundlePath("scene", levelName), levelName, additive);
            yield return syncOper;
        }
        if (isLoadStage)
        {
            Singleton<StageManager>.Instance.LoadStage(stageId, stageMode);

            // Reads currentStageData, which LoadStage has just set, to find the stage's start
            // scenario scene.
            SceneData sceneData = Singleton<ScenarioDataManager>.Instance.GetSceneDataByID(Singleton<StageManager>.Instance.currentStageData.startScenarioChapterID, Singleton<StageManager>.Instance.currentStageData.startScenarioSceneID);
            // The prologue runs only when that scene data exists, the game is not a restart and
            // the stage's prologue has not been seen.
            if (sceneData != null && (Singleton<PlayDataManager>.Instance.RestartGame == false) && Singleton<ScenarioDataManager>.Instance.HasSeenScenario(Singleton<StageManager>.Instance.currentStageData.orderId, ScenarioSeenType.Prologue) == false)
            {
                // The cinematic scene is added on top of the stage scene. It loads plainly only in
                // Resource mode; otherwise it comes from its asset bundle, with no name
                // exemptions.
                if (false == string.IsNullOrEmpty(sceneData.cinematicSceneName))
                {
                    if (Singleton<GameFramework>.Instance.GetResourceType() == ProjectA.ResourceType.Resource)
                    {
                        AsyncOperation syncOper = LoadSceneAsync(sceneData.cinematicSceneName, true);
                        yield return syncOper;
                    }
                    else
                    {
                        AssetBundleLoadOperation syncOper = AssetBundleManager.LoadLevelAsync(ProjectA.Util.GetAssetBundlePath("scene", sceneData.cinematicSceneName), sceneData.cinematicSceneName, true);
                        yield return syncOper;
                    }
                }
                // The dialog is shown for the prologue scene data even when that data has no
                // cinematic, as long as a dialog exists.
                if (null != Singleton<UIManager>.Instance.Dialog)
                {
                    Singleton<UIManager>.Instance.Dialog.Show(sceneData, true);
                }
            }
			
            // 스테이지 종료 컷신
            sceneData = Singleton<ScenarioDataManager>.Instance.GetSceneDataByID(Singleton<StageManager>.Instance.currentStageData.endScenarioChapterID, Singleton<StageManager>.Instance.currentStageData.endScenarioSceneID);
            // The end cinematic is loaded whenever the end scene data names one, independent of
            // the prologue conditions.
            if (sceneData != null && false == string.IsNullOrEmpty(sceneData.cinematicSceneName))
            {
                if (Singleton<GameFramework>.Instance.GetResourceType() == ProjectA.ResourceType.Resource)
                {
                    AsyncOperation syncOper = LoadSceneAsync(sceneData.cinematicSceneName, true);
                    yield return syncOper;
                }
                else
                {
                    AssetBundleLoadOperation syncOper = AssetBundleManager.LoadLevelAsync(ProjectA.Util.GetAssetBundlePath("scene", sceneData.cinematicSceneName), sceneData.cinematicSceneName, true);
                    yield return syncOper;
                }

                // Resources.FindObjectsOfTypeAll also returns inactive objects. The first
                // CinematicPlayer whose object name equals the cinematic scene name is
                // deactivated, and the search stops there.
                foreach (CinematicPlayer cinematicPlayer in Resources.FindObjectsOfTypeAll(typeof(CinematicPlayer)))
                {
                    if (string.Compare(cinematicPlayer.name, sceneData.cinematicSceneName) == 0)
                    {
                        cinematicPlayer.gameObject.SetActive(false);
                        break;
                    }
                }
            }
        }
        yield return StartCoroutine(WaitForSecondsByUnscaledTime(0.1f));
        // 로딩 완료시간 로그 전송
        dataDict.Clear();
        System.DateTime endDatetime = System.DateTime.Now.ToUniversalTime();
        // The duration covers everything from the start log to here: scene load, stage setup,
        // cinematic loads and the 0.1 s pause.
        System.TimeSpan remainTime = endDatetime.Subtract(startDatetime);
        dataDict.Add("clientver", Singleton<GameFramework>.Instance.GetVersion());
        dataDict.Add("scenename", levelName);
        dataDict.Add("endtime", endDatetime.ToString("yyyy-MM-dd HH:mm:ss.ffffff"));
        dataDict.Add("duration", remainTime.TotalSeconds.ToString());
        dataDict.Add("ncode", Singleton<BenzeneManager>.Instance.Ncode);
        dataDict.Add("dbname", "kf_clientlog_sceneloadingend");
        if (null != Benzene.Instance)
            Benzene.Instance.SendLog("kf_clientlog_sceneloadingend", dataDict, null);

		// If the loading UI was not created at the start, an existing one is looked up. With none
		// found, the fade-in time stays 0.
		if (null == sceneLoading)
		{
			sceneLoading = Singleton<UIManager>.Instance.GetUI<UI_SceneLoading>("SceneLoading");
		}
        float fadeInTime = 0;
        if (null != sceneLoading)
        {
            fadeInTime = sceneLoading.fadeInTime;
            sceneLoading.FadeIn();
        }
        yield return StartCoroutine(WaitForSecondsByUnscaledTime(fadeInTime));
    }

    // 등록하지 않은 sceneName을 입력해도 제대로 작동합니다. 테스트용 함수
    public void LoadStageSceneByName(string sceneName, int stageId, StageMode stageMode)
    {
        // PlayStop runs here and again inside CoFadeScene, because isLoadStage is true.
        Singleton<StageManager>.Instance.PlayStop();
        FadeScene(sceneName, additive: false, isLoadStage: true, stageId: stageId, stageMode: stageMode);
    }

    // 일반적으로 씬 네임을 읽어오는 로드 함수
    public void LoadSceneByName(string sceneName)
    {
        // Stage playback is stopped even though no stage will be loaded.
        Singleton<StageManager>.Instance.PlayStop();
        FadeScene(sceneName, additive: false, isLoadStage: false);
    }

    public string GetNextSceneName()
    {
        return _nextSceneName;
    }
    #endregion

	#region Test
	private void RegTest()
	{
		if (regTest)
			Singleton<TestManager>.Instance.AddHandler(this, false, "Scene_Test", TestSceneManager);
	}
	
    /// <summary>
    /// Draws one test button per listed stage id. A pressed button sets currentStageId to -1, and
    /// if the stage table has that id, loads the stage's scene in Scenario mode.
    /// </summary>
    public void TestSceneManager()
    {
        TestManager tm = Singleton<TestManager>.Instance;

        int[] sceneNumber = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 10, 11, 12, 13, 15, 16, 17, 18, 19, 20, 22, 23, 24, 25, 26, 27, 28, 29 };
        for (int i = 0; i < sceneNumber.Length; ++i)
        {
            if (tm.TestButton("LoadStage" + sceneNumber[i]))
            {
                StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(sceneNumber[i]);
                // Set to -1 even when the stage lookup returns null.
                Singleton<StageManager>.Instance.currentStageId = -1;
                if (null != stageData)
                {
                    LoadStageSceneByName(stageData.sceneName, stageData.id, StageMode.Scenario);
                }
            }
        }
    }
	#endregion

    #region Function Async Loader
    private IEnumerator AsyncLoader(AsyncOperation asyncOper)
    {
        while (false == asyncOper.isDone)
        {
            float progress = asyncOper.progress;
            yield return null;
        }
        float progress2 = asyncOper.progress;
    }
    #endregion
}
