/*
 * Central singleton that loads UI prefabs by registered name, parents them under the panel for the
 * current game mode, and tracks them so they can be looked up, destroyed and given the Android
 * back key. Awake fills a name-to-path table from uiPathArray. CreateUI instantiates from that
 * table, stamps a rising createOrder, and records unique UIs in _uiDict and non-fixed ones in
 * _noFixedUiList, which the Escape handler walks newest first. Floating damage, heal and point
 * numbers are pooled in queues refilled by hide listeners, and their draw depths are renumbered
 * when a cap is reached. Shops form a stack whose covered sub-shops are destroyed and rebuilt on
 * close, message boxes are deduplicated by text, and DestroyPrevSceneUIs tears everything down
 * between scenes before unloading assets.
 */
using ProjectA;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : Singleton<UIManager>
{
	public enum eUI
	{
		EventListBoard,
		EventImagePopup,
		DailyEvents
	}
	private const float moveRatio = 1f / 6.6f * 1.05f;			// lobby screen에서 스크롤되는 전체 유저수 영역비율 * motionBlurCamera의 스크롤 비율

	public bool enableDebugConsole;
	public bool DebugColliderOn { get; set; }
	public string RestartSceneName { get; set; }	

	public bool isLobbyMode;

	public UIPathData[] uiPathArray;
	public string shopBasicNumPath;
	public string shopPrice1NumPath;
	public string shopPrice2NumPath;
	public string globalMenuNumPath;
	public string iconPath;
	public string ingameIndicatorPath;
	public string shakeBgPath;
	public string scoreEffectPath;
	public string scoreEffectBigPath;
	public string coolDownPath;
	public string victoryPath;
	public string dialogPath;
	public string tutorialDialogPath;
	public string debugConsolePath;
	public string bookCompletePath;
	public string instantMessage;
	public string selectLanguagePath;

	public int damageMultiply = 9;

	public int TargetScreenWidth { get; private set; }
	public int TargetScreenHeight { get; private set; }
	public UIShareProperty ShareProperty { get; private set; }
	UI_Victory VictoryIU { get; set; }
	public UI_Dialog Dialog { get; private set; }
	public UI_Dialog TutorialDialog { get; private set; }
	public UI_DebugConsole DebugConsole { get; private set; }

	public UIRoot uiRoot;
	public UIPanel topStageUI;
	public UIPanel topStageWindowUI;
	public UIPanel topScenarioUI;
	public UIPanel topStaticUI;
	public UIPanel topNonStaticUI;
	public UIPanel topStageUIMoveablePanel;
	public UICamera uiCamera;
	public UICamera uiSelectStage3dCamera;
	public UICamera uiSelectStage2dCamera;
	public UICamera uiPopupCamera;
	public Camera heroCardCamera;
	public Camera[] lobbyScenarioCameraArray;
	public UICamera uiCameraMotionBlur;
	public UIPopupCamera uiPopupCameraHandler;
	public UICamera uiTouchScreenCamera;
	public FxBehaviour touchFx;
	public Animator selectStageCameraAnim;
	[HideInInspector]
	public Vector3 selectStageCameraSrcPos { get; private set; }
	public Vector3 selectStageZoomRelativePos;

	public Action<UIType, bool> visibleUIEvent;
	public Action showMessageEvent;
	public Action hideMessageEvent;

	public string touchScreenSoundName;
	
	Vector3 _cameraPos;
	Vector3 _scenarioLobbyCameraBasePos;
	Vector3 _motionBlurCameraBasePos;

	/// <summary>
	/// Pools of hidden floating-number instances waiting for reuse; the hide listeners refill them
	/// and DestroyPrevSceneUIs empties them.
	/// </summary>
	Queue<UI_Damage> _usedHealQueue = new Queue<UI_Damage>();
	Queue<UI_Damage> _usedDamageQueue = new Queue<UI_Damage>();
	Queue<UI_Damage> _usedRewardFontQueue = new Queue<UI_Damage>();
	Queue<UI_Point> _usedPointQueue = new Queue<UI_Point>();
	/// <summary>
	/// Heal, damage and point numbers currently shown, oldest first; the active caps and the depth
	/// renumbering walk these lists.
	/// </summary>
	List<UI_Damage> _healList = new List<UI_Damage>();
	List<UI_Damage> _damageList = new List<UI_Damage>();
	List<UI_Point> _pointList = new List<UI_Point>();
	/// <summary>
	/// Texts of the message boxes that are open, used to refuse a second box with the same text.
	/// </summary>
	List<string> _messageList = new List<string>();

	Transform _shakeBgTransform;
	Coroutine _shakeCoroutine;
	Vector3 _shakeDialogPos;
	Vector3 _shakeStageInfoPos;

	/// <summary>
	/// Next draw depth for damage and heal numbers; one counter is shared by both kinds.
	/// </summary>
	int _damageDepth;
	int _pointDepth = 1;
	int _uiLayer;
	/// <summary>
	/// Increments for every UI and dialog created here, so a higher value always means a newer UI.
	/// </summary>
	int _createOrder;

	/// <summary>
	/// Depth counts at which the active point and damage numbers are renumbered from zero.
	/// </summary>
	int	_pointLimitDepth	= 100;
	int	_damageLimitDepth	= 80;

	int _touchScreenSeId;	
	float _shakeElapsedTime;	

	/// <summary>
	/// Maximum active damage and point numbers; past these the oldest shown number is taken for
	/// reuse.
	/// </summary>
	public int damageFontLimit = 1000;
	public int pointFontLimit = 8;

	public float dragSensitive = 5f;

	UISprite _selectedItemForDrag;

	Picker _uiPicker = new Picker();

	Action OnMotionBlurCameraArrived = null;

	/// <summary>
	/// Keep-on-top popups that AddPopupUI lifts above each newly added popup.
	/// </summary>
	List<UIPopup> _popupList = new List<UIPopup>();

	/// <summary>
	/// One cached number-font template per ImageNumFontType, built the first time that type is
	/// used.
	/// </summary>
	UI_ImageNumFont[] _imageNumFonts = new UI_ImageNumFont[(int)ImageNumFontType.MAX];

	/// <summary>
	/// Non-fixed UIs that get Escape before any fixed UI; DestroyUI, DestroyUIByClass,
	/// DestroyDialog and NotifyDestroy remove entries.
	/// </summary>
	List<UIBase> _noFixedUiList = new List<UIBase>();

	List<GameObject> _hidedTopStageChildList = new List<GameObject>();

	public bool removeAtlas;
	public List<UIAtlas> _atlasList = new List<UIAtlas>();

	/// <summary>
	/// UI name to prefab path, filled once in Awake and read by CreateUI.
	/// </summary>
	Dictionary<string, string> _uiPathDict = new Dictionary<string, string>();
	/// <summary>
	/// Unique UIs by name; GetUI, DestroyUI and the fixed-UI back-key pass read only this table.
	/// </summary>
	Dictionary<string, UIBase> _uiDict = new Dictionary<string, UIBase>();
	Stack<UIBase> _uiStack = new Stack<UIBase>();

	public bool useNotBringForward = true;
	/// <summary>
	/// Stays -1 until the first popup seeds the counter with its main panel's depth.
	/// </summary>
	int _popupDepth = -1;

	/// <summary>
	/// Shop window names indexed by the EShopType value; CreateShop and DestroyCurrentShop use the
	/// entry as the UI name.
	/// </summary>
	public static readonly string[] ShopNameList = { "Shop", "ShopRuby", "ShopGold", "ShopScroll", "ShopScenarioItem", "ShopDefSword", "ShopHeroBox", "ShopGacha", "CommonItemPurchase" };
	#region Shop

	/// <summary>
	/// Open shop types with the visible one on top; covered sub-shops are destroyed and rebuilt
	/// from this stack.
	/// </summary>
	Stack<EShopType> _shopUIStack = new Stack<EShopType>();
	/// <summary>
	/// UIType recorded per UI created through the UIType overload of CreateUI, read by DestroyUI to
	/// raise the hide event.
	/// </summary>
	Dictionary<UIBase, UIType> _uiTypeDict = new Dictionary<UIBase, UIType>();
	public int ShopUIStackCount
	{
		get { return _shopUIStack.Count; }
	}

	#endregion

	/// <summary>
	/// Log hook that forwards messages to the on-screen instant message list with a type prefix.
	/// Singleton notices and "Too many vertices" lines are dropped first; Error and Warning entries
	/// return inside the switch, so only Assert, Exception and plain Log entries reach
	/// AddInstantMessage, where duration 0 picks the overload without a duration.
	/// </summary>
	void TestLog(string logString, string stackTrace, LogType type)
	{
		if (logString.StartsWith("[Singleton]"))
			return;

		if (logString.StartsWith("Too many vertices"))
			return;

		string prefix = string.Empty;
		switch (type)
		{
			case LogType.Assert:
				prefix = "[Assert] ";
				break;
			case LogType.Error:
				prefix = "[Error] ";
				return;
			case LogType.Exception:
				prefix = "[Exception] ";
				break;
			case LogType.Log:
				break;
			case LogType.Warning:
				return;
		}

		UIManager.Instance.AddInstantMessage(prefix + logString, 0);
	}

	protected override void Awake ()
	{
		base.Awake();

		// Only the object that is the singleton Instance continues; any other copy stops here, so
		// paths and event subscriptions are registered once.
		if (Instance != this)
			return;

		// Each uiName maps to the prefab path CreateUI loads; Dictionary.Add throws on a repeated
		// key, so the names in uiPathArray must be distinct.
		if (uiPathArray != null)
		{
			for(int i = 0; i < uiPathArray.Length; i++)
			{
				UIPathData data = uiPathArray[i];
				_uiPathDict.Add(data.uiName, data.uiPath);
			}
		}

		RegisterScreenTouch();

		DebugColliderOn = false;

		// _uiLayer is what IsPickingUI compares hit layers against; the picker is built on
		// uiCamera's Camera, so uiCamera must be assigned before Awake runs.
		_uiLayer = LayerMask.NameToLayer("UI");
		UIManager.Instance._uiPicker.Init(true, UIManager.Instance.uiCamera.GetComponent<Camera>(), false);

		ShareProperty = GetComponent<UIShareProperty>();

		// 9 / 16 = 0.5625 screen ratio

		if (RestartSceneName != null)
			RestartSceneName = String.Empty;

		uiRoot = gameObject.GetComponent<UIRoot>();

		float screenRatioWidth = 9f;
		float screenRatioHeight = 16f;

		// Width follows a fixed 9:16 portrait ratio derived from the root's manual height,
		// truncated to int: with manualHeight 1280, 1280 / (16 / 9) gives 720.
		TargetScreenHeight = uiRoot.manualHeight;
		TargetScreenWidth = (int) (uiRoot.manualHeight / (screenRatioHeight/ screenRatioWidth));

		// These are the base positions the scenario lobby camera tweens measure from;
		// UISelectCameraPosUpdated can refresh the 3D camera base later.
		selectStageCameraSrcPos = selectStageCameraAnim.transform.position;
		_scenarioLobbyCameraBasePos = uiSelectStage3dCamera.transform.localPosition;
		_motionBlurCameraBasePos = uiCameraMotionBlur.transform.localPosition;

		// These subscriptions require LocalizeManager and StageManager to be reachable when Awake
		// runs.
		LocalizeManager.Instance.LanguageChangeListener += LanguageChanged;

		StageManager.Instance.OnStageFinished += OnStageFinished;
	}

	/// <summary>
	/// Clearing touchFx makes the first touch build a fresh effect in OnScreenTouch.
	/// </summary>
	void RegisterScreenTouch()
	{
		touchFx = null;

		UIManager.Instance.uiTouchScreenCamera.onPressListener += OnScreenTouch;
	}

	/// <summary>
	/// Press handler for the touch-screen camera. The touch effect is instantiated lazily from the
	/// FX_Prefab_UI_Touch info and parented under this object, then moved to the touch point
	/// converted to world space and replayed. The sound id is looked up once and cached, with 0
	/// meaning not fetched yet.
	/// </summary>
	void OnScreenTouch(Vector2 touchPos)
	{
		if (touchFx == null)
		{
			FxInfo touchFxInfo = new FxInfo("FX_Prefab_UI_Touch");
			touchFxInfo.GetID();
			touchFx = (FxBehaviour)Instantiate(touchFxInfo.originFxBehavoiur, Vector3.zero, Quaternion.identity);
			touchFx.transform.parent = gameObject.transform;
		}

		// Covers the case where instantiation produced no effect, so neither effect nor sound
		// plays.
		if (touchFx == null)
			return;

		touchFx.transform.position = uiTouchScreenCamera.cachedCamera.ScreenToWorldPoint(touchPos);
		touchFx.StartFx();

		if (_touchScreenSeId == 0)
			_touchScreenSeId = SoundManager.Instance.GetSoundId(touchScreenSoundName);
		SoundManager.Instance.PlaySE(_touchScreenSeId);
	}

	/// <summary>
	/// True only in the BeginTouch phase when a raycast hit lands on a collider in the UI layer;
	/// null colliders and objects tagged IgnoreRaycastUI are skipped, and the first qualifying hit
	/// ends the scan.
	/// </summary>
	public bool IsPickingUI()
	{
		if (_uiPicker.GetTouchPhase() == Picker.Phase.BeginTouch)
		{
			RaycastHit[] hits = _uiPicker.GetHitObjects();

			for (int i = 0; i < hits.Length; i++)
			{
				if (null == hits[i].collider)
					continue;

				if (hits[i].collider.gameObject.CompareTag("IgnoreRaycastUI"))
					continue;

				if (_uiLayer == hits[i].collider.gameObject.layer)
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same hit test as IsPickingUI but for any touch phase except None, so it stays true while a
	/// held touch remains over UI.
	/// </summary>
	public bool IsPickingUIAlways()
	{
		if (_uiPicker.GetTouchPhase() == Picker.Phase.None)
			return false;

		RaycastHit[] hits = _uiPicker.GetHitObjects();

		for (int i = 0; i < hits.Length; i++)
		{
			if (null == hits[i].collider)
				continue;

			if (hits[i].collider.gameObject.CompareTag("IgnoreRaycastUI"))
				continue;

			if (_uiLayer == hits[i].collider.gameObject.layer)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Clears the scene UI and the picker state together, so no touch in progress carries over.
	/// </summary>
	public void Reset()
	{
		DestroyPrevSceneUIs();
		_uiPicker.Reset();
	}

	/// <summary>
	/// Runs only when the language actually changed; every UILabel that FindObjectsOfType returns
	/// is told to refresh its text.
	/// </summary>
	void LanguageChanged(bool isChanged)
	{
		if (!isChanged)
			return;

		UILabel[] labels = GameObject.FindObjectsOfType<UILabel>();
		for (int i = 0; i < labels.Length; i++)
			labels[i].LanguageChanged();

		UISprite[] sprites = GameObject.FindObjectsOfType<UISprite>();
		UITexture[] textures = GameObject.FindObjectsOfType<UITexture>();
	}

	// Drag	
	public void SelectItemForDrag(UISprite sprite)
	{
		_selectedItemForDrag = sprite;
	}

	public UISprite GetSelectedItemForDrag()
	{
		return _selectedItemForDrag;
	}

	/// <summary>
	/// Children are collected into an array before any Destroy call, so the second loop works over
	/// the original set of children.
	/// </summary>
	void RemoveChilds(GameObject obj)
	{
		int childCount = obj.transform.childCount;
		GameObject[] childArray = new GameObject[childCount]; 
		for (int i = 0; i < childCount; ++i)
		{
			childArray[i] = obj.transform.GetChild(i).gameObject;
		}

		for (int i = 0; i < childCount; ++i)
		{
			Destroy(childArray[i]);
		}
	}

	/// <summary>
	/// Tears down the per-scene UI: floating numbers, gauges, indicators and receive-item windows
	/// found under this object, then the lobby classes, every named UI, the dialogs and global
	/// pages. Each removal also drops the object from UIAlphaProcessor so no fade keeps running on
	/// a destroyed object. The pools and active lists are cleared after their objects are
	/// destroyed, so later CreateDamage or CreatePoint calls build fresh instances instead of
	/// dequeuing dead ones.
	/// </summary>
	public void DestroyPrevSceneUIs()
	{
		UI_Damage[] uis;
		uis = this.GetComponentsInChildren<UI_Damage>(true);
		if (uis != null)
		{
			foreach (var ui in uis)
			{
				UIAlphaProcessor.Instance.Remove(ui.gameObject);
				Destroy(ui.gameObject);
			}
		}

		UI_HpGauge[] hpGauge = this.GetComponentsInChildren<UI_HpGauge>(true);
		if (hpGauge != null)
		{
			foreach (var ui in hpGauge)
			{
				UIAlphaProcessor.Instance.Remove(ui.gameObject);
				Destroy(ui.gameObject);
			}
		}

		UI_IngameIndicator[] ingameIndicators = this.GetComponentsInChildren<UI_IngameIndicator>(true);
		if (hpGauge != null)
		{
			foreach (var ui in ingameIndicators)
			{
				UIAlphaProcessor.Instance.Remove(ui.gameObject);
				Destroy(ui.gameObject);
			}
		}

		UI_CommonReceiveItem[] commonReceiveItems = this.GetComponentsInChildren<UI_CommonReceiveItem>(true);
		if (hpGauge != null)
		{
			foreach (var ui in commonReceiveItems)
			{
				UIAlphaProcessor.Instance.Remove(ui.gameObject);
				DestroyUI(ui.name);
			}
		}

		// Lets a back key in the next scene open the quit prompt again.
		ReleaseAskingTerminate();		

		DestroyUIByClass<UI_Lobby>();
		DestroyUIByClass<UI_ScenarioLobby>();
		DestroyUIByClass<UI_CastleDefenseLobby>();
		DestroyUIByClass<UI_GambleLobby>();
        DestroyUIByClass<UI_BossLobby>();
		DestroyUIByClass<UI_MyInfo>();
		DestroyUIByClass<UI_Victory>();
		DestroyUIByClass<UI_HpGaugeBoss>();
		
		DestroyVictory();

		DestroyUI("InGameShopHUD");

		DestroyUI("Defeat");
		DestroyUI("SignUp");
		DestroyUI("ScenarioPause");
		
		DestroyUI("PauseButton");

		DestroyUI("Option");
		DestroyUI("CastleDefenseBarracks");

		DestroyUI("StageEnter");

		DestroyUIByClass<UI_ScreenCover>();

		DestroyUI("BookComplete");
		
		DestroyUI("CastleDefenseBestScore");
		
		DestroyUI("CastleDefenseRankUp");
		
		DestroyUI("BuffList");
		DestroyUI("ItemNotify");
		DestroyUI("BuffNotify");
		DestroyUI("ItemActive");
		
		DestroyUI("PopupContentsOpen");
		
		DestroyUI("ItemInfo");
		DestroyUI("UnitInfo");

		DestroyUI("RewardMessageBox");

		DestroyUI("LegionLevelUp");

		DestroyUI("NotifyLanguageChange");

		// GetUI is checked first so the fade removal runs only when MissionComplete exists.
		if (null != GetUI("MissionComplete"))
		{
			UIAlphaProcessor.Instance.Remove(GetUI("MissionComplete").gameObject);	// Have to remove fade in/out queue
			DestroyUI("MissionComplete");
		}

		DestroyUI("ReconnectMessageBox");

		_usedDamageQueue.Clear();
		_usedRewardFontQueue.Clear();
		_usedHealQueue.Clear();
		_usedPointQueue.Clear();
		_healList.Clear();
		_damageList.Clear();
		_pointList.Clear();

		_popupList.Clear();

		DestroyUI("TutorialBox");
		DestroyUI("TutorialBG");

		DestroyGlobalPages();

		DestroyUI("LineNotice");
		DestroyUI("ScenarioRewardMessage");

		DestroyUI("InstantMessage");

		DestroyUI("StageRanking");
		
		DestroyUI("ScenarioRankUp");
		
		DestroyUI("ScenarioRanking");

		
		DestroyDialog();
		DestroyTutorialDialog();

		DestroyEventNotice();

		DestroyUI("EventImagePopup");

		DestroyUI("SwitchAccount");
		DestroyUI("SwitchAccountMessageBox");

		DestroyUI("GambleScoremeter");
		DestroyUI("BossScoremeter");
		DestroyUI("GambleResult");
		DestroyUI("BossResult");

		DestroyUI("AugmentationForces");
		
		DestroyUI("EventListBoard");
		DestroyUI("OperationalEvents");
		DestroyUI("DailyEvents");
		
		DestroyUI("LockBossChallenge");
		DestroyUI("LockDailyTask");
		DestroyUI("LockDefenseChallenge");
		DestroyUI("LockGacha");
		DestroyUI("LockScoreChallenge");

		// Atlas textures and materials are unloaded only when removeAtlas is set; the atlas list
		// is cleared either way.
		if (removeAtlas == true)
		{
			for (int i = 0; i < _atlasList.Count; i++)
			{
				UIAtlas atlas = _atlasList[i];
				Resources.UnloadAsset(atlas.texture);
				Resources.UnloadAsset(atlas.spriteMaterial);
			}

		}

		_atlasList.Clear();		

		_hidedTopStageChildList.Clear();

		// Releases inactive draw calls now; Unload repeats this at the end of the frame, after the
		// Destroy calls above have taken effect.
		UIDrawCall.ReleaseInactive();
		StartCoroutine(Unload());
	}	

	/// <summary>
	/// Waits for the end of the frame so the destroyed objects are gone, then frees inactive draw
	/// calls, unloads assets nothing references and forces a garbage collection.
	/// </summary>
	IEnumerator Unload()
	{
		yield return new WaitForEndOfFrame();
		UIDrawCall.ReleaseInactive();
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	/// <summary>
	/// Typed wrapper: returns null when creation fails and also when the created component is not a
	/// T.
	/// </summary>
	public T CreateUI<T>(string uiName, bool isFixedUI, bool isUnique = true, Transform parent = null, bool addStack = true) where T : UIBase
	{
		UIBase ui = CreateUI(uiName, isFixedUI, isUnique, parent, addStack);

		if (null == ui)
			return null;

		return ui as T;
	}

	/// <summary>
	/// Instantiates the prefab registered under uiName and records it. Returns null when the name
	/// has no path or, for a unique UI, one with that name already exists. Without a parent the
	/// panel comes from the current game mode, so the mode must be one that GetPanelByGameMode
	/// maps. Unique UIs go into _uiDict, which GetUI and DestroyUI search; non-unique ones are
	/// reachable only through the returned reference.
	/// </summary>
	public UIBase CreateUI(string uiName, bool isFixedUI, bool isUnique = true, Transform parent = null, bool addStack = true)
	{
		if (!_uiPathDict.ContainsKey(uiName))
			return null;

		if (isUnique && _uiDict.ContainsKey(uiName))
			return null;

		if (null == parent)
			parent = GetPanelByGameMode().transform;
		
		string uiPath = _uiPathDict[uiName];
		GameObject uiObj = CreateUIByPath(uiPath, parent, false, false);
		UIBase ui = uiObj.GetComponent<UIBase>();
		ui.name = uiName;
		// Back-key handling sorts by createOrder so the newest UI answers first: after three
		// creations the values are 1, 2 and 3, and the UI holding 3 is asked first.
		ui.createOrder = ++_createOrder;

		if (isUnique)
			_uiDict.Add(uiName, ui);

		// Non-fixed UIs join _noFixedUiList for the back key and skip the stack; fixed ones are
		// pushed only when addStack is set.
		if (!isFixedUI)
		{
			_noFixedUiList.Add(ui);
			return ui;
		}

		if (addStack)		 
			_uiStack.Push(ui);

		return ui;
	}
	
	/// <summary>
	/// Linear match of a name against ShopNameList.
	/// </summary>
	private bool isShopUIName(string uiName)
	{
		for (int i = 0; i < ShopNameList.Length; ++i)
		{
			if (ShopNameList[i].Equals(uiName))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Same steps as CreateUI except that the instance keeps the prefab's local scale instead of
	/// being set to one.
	/// </summary>
	public UIBase CreateUIKeepScale(string uiName, bool isFixedUI, bool isUnique = true, Transform parent = null, bool addStack = true)
	{
		if (!_uiPathDict.ContainsKey(uiName))
			return null;

		if (isUnique && _uiDict.ContainsKey(uiName))
			return null;

		if (null == parent)
			parent = GetPanelByGameMode().transform;
		
		string uiPath = _uiPathDict[uiName];
		GameObject uiObj = CreateUIByPath(uiPath, parent, false, true);
		UIBase ui = uiObj.GetComponent<UIBase>();
		ui.name = uiName;
		ui.createOrder = ++_createOrder;

		if (isUnique)
			_uiDict.Add(uiName, ui);

		if (!isFixedUI)
		{
			_noFixedUiList.Add(ui);
			return ui;
		}

		if (addStack)		 
			_uiStack.Push(ui);

		return ui;
	}

	/// <summary>
	/// Returns the unique UI under uiName when it is a T, otherwise creates it. If the registered
	/// UI is of another type the cast gives null, and CreateUI then refuses the taken unique name,
	/// so the result is null.
	/// </summary>
	public T GetOrCreateUI<T>(string uiName, bool isFixedUI, bool isUnique = true, Transform parent = null, bool addStack = true) where T : UIBase
	{
		T ui = GetUI(uiName) as T;
			
		if (null == ui)
		{
			return CreateUI<T>(uiName, isFixedUI, isUnique, parent, addStack);
		}

		return ui;
	}

	public T GetUI<T>(string uiName) where T : UIBase
	{
		return GetUI(uiName) as T;
	}

	public UIBase GetUI(string uiName)
	{
		if (!_uiDict.ContainsKey(uiName))
			return null;

		return _uiDict[uiName];
	}

	/// <summary>
	/// Scans _uiDict for a UI whose exact runtime type is T: subclasses do not match, non-unique
	/// UIs are not in the table, and with several matches the first in enumeration order is
	/// returned.
	/// </summary>
	public T GetUI<T>() where T : UIBase
	{
		Type targetType = typeof(T);

		foreach (var ui in _uiDict)
		{
			if (ui.Value.GetType() == targetType)
				return ui.Value as T;
		}

		return null;
	}

	/// <summary>
	/// Destroys the first active T found under this object after removing it from the fade queue
	/// and from _noFixedUiList.
	/// </summary>
	void DestroyUIByClass<T>() where T : MonoBehaviour
	{
		T uiObj = this.GetComponentInChildren<T>();
		if (null != uiObj)
		{
			UIAlphaProcessor.Instance.Remove(uiObj.gameObject);	// Have to remove fade in/out queue

			UIBase ui = uiObj.GetComponent<UIBase>();
			if (null != ui && _noFixedUiList.Contains(ui))
			{
				_noFixedUiList.Remove(ui);
			}

			Destroy(uiObj.gameObject);
		}
	}

	void DestroyUIsByClass<T>() where T : MonoBehaviour
	{
		T uiObj = this.GetComponentInChildren<T>();
		if (null != uiObj)
		{
			UIAlphaProcessor.Instance.Remove(uiObj.gameObject);	// Have to remove fade in/out queue

			UIBase ui = uiObj.GetComponent<UIBase>();
			if (null != ui && _noFixedUiList.Contains(ui))
			{
				_noFixedUiList.Remove(ui);
			}

			Destroy(uiObj.gameObject);
		}
	}

	/// <summary>
	/// Removes the named unique UI from _uiDict, raises visibleUIEvent with false when the UI was
	/// created with a UIType, releases it, drops it from the fade queue and _noFixedUiList, and
	/// destroys its GameObject. Unknown names return without any effect.
	/// </summary>
	public void DestroyUI(string uiName)
	{
		if (!_uiDict.ContainsKey(uiName))
			return;

		UIBase ui = _uiDict[uiName];
		_uiDict.Remove(uiName);

		// create된 횟수만큼 destroy되지 않므로 명시적으로 호출시키자.
		// 예)Defeat
		if (_uiTypeDict.ContainsKey(ui))
		{
			if (visibleUIEvent != null)
				visibleUIEvent(_uiTypeDict[ui], false);

			_uiTypeDict.Remove(ui);
		}

		// The table entry can outlive its object; Unity's null check skips release and destroy for
		// an object already destroyed.
		if (null != ui)
		{
			UIAlphaProcessor.Instance.Remove(ui.gameObject);	// Have to remove fade in/out queue
			ui.ReleseUIBase();

			if (_noFixedUiList.Contains(ui))
				_noFixedUiList.Remove(ui);

			Destroy(ui.gameObject);
		}
	}

	/// <summary>
	/// True while any active message box sits under this object or StageEnter is registered.
	/// </summary>
	public bool HasPopup()
	{
		if (this.GetComponentsInChildren<UI_MessageBox>().Length > 0)
			return true;

		if (GetUI("StageEnter") != null)
			return true;

		return false;
	}

	public bool HasPauseMenu()
	{
		if (GetUI("ScenarioPause") != null)
			return true;

		return false;
	}

	/// <summary>
	/// Builds the in-stage HUD for the current stage mode. Castle Defense and Gamble get an
	/// exit-style pause button plus their scoremeters, Boss gets only its scoremeter, and every
	/// other mode gets a normal pause button, Scoremeter and ItemActive. SoldierLauncher and
	/// PowerGauge3 are created in every mode and then initialised by name, so both must be
	/// registered afterwards.
	/// </summary>
	public void CreateStageUIAll()
	{
		UIManager.Instance.CreateUI("SoldierLauncher", true, true);
		UIManager.Instance.CreateUI("PowerGauge3", true, true);

		if (StageManager.Instance.stageMode == StageMode.CastleDefense)
		{
			UI_PauseButton pauseButton = UIManager.Instance.CreateUI<UI_PauseButton>("PauseButton", true, true);
			if (pauseButton != null)
			{
				pauseButton.Show(UI_PauseButton.ePauseButtonType.Exit);
			}
			UIManager.Instance.CreateUI("WaveScoremeter", true, true);
			UIManager.Instance.CreateUI("CastleDefenseInGameDeck", true, true);
		}
		else if (StageManager.Instance.stageMode == StageMode.Gamble)
		{
			UI_PauseButton pauseButton = UIManager.Instance.CreateUI<UI_PauseButton>("PauseButton", true, true);
			if (pauseButton != null)
			{
				pauseButton.Show(UI_PauseButton.ePauseButtonType.Exit);
			}
			UIManager.Instance.CreateUI("GambleScoremeter", true, true);
		}
        else if (StageManager.Instance.stageMode == StageMode.Boss)
        {
            UIManager.Instance.CreateUI("BossScoremeter", true, true);
        }
		else
		{
			UIManager.Instance.CreateUI("PauseButton", true, true);
			UIManager.Instance.CreateUI("Scoremeter", true, true);
			UIManager.Instance.CreateUI("ItemActive", true, true);
		}

		UIManager.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher").Init();
		UIManager.Instance.GetUI<UI_PowerGauge3>("PowerGauge3").Init();
	}

	/// <summary>
	/// Removes the stage HUD pieces by name; names not created for the current mode are passed over
	/// by DestroyUI.
	/// </summary>
	public void DestroyStageUIAll()
	{
		UIManager.Instance.DestroyUI("SoldierLauncher");
		UIManager.Instance.DestroyUI("PowerGauge3");

		UIManager.Instance.DestroyUI("PauseButton");
		
		UIManager.Instance.DestroyUI("BuffList");
		UIManager.Instance.DestroyUI("ItemActive");
		
		UIManager.Instance.DestroyUI("GambleScoremeter");
		UIManager.Instance.DestroyUI("BossScoremeter");
	}

	/// <summary>
	/// Per frame: back key first, then the picker ray update that IsPickingUI reads, then the
	/// reconnect prompt.
	/// </summary>
	void Update()
	{
		UpdateAndroidKey();

		_uiPicker.UpdateRay();

		UpdateReconnectCheck();
	}

	/// <summary>
	/// Escape goes first to non-fixed UIs, newest first by createOrder. Inactive ones are skipped,
	/// and the first active one either handles the key itself or, when AndroidBackButton returns
	/// false, is destroyed; only one UI reacts per press. With no non-fixed UI left, fixed UIs get
	/// the key.
	/// </summary>
	void UpdateAndroidKey()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (_noFixedUiList.Count == 0)	// No fixed ui가 없을 때는 그대로 진행
			{
				AndroidKeyFixedUI();
			}
			else	// No fixed ui가 남아있을 때는 맨 위에 보이는 No fixed ui를 탐색하여 back key처리를 하도록 한다.
			{
				// Sorting a copy keeps the loop independent of _noFixedUiList, which DestroyUI
				// edits while it runs.
				List<UIBase> sortList = new List<UIBase>(_noFixedUiList);
				sortList.Sort(CompareCreateOrder);
				
				for (int i = 0; i < sortList.Count; ++i)
				{
					UIBase ui = sortList[i];
					if (null != ui && !ui.gameObject.activeSelf)
						continue;

					if (null == ui) // 어느 시점인지 모르지만 ui가 null로 들어오면 consolewindow에서 exception이 발생하며 안드로이드의 뒤로가기 버튼이 동작하지 않음. 그래서 return으로 처리
						return;

					// The UI leaves tracking before its handler runs, so a handler that keeps it
					// open no longer makes it a back-key target.
					if (ui.removeNoFixedUIWhenABB)
					{
						_noFixedUiList.Remove(ui);
					}
					if (!ui.AndroidBackButton())
					{
						DestroyUI(ui.name);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Offers Escape to registered UIs newest first; unlike the non-fixed pass, a false return
	/// hands the key to the next active UI instead of destroying anything. If none consumes it, a
	/// battle scene with a visible pause button opens the pause menu, and anything else asks
	/// whether to quit.
	/// </summary>
	void AndroidKeyFixedUI()
	{
		// FixedUI
		if (_uiDict.Count > 0)
		{
			bool hasBackButtonExecuted = false;

			List<UIBase> sortList = new List<UIBase>();
			foreach (var item in _uiDict)
			{
				sortList.Add(item.Value);
			}
			sortList.Sort(CompareCreateOrder);
			
			for (int i = 0; i < sortList.Count; ++i)
			{
				if (!sortList[i].gameObject.activeSelf)
					continue;

				if (sortList[i].AndroidBackButton())
				{
					hasBackButtonExecuted = true;
					break;
				}
			}

			if (hasBackButtonExecuted)	// 실행한 경우 무시
				return;
		}

		if (Singleton<GameFramework>.IsExistInstance() && GameFramework.Instance.GetGameModeType() == GameModeType.SCN_Battle)
		{
			UIBase pauseButton = UIManager.Instance.GetUI("PauseButton");

			if (null != pauseButton && pauseButton.gameObject.activeSelf)
			{
				UIManager.Instance.ShowPauseMenu();
				return;
			}
		}

		UIManager.Instance.TerminateApplication();
	}

	/// <summary>
	/// Descending order: the larger createOrder sorts first, giving 7, 5, 3 for those three values.
	/// </summary>
	int CompareCreateOrder(UIBase ui1, UIBase ui2)
	{
		return ui2.createOrder.CompareTo(ui1.createOrder);
	}

	/// <summary>
	/// Keeps a reconnect box in step with NetManager's reconnect state every frame. Nothing happens
	/// during device login before patching completes, when no reconnect is pending or it has
	/// completed, or while a stage is playing. Otherwise the box is created if missing, switched to
	/// disconnect if it is showing in the connected state, or re-initialised and shown if hidden.
	/// </summary>
	void UpdateReconnectCheck()
	{
		if (BenzeneManager.Instance.IsDeviceLogin && !PatchManager.Instance.IsPatchComplete)
			return;

		if (NetManager.Instance.tryReconnectInfo.tryReconnectType == TryReconnectType.None)
			return;

		if (NetManager.Instance.tryReconnectInfo.tryReconnectState == TryReconnectState.Complete)
			return;

		if (StageManager.Instance.GetPlayType() == EStagePlayType.Play)
			return;

		if (null == UIManager.Instance.GetUI("ReconnectMessageBox"))
		{
			UIManager.Instance.CreateUI("ReconnectMessageBox", true, true);
		}
		else if(UIManager.Instance.GetUI<UI_ReconnectMessageBox>("ReconnectMessageBox").IsShow())
		{
			if(UIManager.Instance.GetUI<UI_ReconnectMessageBox>("ReconnectMessageBox").GetReconnectMsgBoxType() == ReconnectMsgBoxType.Connected)
			{
				UIManager.Instance.GetUI<UI_ReconnectMessageBox>("ReconnectMessageBox").SetDisconnect();
			}
		}
		else
		{
			UIManager.Instance.GetUI<UI_ReconnectMessageBox>("ReconnectMessageBox").Init(false);
			UIManager.Instance.GetUI<UI_ReconnectMessageBox>("ReconnectMessageBox").Show();
		}
	}

	/// <summary>
	/// Shakes the UI camera, the dialog and its stage-name label together. The shake background
	/// prefab is loaded once and parented to uiCamera at its origin. keepShake uses a duration so
	/// long that StopShake is what ends it, and a new call restarts the coroutine with the new
	/// intensity. Dialog must exist, since its positions are read and moved.
	/// </summary>
	public void PlayShake(float intensity, float duration, bool keepShake)
	{
		if (null == _shakeBgTransform)
		{
			GameObject shakeBg = GameObject.Instantiate(Resources.Load(string.Format("{0}/{1}", ProjectA.Path.prefab_ui, shakeBgPath))) as GameObject;

			_shakeBgTransform = shakeBg.transform;
			_shakeBgTransform.parent = uiCamera.transform;
			_shakeBgTransform.localPosition = Vector3.zero;
			_shakeBgTransform.localScale = Vector3.one;
		}

		float playDuration = duration;
		
		if (keepShake)
		{
			playDuration = 100000000;
		}
		
		_shakeElapsedTime = 0f;

		// The rest positions are taken only when no shake runs, since a running one has moved them.
		if (null == _shakeCoroutine)
		{
			_cameraPos = uiCamera.transform.position;
			_shakeDialogPos = Dialog.transform.position;
			_shakeStageInfoPos = Dialog.labelStageName.transform.position;
		}
		else
			uiCamera.StopCoroutine(_shakeCoroutine);
		// The coroutine runs on the uiCamera component, so StopCoroutine has to target that same
		// component.
		_shakeCoroutine = uiCamera.StartCoroutine(_PlayShake(playDuration, intensity));
	}

	/// <summary>
	/// Pushes elapsed time past any duration, so the shake loop exits on its next check and
	/// restores the saved positions.
	/// </summary>
	public void StopShake()
	{
		_shakeElapsedTime = float.MaxValue;
	}

	/// <summary>
	/// Moves the three transforms by one random XY offset each frame while intensity falls linearly
	/// to zero across the duration. For intensity 10 and duration 0.5, decay is 20 per second, so
	/// after 0.25 seconds offsets stay within 5 units. At the end the background is destroyed and
	/// the saved rest positions are restored.
	/// </summary>
	IEnumerator _PlayShake(float shakeDuration, float shakeIntensity)
	{
		_shakeElapsedTime = 0f;

		// Ends the coroutine at once and keeps the decay division below from using a zero
		// duration.
		if (shakeDuration <= 0f)
			yield break;

		var decay = shakeIntensity / shakeDuration;
		var dialogPos = _shakeDialogPos;
		var stageInfoPos = _shakeStageInfoPos;

		while (_shakeElapsedTime < shakeDuration)
		{
			Vector3 randPos = UnityEngine.Random.insideUnitSphere * shakeIntensity;
			randPos.z = 0;

			var cameraPos = _cameraPos + randPos;
			// The camera keeps its original Z so only X and Y move.
			cameraPos.z = _cameraPos.z;

			Dialog.transform.position = dialogPos + randPos;
			Dialog.labelStageName.transform.position = stageInfoPos + randPos;
			uiCamera.transform.position = cameraPos;

			var deltaTime = TimeManager.GetUnscaledDeltaTime();
			shakeIntensity -= decay * deltaTime;
			_shakeElapsedTime += deltaTime;

			yield return null;
		}

		Destroy(_shakeBgTransform.gameObject);
		_shakeBgTransform = null;

		uiCamera.transform.position = _cameraPos;
		Dialog.transform.position = dialogPos;
		Dialog.labelStageName.transform.position = stageInfoPos;
		_shakeCoroutine = null;
	}

	/// <summary>
	/// Turns the power gauge's touch collider on or off; disabling also makes the gauge release its
	/// time-scale change.
	/// </summary>
	public void EnablePowerGauge(bool isEnable)
	{
		UI_PowerGauge3 powerGauge = Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3");
		if (null == powerGauge)
			return;

		powerGauge.colliderGaugeTouchArea.enabled = isEnable;

		if (!isEnable)		
			powerGauge.ReleaseTimeScale();
	}

	public void ShowPowerGauge(bool isShow, float alphaSpeed = 3f)
	{
		UI_PowerGauge3 powerGauge = Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3");
		if (null == powerGauge)
			return;

		if (isShow)		
			powerGauge.Show(null, alphaSpeed);
		else
			powerGauge.Hide(null, alphaSpeed);
	}

	/// <summary>
	/// Reparents under the panel chosen for the current game mode.
	/// </summary>
	void SetParentTransform(Transform childTransform)
	{
		SetParentTransform(childTransform, GetPanelByGameMode().transform);
	}

	/// <summary>
	/// Reparenting and then resetting scale to one and position to zero places the child at the
	/// parent's origin; CreateUIByPath restores prefab values afterwards when asked.
	/// </summary>
	public void SetParentTransform(Transform childTransform, Transform parentTransform)
	{
		childTransform.parent = parentTransform;
		childTransform.localScale = Vector3.one;
		childTransform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Stage, battle, tutorial and similar modes put new UI on topStageUI, title, lobby and test
	/// modes on topStaticUI, and any other mode yields null, which callers reading .transform
	/// cannot accept.
	/// </summary>
	UIPanel GetPanelByGameMode()
	{
		switch (GameFramework.Instance.GetGameModeType())
		{
			case GameModeType.Initialize:
			case GameModeType.SCN_Tutorial:
			case GameModeType.SCN_Battle:
			case GameModeType.Stage:
			case GameModeType.SCN_LeagueResult:
			case GameModeType.Bonus:
			case GameModeType.SCN_Cine:
				return topStageUI;
			case GameModeType.Title:
			case GameModeType.Lobby:
			case GameModeType.ScenarioLobby:
			case GameModeType.CastleDefenseLobby:
			case GameModeType.Test:
				return topStaticUI;
			default:
				return null;
		}
	}

	/// <summary>
	/// Message boxes are keyed by their text: an equal string already listed means a box with that
	/// text is open.
	/// </summary>
	bool ExistSameMessage(string newMessage)
	{
		foreach (var message in _messageList)
		{
			if (newMessage.Equals(message))
				return true;
		}

		return false;
	}

	public bool ExistMessage()
	{
		return _messageList.Count > 0;
	}

	/// <summary>
	/// Adding or removing a text raises showMessageEvent or hideMessageEvent for listeners
	/// following open boxes.
	/// </summary>
	void AddMessage(string message)
	{
		_messageList.Add(message);
		if (showMessageEvent != null)
			showMessageEvent();
	}

	void RemoveMessage(string message)
	{
		_messageList.Remove(message);
		if (hideMessageEvent != null)
			hideMessageEvent();
	}

	/// <summary>
	/// The MessageBox overloads pick OK or Yes/No and plain or toggle boxes; every one of them
	/// returns null when a box with the same text is already open.
	/// </summary>
	public UI_MessageBox MessageBox(string message, bool isTimeStop = false)
	{
		return CreateMessageBox(MsgBoxType.OK, MsgBoxYesNoType.Normal, message, isTimeStop, null);
	}

	public UI_MessageBox MessageBox(string message, string toggleMessage, EMessageBoxToggleType type, bool isTimeStop = false)
	{
		return CreateMessageBox(MsgBoxType.OK, MsgBoxYesNoType.Normal, message, toggleMessage, type, isTimeStop);
	}
	
	public UI_MessageBox MessageBox(string message, GameObject eventTriggerObject, string eventFunctionOk, bool isTimeStop = false)
	{
		return CreateMessageBox(MsgBoxType.OK, MsgBoxYesNoType.Normal, message, isTimeStop, eventTriggerObject, eventFunctionOk);
	}

	public UI_MessageBox MessageBox(string message, GameObject eventTriggerObject, string eventFunctionOk, string toggleMessage, EMessageBoxToggleType type, bool isTimeStop = false)
	{
		return CreateMessageBox(MsgBoxType.OK, MsgBoxYesNoType.Normal, message, toggleMessage, type, isTimeStop, eventTriggerObject, eventFunctionOk);
	}

	/// <summary>
	/// 예, 아니오 버튼이 있는 메시지 박스 만들기. 예 누르면 eventFunctionYes, 아니오 누르면 eventFunctionNo에 지정한 함수 호출 
	/// </summary>
	public UI_MessageBox MessageBox(string message, GameObject eventTriggerObject, string eventFunctionYes, string eventFunctionNo, bool isTimeStop = false)
	{
		return CreateMessageBox(MsgBoxType.YES_NO, MsgBoxYesNoType.Normal, message, isTimeStop, eventTriggerObject, eventFunctionYes, eventFunctionNo);
	}

	public UI_MessageBox MessageBox(string message, GameObject eventTriggerObject, string eventFunctionYes, string eventFunctionNo, string toggleMessage, EMessageBoxToggleType type, bool isTimeStop = false)
	{
		return CreateMessageBox(MsgBoxType.YES_NO, MsgBoxYesNoType.Normal, message, toggleMessage, type, isTimeStop, eventTriggerObject, eventFunctionYes, eventFunctionNo);
	}

	public UI_MessageBox MessageBox(string title, string message, GameObject eventTriggerObject, MsgBoxYesNoType msgBoxYesNoType, string eventFunctionYes, string eventFunctionNo, bool isTimeStop = false)
	{
		return CreateMessageBox(MsgBoxType.YES_NO, msgBoxYesNoType, message, isTimeStop, eventTriggerObject, eventFunctionYes, eventFunctionNo, string.Empty, title);
	}

	public UI_MessageBox MessageBox(string title, string message, GameObject eventTriggerObject, MsgBoxYesNoType msgBoxYesNoType, string eventFunctionYes, string eventFunctionNo, string toggleMessage, EMessageBoxToggleType type, bool isTimeStop = false)
	{
		return CreateMessageBox(MsgBoxType.YES_NO, msgBoxYesNoType, message, toggleMessage, type, isTimeStop, eventTriggerObject, eventFunctionYes, eventFunctionNo, string.Empty, title);
	}
	
	// 예, 아니오 버튼이 있는 메시지 박스 만들기. 예 누르면 eventFunctionYes, 아니오 누르면 eventFunctionNo 지정한 함수 호출
	// MsgBoxType msgBoxType : 예, 아니오 인지 ok만 있는 타입인지.

	UI_MessageBox CreateMessageBox(MsgBoxType msgBoxType, MsgBoxYesNoType yesNoType, string message, bool isTimeStop = false, GameObject eventTriggerObject = null, string eventFuncOkYes = "", string eventFuncNo = "", string eventFuncCancel = "", string title = "")
	{
		// Duplicate text stops here with null, so callers must handle a missing box.
		if (ExistSameMessage(message))
			return null;

		// Created as a non-unique, non-fixed UI: several boxes may coexist, none is in _uiDict,
		// and each becomes a back-key target through _noFixedUiList.
		UI_MessageBox messageBox = UIManager.Instance.CreateUI<UI_MessageBox>("MessageBox", false, false);

		// Reparented under this manager itself rather than a mode panel, then set to local Z -100.
		SetParentTransform(messageBox.transform, transform);
		messageBox.transform.SetLocalZ(-100f);

		switch (msgBoxType)
		{
			case MsgBoxType.OK:
				messageBox.Init(message, eventTriggerObject, eventFuncOkYes, isTimeStop);
				break;
			case MsgBoxType.YES_NO:
				messageBox.Init(title, message, eventTriggerObject, yesNoType, eventFuncOkYes, eventFuncNo, isTimeStop);
				break;
		}

		messageBox.Show();

		// OnDestroyEvent removes the text when the box goes away, which allows the same text to be
		// shown again.
		messageBox.OnDestroyEvent += RemoveMessage;
		AddMessage(message);

		return messageBox;
	}

	UI_MessageBox CreateMessageBox(MsgBoxType msgBoxType, MsgBoxYesNoType yesNoType, string message, string toggleMessage, EMessageBoxToggleType type, bool isTimeStop = false, GameObject eventTriggerObject = null, string eventFuncOkYes = "", string eventFuncNo = "", string eventFuncCancel = "", string title = "")
	{
		if (ExistSameMessage(message))
			return null;

		// Toggle variant with the same dedup, parenting and tracking, built from MessageBoxToggle
		// with the toggle text and type passed to Init.
		UI_MessageBoxToggle messageBox = UIManager.Instance.CreateUI<UI_MessageBoxToggle>("MessageBoxToggle", false, false);

		SetParentTransform(messageBox.transform, transform);
		messageBox.transform.SetLocalZ(-100f);

		switch (msgBoxType)
		{
			case MsgBoxType.OK:
				messageBox.Init(message, eventTriggerObject, eventFuncOkYes, isTimeStop, toggleMessage, type);
				break;
			case MsgBoxType.YES_NO:
				messageBox.Init(title, message, eventTriggerObject, yesNoType, eventFuncOkYes, eventFuncNo, isTimeStop, toggleMessage, type);
				break;
		}



		messageBox.Show();

		messageBox.OnDestroyEvent += RemoveMessage;
		AddMessage(message);

		return messageBox;
	}

	// Message Delicate Create
	public MessageProcess ShowMessage(MessageData messageData)
	{
		// Only Ok and YesNo produce a box; the light text, tooltip and toast types return null
		// without showing anything.
		switch ((MessageDataHandler.MessageType)messageData.type)
		{
			case MessageDataHandler.MessageType.Ok:
				MessageBox(messageData.text);
				break;
			case MessageDataHandler.MessageType.YesNo:
				// YesNo answers go through a new MessageProcess object: the box is given this
				// object with the method names MsgYes and MsgNo, and the caller sets OnYes and
				// OnNo on the returned component.
				GameObject obj = new GameObject("MessageProcess");
				MessageProcess msgProcess = obj.AddComponent<MessageProcess>();
				UI_MessageBox msgBox = MessageBox(messageData.text, obj, "MsgYes", "MsgNo");

				if (null == msgBox)
					return null;

				msgProcess.msgBoxObj = msgBox.gameObject;
				return msgProcess;
			case MessageDataHandler.MessageType.LightText:
				break;
			case MessageDataHandler.MessageType.Tooltip:
				break;
			case MessageDataHandler.MessageType.ToastPopup:
				break;
			default:
				break;
		}

		return null;
	}

	/// <summary>
	/// The boss HP gauge is created non-unique and fixed on the mode panel, then initialised with
	/// the unit's data.
	/// </summary>
	public UI_HpGaugeBoss CreateHpGaugeBoss(UIHpGauge uiHpGauge, UnitStatus inGameStatus, UIProperty uiProperty)
	{
		UI_HpGaugeBoss uiHpGaugeBoss = UIManager.Instance.CreateUI<UI_HpGaugeBoss>("HPGaugeBoss", true, false);
		uiHpGaugeBoss.Init(uiHpGauge, inGameStatus, uiProperty);

		return uiHpGaugeBoss;
	}

	// UI_HpGauge 생성 대행
	public UI_HpGauge CreateHpGauge(UIHpGauge uiHpGauge, UnitStatus inGameStatus, UIProperty uiProperty)
	{
		UI_HpGauge uiHpGauge2 = null;

		// UIHpGauge에 적은 타입별로 Instance 생성
		switch (uiHpGauge.hpGaugeType)
		{
			// Typed gauges go on topStageUIMoveablePanel; unlisted types fall back to the generic
			// HPGauge on the game-mode panel.
			case HpGaugeType.greenHpGauge:
				uiHpGauge2 = UIManager.Instance.CreateUI<UI_HpGauge>("HPGreenGauge", true, false, topStageUIMoveablePanel.transform);
				break;
			case HpGaugeType.purpleHpGauge:
				uiHpGauge2 = UIManager.Instance.CreateUI<UI_HpGauge>("HPPurpleGauge", true, false, topStageUIMoveablePanel.transform);
				break;
			case HpGaugeType.purpleMediumGauge:
				uiHpGauge2 = UIManager.Instance.CreateUI<UI_HpGauge>("HPPurpleMediumGauge", true, false, topStageUIMoveablePanel.transform);
				break;
			case HpGaugeType.purpleSmallHpGauge:
				uiHpGauge2 = UIManager.Instance.CreateUI<UI_HpGauge>("HPPurpleSmallGauge", true, false, topStageUIMoveablePanel.transform);
				break;
			default:
				uiHpGauge2 = UIManager.Instance.CreateUI<UI_HpGauge>("HPGauge", true, false);
				break;
		}

		uiHpGauge2.Init(uiHpGauge, inGameStatus, uiProperty);

		return uiHpGauge2;
	}

	// UI_Damage 생성 대행
	public void CreateDamage(GameObject unit, HitResultInfo hitResultInfo)
	{
		// Zero-damage hits produce nothing, except Block and Miss results, which are shown even at
		// zero.
		if (hitResultInfo.hitResultType != HitResultType.Block && hitResultInfo.hitResultType != HitResultType.Miss)
			if (hitResultInfo.damage == 0)
				return;

		// Heal amounts arrive negative and are flipped so the number shown is positive.
		if (hitResultInfo.hitResultType == HitResultType.Heal)
			hitResultInfo.damage = -hitResultInfo.damage;

		// The shown value is hit damage times damageMultiply, and results above 9999 are not
		// shown: with the default multiplier 9, damage 1111 shows 9999, while damage 1112 gives
		// 10008 and is dropped.
		int damage = hitResultInfo.damage * damageMultiply;
		if (hitResultInfo.damage * damageMultiply > 9999)
			return;

		// Reuse order: a hidden instance from the queue; else, when damageFontLimit numbers are
		// active, the oldest is force-finished and reused; else a new one is created and the hide
		// listener is attached once.
		UI_Damage uiDamage = _usedDamageQueue.Count == 0 ? null : _usedDamageQueue.Dequeue();

		if (null == uiDamage)
		{
			if (_damageList.Count >= damageFontLimit)
			{
				uiDamage = _damageList[0];
				uiDamage.ForceFinish();
			}
			else
			{
				uiDamage = UIManager.Instance.CreateUI<UI_Damage>("Damage", true, false);
				uiDamage.hideListener += UIDamageHideListener;
			}
		}

		SetParentTransform(uiDamage.transform);

		uiDamage.Init(unit);
		// The depth counter is shared with heals so newer numbers draw over older ones until
		// AddDamageDepth renumbers them.
		uiDamage.SetDepth(_damageDepth);
		uiDamage.Show(damage, hitResultInfo.hitResultType);
		_damageList.Add(uiDamage);
		AddDamageDepth();
	}

	// UI_Heal 생성 대행
	public void CreateHeal(GameObject unit, HitResultInfo hitResultInfo)
	{
		// Heals reuse hidden instances from their own queue and otherwise create a new one; unlike
		// damage they have no active cap.
		UI_Damage uiHeal = _usedHealQueue.Count == 0 ? null : _usedHealQueue.Dequeue();

		if (null == uiHeal)
		{
			uiHeal = UIManager.Instance.CreateUI<UI_Damage>("Heal", true, false);
			uiHeal.hideListener += OnUIHealHide;
		}

		SetParentTransform(uiHeal.transform);

		uiHeal.Init(unit);
		uiHeal.SetDepth(_damageDepth);
		// damage is negated and then multiplied: -20 with multiplier 9 shows 180.
		uiHeal.Show((-hitResultInfo.damage) * damageMultiply, hitResultInfo.hitResultType);
		
		_healList.Add(uiHeal);
		AddDamageDepth();
	}

	/// <summary>
	/// Point rewards use the Point prefab and other non-gold rewards the Gold prefab; None and Gold
	/// types show nothing. Reward numbers have no active list or depth counter, and every hidden
	/// one is queued for reuse.
	/// </summary>
	public void CreateRewardFont(GameObject unit, RewardFontType rewardType, int num)
	{
		if (rewardType == RewardFontType.None || rewardType == RewardFontType.Gold)
			return;

		UI_Damage uiDamage = _usedRewardFontQueue.Count == 0 ? null : _usedRewardFontQueue.Dequeue();
		if (null == uiDamage)
		{
			if (rewardType == RewardFontType.Point)
			{
				uiDamage = UIManager.Instance.CreateUI<UI_Damage>("Point", true, false);
			}
			else
			{
				uiDamage = UIManager.Instance.CreateUI<UI_Damage>("Gold", true, false);
			}

			uiDamage.hideListener += UIRewardFontHideListener;
		}

		SetParentTransform(uiDamage.transform);

		uiDamage.Init(unit);
		uiDamage.Show(num, HitResultType.Normal);
	}

	/// <summary>
	/// A hidden heal returns to its queue and leaves the active list; once no heal or damage number
	/// is active, the shared depth restarts at 0.
	/// </summary>
	private void OnUIHealHide(UI_Damage uiHeal, bool isForce)
	{

		_usedHealQueue.Enqueue(uiHeal);

		_healList.Remove(uiHeal);

		if (_healList.Count == 0 && _damageList.Count == 0)
			_damageDepth = 0;
	}

	/// <summary>
	/// Normal hides return the instance to the queue; forced hides only take it off the active
	/// list. With no heal or damage left active, the depth restarts at 0.
	/// </summary>
	void UIDamageHideListener(UI_Damage uiDamage, bool isForce)
	{
		if (!isForce)
		{
			_usedDamageQueue.Enqueue(uiDamage);
		}

		_damageList.Remove(uiDamage);

		if (_healList.Count == 0 && _damageList.Count == 0)
			_damageDepth = 0;
	}

	/// <summary>
	/// Every hidden reward number is queued, whether forced or not.
	/// </summary>
	void UIRewardFontHideListener(UI_Damage uiDamage, bool isForce)
	{
		_usedRewardFontQueue.Enqueue(uiDamage);
	}

	/// <summary>
	/// Any existing instance is destroyed first so the new one can be registered under the unique
	/// name.
	/// </summary>
	public UI_SwitchAccountMessageBox CreateSwitchAccountMessageBox(bool isConfirm)
	{
		if (null != GetUI("SwitchAccountMessageBox"))
			DestroyUI("SwitchAccountMessageBox");

		UI_SwitchAccountMessageBox ui = UIManager.Instance.CreateUI<UI_SwitchAccountMessageBox>("SwitchAccountMessageBox", false, true);
		ui.Init(isConfirm);

		return ui;
	}

	public UI_SwitchAccount CreateSwitchAccount()
	{
		if (null != GetUI("SwitchAccount"))
			DestroyUI("SwitchAccount");

		UI_SwitchAccount ui = UIManager.Instance.CreateUI<UI_SwitchAccount>("SwitchAccount", false, true);
		ui.Init();

		return ui;
	}

	/// <summary>
	/// The InstantMessage UI is created on first use; duration 0 calls the AddMessage overload that
	/// takes no duration.
	/// </summary>
	public void AddInstantMessage(string msg, float duration = 0)
	{
		if (null == GetUI("InstantMessage"))
			CreateUI("InstantMessage", true, true);

		if (duration == 0)
			GetUI<UI_InstantMessage>("InstantMessage").AddMessage(msg);
		else
			GetUI<UI_InstantMessage>("InstantMessage").AddMessage(msg, duration);
	}

	/// <summary>
	/// Opening Option raises visibleUIEvent with UIType.Option and true.
	/// </summary>
	public UI_Option CreateOption()
	{
		UI_Option ui = UIManager.Instance.CreateUI<UI_Option>("Option", false, true);

		if (visibleUIEvent != null)
			visibleUIEvent(UIType.Option, true);

		return ui;
	} 
	
	public UI_EventNotice CreateEventNotice()
	{
		UI_EventNotice ui = UIManager.Instance.CreateUI<UI_EventNotice>("EventNotice", false, true);

		if (visibleUIEvent != null)
			visibleUIEvent(UIType.Event, true);

		return ui;
	}

	/// <summary>
	/// Castle Defense and Gamble route to the pause button's exit handler; other modes open
	/// ScenarioPause once on the stage window panel as a non-fixed UI the back key can reach.
	/// </summary>
	public void ShowPauseMenu()
	{
		if (StageManager.Instance.stageMode == StageMode.CastleDefense || StageManager.Instance.stageMode == StageMode.Gamble)
		{
			UI_PauseButton pauseButton = UIManager.Instance.GetUI<UI_PauseButton>("PauseButton");
			
			if (pauseButton != null)
			{
				pauseButton.OnClickPauseExit();
			}
		}
		else
		{
			string uiName = "ScenarioPause";
			if (null == GetUI(uiName))
				CreateUI(uiName, false, true, topStageWindowUI.transform);
		}
	}

	/// <summary>
	/// Hides the pause button, replaces any previous victory screen, creates the new one hidden and
	/// schedules ShowVictory after showDelay seconds. Invoke finds ShowVictory by its name string,
	/// so renaming that method stops the screen from appearing.
	/// </summary>
	public UI_Victory CreateVictoryUI(float showDelay)
	{
		// PauseButton 숨김
		if(GetUI("PauseButton") != null)
		{
			GetUI("PauseButton").gameObject.SetActive(false);
		}

		UIManager.Instance.DestroyVictory();
		
		string ui_name = "Victory";
		VictoryIU = UIManager.Instance.CreateUI<UI_Victory>(ui_name, true, true, null, true);
		VictoryIU.Hide();

		Invoke("ShowVictory", showDelay);

		return VictoryIU;
	}

	/// <summary>
	/// Stops stage play, shows the victory screen if it is still referenced, fades out the power
	/// gauge and soldier launcher, and plays the clear music.
	/// </summary>
	void ShowVictory()
	{
		StageManager.Instance.PlayStop();

		if (null != VictoryIU)
			VictoryIU.Show();

		UI_PowerGauge3 powerGauge = Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3");
		if (null != powerGauge)
		{
			powerGauge.Hide(null, -2f);
		}

		UI_SoldierLauncher soldierLauncher = UIManager.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher");
		if (null != soldierLauncher)
			UIAlphaProcessor.Instance.AddUI(soldierLauncher.Panel, 1f, 0f, -2f, null);

		SoundManager.Instance.PlayBGM("BGM_StageEnd_Clear", false);
	}

	/// <summary>
	/// Returns an open purchase window found by exact type; otherwise opens one through the shop
	/// stack.
	/// </summary>
	public UI_CommonItemPurchase CreateCommonItemPurchase()
	{
		UI_CommonItemPurchase ui = null;

		ui = UIManager.Instance.GetUI<UI_CommonItemPurchase>();
		if (ui != null)
			return ui;

		ui = CreateShop(EShopType.Purchase) as UI_CommonItemPurchase;			

		return ui;
	}

	// reward에서 따로 열림. stage에서 따로 열림
	public UI_CommonReceiveItem CreateCommonReceiveItem()
	{
		// Battle, bonus and stage modes parent it to topStageWindowUI; other modes use the mode
		// panel.
		UI_CommonReceiveItem ui = null;

		if (GameFramework.Instance.GetGameModeType() == GameModeType.SCN_Battle 
			|| GameFramework.Instance.GetGameModeType() == GameModeType.Bonus 
			|| GameFramework.Instance.GetGameModeType() == GameModeType.Stage
			)
		{
			ui = UIManager.Instance.CreateUI<UI_CommonReceiveItem>("CommonReceiveItem", false, true, UIManager.Instance.topStageWindowUI.transform, true);
		}
		else
		{
			ui = UIManager.Instance.CreateUI<UI_CommonReceiveItem>("CommonReceiveItem", false, true, null, true);
		}

		return ui;
	}

	// 디버그 콘솔 생성
	public UI_DebugConsole CreateDebugConsole()
	{
		DebugConsole = UIManager.Instance.CreateUI<UI_DebugConsole>("DebugConsole", true);
		return DebugConsole;
	}

	/// <summary>
	/// Built from dialogPath instead of the name table but registered in _uiDict as Dialog, so
	/// GetUI and back-key handling see it. A previous dialog is destroyed first, which also frees
	/// the Dialog key for Add.
	/// </summary>
	public UI_Dialog CreateDialog()
	{
		if (Dialog != null)
			DestroyDialog();

		GameObject dialogObj = CreateUIByPath(dialogPath, topScenarioUI.transform);
		Dialog = dialogObj.GetComponent<UI_Dialog>();
		Dialog.createOrder = ++_createOrder;

		_uiDict.Add("Dialog", Dialog);

		return Dialog;
	}

	/// <summary>
	/// Shares the Dialog property and the Dialog key with the normal dialog; DestroyTutorialDialog
	/// removes whichever dialog is current, and afterwards Dialog and TutorialDialog both refer to
	/// the new one.
	/// </summary>
	public UI_Dialog CreateTutorialDialog()
	{
		DestroyTutorialDialog();
		GameObject dialogObj = CreateUIByPath(tutorialDialogPath, topScenarioUI.transform);
		Dialog = dialogObj.GetComponent<UI_Dialog>();
		Dialog.createOrder = ++_createOrder;
		TutorialDialog = Dialog;

		_uiDict.Add("Dialog", Dialog);

		return Dialog;
	}

	/// <summary>
	/// Indicators are created by path on topStageUIMoveablePanel and registered nowhere;
	/// DestroyPrevSceneUIs finds them by component type.
	/// </summary>
	public UI_IngameIndicator CreateIndicator(UIProperty uiProperty, GameObject unit, bool dynamicPos = false)
	{
		Transform parentTransform = GetPanelByGameMode().transform;

		parentTransform = topStageUIMoveablePanel.transform;

		GameObject uiObj = CreateUIByPath(ingameIndicatorPath, parentTransform);
		UI_IngameIndicator ui = uiObj.GetComponent<UI_IngameIndicator>();
		ui.createOrder = ++_createOrder;
		ui.Init(uiProperty, unit, dynamicPos);

		return ui;
	}

	/// <summary>
	/// Replaces any open StageEnter; the window is fixed in tutorial mode and non-fixed otherwise,
	/// which decides whether Escape may destroy it.
	/// </summary>
	public UI_StageEnter CreateStageEnter(StageData stageData, StageEnterOpenType stageEnterOpenType)
	{
		DestroyStageEnter();
		
		UI_StageEnter ui = UIManager.Instance.CreateUI<UI_StageEnter>("StageEnter", Singleton<PlayDataManager>.Instance.IsTutorialMode, true, Singleton<UIManager>.Instance.topNonStaticUI.transform);
		ui.Init(stageData, stageEnterOpenType);

		if (visibleUIEvent != null)
			visibleUIEvent(UIType.StageEnter, true);

		return ui;
	}

	
	public UI_MyInfo CreateMyInfo()
	{
		UI_MyInfo ui = UIManager.Instance.CreateUI<UI_MyInfo>("MyInfo", false, true);

		if(visibleUIEvent != null)
			visibleUIEvent(UIType.MyInfo, true);

		return ui;
	}

	public UI_AugmentationForces CreateAugmentationForces(int soldierCount, int rubyCount)
	{
		UI_AugmentationForces ui = UIManager.Instance.CreateUI<UI_AugmentationForces>("AugmentationForces", false, true);
		if (ui != null)
		{
			ui.Init(soldierCount, rubyCount);
			ui.Show();
		}

		return ui;
	}

	/// <summary>
	/// Created on first use on topNonStaticUI; later calls add messages to the same instance.
	/// </summary>
	public void AddAchievementMessage(string msg, float visibleTime = 3.0f)
	{
		UI_AchievementComplete ui = GetUI<UI_AchievementComplete>("AchievementComplete");

		if (null == ui)
			ui = UIManager.Instance.CreateUI<UI_AchievementComplete>("AchievementComplete", true, true, topNonStaticUI.transform);

		ui.AddMessage(msg, visibleTime);
	}

	/// <summary>
	/// Creates a UI and records its UIType so DestroyUI can raise visibleUIEvent with false later.
	/// isUnique must be true, because DestroyUI reaches the record only through a UI found by name;
	/// a false value throws. An existing record for the instance is overwritten.
	/// </summary>
	public T CreateUI<T>(string uiName, bool isFixedUI, UIType uiType, bool isUnique = true, Transform parent = null, bool addStack = true) where T : UIBase
	{
		UIBase ui = CreateUI(uiName, isFixedUI, isUnique, parent, addStack);

		if (null == ui)
			return null;

		if (visibleUIEvent != null)
			visibleUIEvent(uiType, true);

		if (isUnique == false) throw new Exception("어 이러면 안되는데. 전제가 틀렸으니 수정해야 함.");

		if (_uiTypeDict.ContainsKey(ui))
			_uiTypeDict[ui] = uiType;
		else
			_uiTypeDict.Add(ui, uiType);

		return ui as T;
	}

	/// <summary>
	/// Decides whether to show the scenario rank-up window after a finish. The player's rank is
	/// read before and after re-sorting the friend ranking, defaulting to 1 before and 99999 after
	/// when absent. Without a server finish response or friends it returns false. A rise in rank
	/// proceeds regardless of isOK; otherwise the friend list response, a positive new rank and at
	/// least one overtaken friend are required.
	/// </summary>
	public bool CreateScenarioRankUp(Action closeWindowEventListener)
	{
		if (NetDataManager.Instance.Scenario.scenarioFinishStageRes == null)
			return false;

		if (!NetDataManager.Instance.Friend.HasFriend())
			return false;
        // 랭킹을 갱신하지 않은 시나리오에 포탈로 왔다면 해당 시나리오 진입하기 이전의 랭킹 그대로 간다
        List<FriendInfo.ScenarioRankData> rankingList = NetDataManager.Instance.Friend.GetScenarioRankList();

		int rank = 1;
		for (int i = 0; i < rankingList.Count; ++i)
		{
			var item = rankingList[i];
			if (item.userIdx == PlayDataManager.Instance.userIdx)
			{
				rank = item.rank;
				break;
			}
		}

		// ranking 재설정
		NetDataManager.Instance.Friend.SortScenarioRanking();

		int postRank = 99999;
		rankingList = NetDataManager.Instance.Friend.GetScenarioRankList();
		for (int i = 0; i < rankingList.Count; ++i)
		{
			var item = rankingList[i];
			if (item.userIdx == PlayDataManager.Instance.userIdx)
			{
				postRank = item.rank;
				break;
			}
		}

		bool isOK = true;

		if (NetDataManager.Instance.Friend.facebookFriendListRes != null)
		{
			if (NetDataManager.Instance.Scenario.scenarioFinishStageRes.newRank <= 0)	// 최초진입으로 인한 연출 막음.
				isOK = false;

			if (NetDataManager.Instance.Scenario.scenarioFinishStageRes.victimFriendUserIdxList.Length == 0)
				isOK = false;
		}
		else
		{
			isOK = false;
		}

		if (!isOK && postRank >= rank)
			return false;

		if (postRank < rank)
		{
			// The overtaken friends are the entries after the player's new position: a move from
			// rank 5 to 2 gives diffCount 3 and indices 2, 3 and 4, which with 1-based ranks
			// stored in order hold ranks 3 to 5.
			int diffCount = rank - postRank;

			PlayDataManager.Instance.scenarioFriendNewRank = postRank;
			PlayDataManager.Instance.scenarioFriendVictimArray = new long[diffCount];

			for (int i = 0; i < diffCount; ++i)
			{
				PlayDataManager.Instance.scenarioFriendVictimArray[i] = rankingList[postRank + i].userIdx;
			}
		}

		UI_ScenarioRankUp ui = UIManager.Instance.CreateUI<UI_ScenarioRankUp>("ScenarioRankUp", true, true);

		if (null == ui)
			return false;

		ui.Init_Scenario(closeWindowEventListener);

		return true;
	}

	public void DestroyMyInfo()
	{
		if (null == GetUI("MyInfo"))
			return;

		DestroyUI("MyInfo");

		if (visibleUIEvent != null)
			visibleUIEvent(UIType.MyInfo, false);
	}

	/// <summary>
	/// Closes every global page: my info, mail, friends, quests, daily task, events, castle defense
	/// and boss windows, options, device link, all stacked shops, rewards and the purchase window.
	/// </summary>
	public void DestroyGlobalPages()
	{
		DestroyMyInfo();

		DestroyUI("MailBox");
		DestroyUI("Friend");
		DestroyUI("FriendRanking");
		DestroyUI("Quest");

		DestroyUI("DailyTask");

		DestroyEventNotice();

		DestoryCastleDefenseUI();
		DestoryBossUI();
		DestroyUI("Option");
		DestroyUI("DeviceLink");
		DestroyCurrentShop(true);

		DestroyUI("RewardPopup");

		DestroyUI("CommonItemPurchase");
	}

	/// <summary>
	/// Point numbers follow the damage pool pattern with at most pointFontLimit active (8 by
	/// default); past that the oldest is force-finished and reused.
	/// </summary>
	public UI_Point CreatePoint(int point, GameObject unit)
	{
		UI_Point uiPoint = _usedPointQueue.Count == 0 ? null : _usedPointQueue.Dequeue();

		if (null == uiPoint)
		{
			if (_pointList.Count >= pointFontLimit)
			{
				uiPoint = _pointList[0];
				uiPoint.ForceFinish();
			}
			else
			{
				uiPoint = UIManager.Instance.CreateUI<UI_Point>("Point", true, false);
				uiPoint.hideListener += UIPointHideListener;
			}
		}

		SetParentTransform(uiPoint.transform);

		uiPoint.Init(unit);
		uiPoint.SetDepth(_pointDepth);
		uiPoint.Show(point);

		_pointList.Add(uiPoint);

		AddPointDepth();

		return uiPoint;
	}

	/// <summary>
	/// Same rules as the damage listener: forced hides are not queued, and an empty active list
	/// resets the depth to 0.
	/// </summary>
	void UIPointHideListener(UI_Point uiPoint, bool isForce)
	{
		if (!isForce)
		{
			_usedPointQueue.Enqueue(uiPoint);
		}

		_pointList.Remove(uiPoint);

		if (_pointList.Count == 0)
			_pointDepth = 0;
	}

	/// <summary>
	/// Each point number takes the next depth; at _pointLimitDepth (100) the active ones are
	/// renumbered from 0, so with 8 active they become 0 to 7 and the next one gets 8.
	/// </summary>
	void AddPointDepth()
	{
		_pointDepth++;

		if (_pointDepth >= _pointLimitDepth)
		{
			SortPointDepth();
		}
	}

	void SortPointDepth()
	{
		_pointDepth = 0;

		int count = _pointList.Count;
		for (int i = 0; i < count; ++i)
		{
			_pointList[i].SetDepth(_pointDepth);
			++_pointDepth;
		}
	}

	/// <summary>
	/// Loads and instantiates the icon prefab at iconPath without parenting it, returning its
	/// UI_Icon.
	/// </summary>
	public UI_Icon CreateIcon()
	{
		GameObject uiObj = GameObject.Instantiate(Util.ResourceLoad<GameObject>(GameFramework.Instance.GetResourceType(), string.Format("{0}/{1}", ProjectA.Path.prefab_ui, iconPath))) as GameObject;

		if (null == uiObj)
			return null;

		return uiObj.GetComponent<UI_Icon>();
	}

	/// <summary>
	/// Default overload: mode panel as parent, prefab's local position kept.
	/// </summary>
	GameObject CreateUIByPath(string uiPath)
	{
		return CreateUIByPath(uiPath, GetPanelByGameMode().transform, true, false);
	}

	/// <summary>
	/// Loads the prefab from prefab_ui joined with uiPath, instantiates it, parents it at the
	/// origin with scale one, and then restores the prefab's own local position or scale when the
	/// flags ask for it.
	/// </summary>
	GameObject CreateUIByPath(string uiPath, Transform parent, bool usePrefabPos = false, bool usePrefabScale = false)
	{
		string resPath = ProjectA.Path.prefab_ui + ProjectA.Path.s + uiPath;

		GameObject prefabObj = Util.ResourceLoad<GameObject>(ProjectA.ResourceType.Anything, resPath);

		GameObject uiObj = GameObject.Instantiate(prefabObj) as GameObject;

		SetParentTransform(uiObj.transform, parent);
		if (usePrefabPos)
			uiObj.transform.localPosition = prefabObj.transform.localPosition;
		if (usePrefabScale)
			uiObj.transform.localScale = prefabObj.transform.localScale;

		prefabObj = null;
		return uiObj;
	}

	/// <summary>
	/// Unregisters the Dialog entry and destroys whichever dialog is current, normal or tutorial.
	/// </summary>
	public void DestroyDialog()
	{
		if (Dialog == null)
			return;

		if (_noFixedUiList.Contains(Dialog))
			_noFixedUiList.Remove(Dialog);
		if (_uiDict.ContainsKey("Dialog"))
			_uiDict.Remove("Dialog");
		Destroy(Dialog.gameObject);
		Dialog = null;
	}

	/// <summary>
	/// Also removes StageRanking and drops the victory reference, so a pending ShowVictory skips
	/// showing it.
	/// </summary>
	public void DestroyVictory()
	{
		UIManager.Instance.DestroyUI("Victory");
		UIManager.Instance.DestroyUI("StageRanking");
		VictoryIU = null;
	}

	/// <summary>
	/// Same teardown as DestroyDialog plus clearing TutorialDialog.
	/// </summary>
	public void DestroyTutorialDialog()
	{
		if (Dialog == null)
			return;

		if (_noFixedUiList.Contains(Dialog))
			_noFixedUiList.Remove(Dialog);
		if (_uiDict.ContainsKey("Dialog"))
			_uiDict.Remove("Dialog");
		Destroy(Dialog.gameObject);
		Dialog = null;
		TutorialDialog = null;
	}

	/// <summary>
	/// The hide event is raised only when StageEnter actually existed.
	/// </summary>
	public void DestroyStageEnter()
	{
		if (null == GetUI("StageEnter"))
			return;

		DestroyUI("StageEnter");

		if (visibleUIEvent != null)
			visibleUIEvent(UIType.StageEnter, false);
	}

	public void PlayScenarioDialog(ScenarioSetup scenarioSetup, string reserveBgmName, Action onComplete = null, bool isShowInGameUIAtEnd = true)
	{
		PlayScenarioDialog(scenarioSetup.chapterID, scenarioSetup.sceneID, reserveBgmName, onComplete, isShowInGameUIAtEnd);
	}

	/// <summary>
	/// Missing scene data returns without showing anything. The dialog must already exist; its end
	/// listener is replaced by onComplete, not added to.
	/// </summary>
	public void PlayScenarioDialog(int chapterID, int sceneID, string reserveBgmName, Action onComplete = null, bool isShowInGameUIAtEnd = true)
	{
		var sceneData = ScenarioDataManager.Instance.GetSceneDataByID(chapterID, sceneID);
		if (sceneData == null)
			return;
		Dialog.Show(sceneData, reserveBgmName, isShowInGameUIAtEnd);
		Dialog.dialogEndListener = onComplete;
	}

	/// <summary>
	/// Fades the stage HUD pieces that exist toward alphaTo. The power gauge uses its own Show or
	/// Hide, picked by whether alphaTo is nonzero, and the other pieces go through
	/// UIAlphaProcessor; the same completeEventListener is passed to every fade started here.
	/// </summary>
	public void AlphaStageUISmooth(float alphaFrom, float alphaTo, float alphaSpeed, UIAlphaProcessor.AlphaComplete completeEventListener)
	{
		if (null != Singleton<UIManager>.Instance.GetUI("PowerGauge3") )
		{
			if (alphaTo != 0)
				Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3").Show(completeEventListener, alphaSpeed);
			else
				Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3").Hide(completeEventListener, alphaSpeed);
		}

		if (null != GetUI("Scoremeter") )
			UIAlphaProcessor.Instance.AddUI(GetUI<UI_Scoremeter>("Scoremeter").Panel, alphaFrom, alphaTo, alphaSpeed, completeEventListener);

		if (null != GetUI("WaveScoremeter") )
			UIAlphaProcessor.Instance.AddUI(GetUI<UI_WaveScoremeter>("WaveScoremeter").Panel, alphaFrom, alphaTo, alphaSpeed, completeEventListener);

		if (null != GetUI("CastleDefenseInGameDeck"))
			UIAlphaProcessor.Instance.AddUI(GetUI<UI_CastleDefenseInGameDeck>("CastleDefenseInGameDeck").Panel, alphaFrom, alphaTo, alphaSpeed, completeEventListener);

		if (null != GetUI("PauseButton") )
			UIAlphaProcessor.Instance.AddUI(GetUI<UI_PauseButton>("PauseButton").Panel, alphaFrom, alphaTo, alphaSpeed, completeEventListener);
	}

	/// <summary>
	/// Latch that keeps a second quit prompt from opening; ReleaseAskingTerminate clears it.
	/// </summary>
	bool _askingTerminate = false;

	/// <summary>
	/// Opens a Yes/No quit prompt that stops time and whose buttons call OnGameQuitYes and
	/// OnGameQuitNo on UIEventHandler by name, then marks the box with QuitAsk.
	/// </summary>
	public void TerminateApplication()
	{
		if (_askingTerminate)
			return;

		_askingTerminate = true;

		UI_MessageBox msgBox = UIManager.Instance.MessageBox(GameDataManager.Instance.messageDataHandler.GetMessage(1), UIEventHandler.Instance.gameObject, "OnGameQuitYes", "OnGameQuitNo", true);

		if (null == msgBox)
			return;

		msgBox.QuitAsk = true;
	}

	public void ReleaseAskingTerminate()
	{
		_askingTerminate = false;
	}

	public UICamera GetUICamera()
	{
		return uiCamera;
	}

	/// <summary>
	/// The hide event is raised only when EventNotice actually existed.
	/// </summary>
	public void DestroyEventNotice()
	{
		if (null == GetUI("EventNotice"))
			return;

		DestroyUI("EventNotice");

		if (visibleUIEvent != null)
			visibleUIEvent(UIType.Event, false);
	}

	/// <summary>
	/// Closes castle defense windows through their own close handlers, found by exact type, rather
	/// than through DestroyUI.
	/// </summary>
	public void DestoryCastleDefenseUI()
	{
		if (UIManager.Instance.GetUI<UI_CastleDefenseBarracks>())
		{
			UIManager.Instance.GetUI<UI_CastleDefenseBarracks>().OnClose();
		}

		if (UIManager.Instance.GetUI<UI_CastleDefenseRanking>())
		{
			UIManager.Instance.GetUI<UI_CastleDefenseRanking>().OnNotify_Close();
		}
	}

	public void DestoryBossUI()
	{
		if (UIManager.Instance.GetUI<UI_BossHeroes>())
		{
			UIManager.Instance.GetUI<UI_BossHeroes>().OnClose();
		}

		if (UIManager.Instance.GetUI<UI_BossRanking>())
		{
			UIManager.Instance.GetUI<UI_BossRanking>().OnClose();
		}
	}
	#region debug console
	/// <summary>
	/// Creates the console on demand, then shows or hides it.
	/// </summary>
	public void TurnOnDebugConsole(bool turnOn)
	{
		if (null == UI_DebugConsole.Instance)
		{
			CreateDebugConsole();
		}

		if (turnOn)
		{
			UI_DebugConsole.Instance.Show();
		}
		else
		{
			UI_DebugConsole.Instance.Hide();
		}
	}
    #endregion

	/// <summary>
	/// True when the console exists and its GameObject is active.
	/// </summary>
	public bool IsDebugConsoleTurnedOn()
	{
		if (null == UI_DebugConsole.Instance)
			return false;

		return UI_DebugConsole.Instance.gameObject.activeSelf;
	}

	/// <summary>
	/// Maps a clear condition to an icon index; unlisted conditions share KillBoss's index 0.
	/// </summary>
	public int GetClearIconIndex(EStageClearConditionType clearType)
	{
		switch (clearType)
		{
			case EStageClearConditionType.KillGroup:				// 몹 싹 잡기
				return 1;
			case EStageClearConditionType.KillBoss:						// 보스 잡기
				return 0;
			case EStageClearConditionType.DestroyedBuilding:			// 우리 영역에 말뚝점 박기
				return 3;
			case EStageClearConditionType.Escape:						// 우리편 유닛 대탈출
				return 2;
			case EStageClearConditionType.Time:							// N 초간 버티기
				return 9;
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// True only when the first touch ends or is cancelled this frame; other touches are not
	/// examined.
	/// </summary>
	public bool IsInputRelased()
	{
		if (Input.touchCount > 0)
		{
			if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
			{
				return true;
			}
		}		

		return false;
	}

	/// <summary>
	/// Writes number as image digits under numberParent. Each font type's template is instantiated
	/// on first use, cached in _imageNumFonts and kept inactive, then reused by later calls. Types
	/// at or above MAX are ignored, and comma selects COMMA formatting.
	/// </summary>
	public void CreateImageNumFonts(ImageNumFontType imageNumFontType, int number, bool comma, Transform numberParent)
	{
		int imageNumFontTypeInt = (int)imageNumFontType;

		if (imageNumFontTypeInt >= (int)ImageNumFontType.MAX)
			return;

		if (null == _imageNumFonts[(int)imageNumFontType])
		{
			string uiPath = string.Empty;
			switch (imageNumFontType)
			{
				case ImageNumFontType.ShopBasicNum:
					uiPath = shopBasicNumPath;
					break;
				case ImageNumFontType.ShopPrice1Num:
					uiPath = shopPrice1NumPath;
					break;
				case ImageNumFontType.ShopPrice2Num:
					uiPath = shopPrice2NumPath;
					break;
				case ImageNumFontType.GlobalMenuNum:
					uiPath = globalMenuNumPath;
					break;
				case ImageNumFontType.CastleDefenseLobbyNum:
					// These two types take their path from the name table instead of a serialized
					// field.
					_uiPathDict.TryGetValue("LobbyCombatPowerNumFont", out uiPath);
					break;
				case ImageNumFontType.DefWaveNum:
					_uiPathDict.TryGetValue("DefWaveNumFont", out uiPath);
					break;
			}

			GameObject uiObj = GameObject.Instantiate(Util.ResourceLoad<GameObject>(ResourceType.Anything, string.Format("{0}/{1}", ProjectA.Path.prefab_ui, uiPath))) as GameObject;
			_imageNumFonts[(int)imageNumFontType] = uiObj.GetComponent<UI_ImageNumFont>();
			_imageNumFonts[(int)imageNumFontType].gameObject.SetActive(false);
		}

		if (_imageNumFonts[imageNumFontTypeInt] != null)
		{
			ESFormatType format = comma ? ESFormatType.COMMA : ESFormatType.NONE;
			_imageNumFonts[imageNumFontTypeInt].CreateImageNumber(number, numberParent, format, false);
		}
	}


	public void ShowItemNotify(ItemData itemData)
	{
		if (UIManager.Instance.GetUI("ItemNotify") == null)
			UIManager.Instance.CreateUI("ItemNotify", true, true);
		
		UIManager.Instance.GetUI<UI_ItemNotify>("ItemNotify").Show(itemData);
	}

	public void ShowBuffNotify(BuffData buffData)
	{
		if (buffData == null)
			return;

		// Buffs that target each unit separately get no global notice.
		if (buffData.target == BuffTargetType.EACH_UNIT)
			return;

		if (UIManager.Instance.GetUI("BuffNotify") == null)
			UIManager.Instance.CreateUI("BuffNotify", true, true);

		UIManager.Instance.GetUI<UI_BuffNotify>("BuffNotify").Show(buffData);
	}

	/// <summary>
	/// Orders popup panels. With useNotBringForward false, NGUI's BringForward raises the new popup
	/// and then every keep-on-top popup so they stay above it. Otherwise depths come from a running
	/// counter seeded by the first popup's depth: the popup's main panel, then its other panels,
	/// then every keep-on-top popup above them. A keep-on-top popup is finally placed 20000 above
	/// the highest tracked one and remembered in _popupList.
	/// </summary>
	public void AddPopupUI(UIPopup uiPopup)
	{
		if (!this.useNotBringForward)
		{
			if (this._popupDepth == -1)
				this._popupDepth = uiPopup.uiPanel.depth;

			NGUITools.BringForward(uiPopup.uiPanel.gameObject);
			foreach (UIPopup popup in _popupList)
			{
				NGUITools.BringForward(popup.uiPanel.gameObject);
			}

			if (uiPopup.keepTopPriority)
			{
				_popupList.Add(uiPopup);
				NGUITools.BringForward(uiPopup.uiPanel.gameObject);
			}

			return;
		}

		if (uiPopup)
		{
			if (this._popupDepth == -1)
				this._popupDepth = uiPopup.uiPanel.depth;

			// Example: seed depth 10 and a popup with three panels, the main one included: main
			// 11, the others 12 and 13, then the counter jumps by 3 to 16, so tracked keep-on-top
			// popups start at 17.
			uiPopup.uiPanel.depth = ++_popupDepth;
			foreach (UIPanel panel in uiPopup.panelArray)
			{
				if (panel == uiPopup.uiPanel)
					continue;

				panel.depth = ++_popupDepth;
			}

			_popupDepth += uiPopup.panelArray.Length;

			foreach (UIPopup popup in _popupList)
			{
				popup.uiPanel.depth = ++_popupDepth;
				foreach (UIPanel panel in popup.panelArray)
				{
					if (panel == popup.uiPanel)
						continue;

					panel.depth = ++_popupDepth;
				}
			}
		}

		if (uiPopup.keepTopPriority)
		{
			// With no tracked popups the main panel gets 20000; with one tracked at depth 17 it
			// gets 20017, and its other panels follow one by one.
			int topDepth = 0;
			foreach (UIPopup popup in _popupList)
			{
				if (popup.uiPanel.depth > topDepth)
					topDepth = popup.uiPanel.depth;
			}

			topDepth += 20000;

			_popupList.Add(uiPopup);
			uiPopup.uiPanel.depth = topDepth;
			foreach (UIPanel panel in uiPopup.panelArray)
			{
				if (panel == uiPopup.uiPanel)
					continue;

				panel.depth = ++topDepth;
			}
		}
	}

	/// <summary>
	/// Only keep-on-top popups are tracked, so other popups return at once.
	/// </summary>
	public void RemovePopupUI(UIPopup uiPopup)
	{
		if (!uiPopup.keepTopPriority)
			return;

		if (!_popupList.Contains(uiPopup))
			return;

		_popupList.Remove(uiPopup);
	}

	/// <summary>
	/// Deactivates the stage HUD pieces that exist and records them in _hidedTopStageChildList,
	/// replacing any earlier record.
	/// </summary>
	public void HideTopStageUI()
	{
		_hidedTopStageChildList.Clear();

		if (null != GetUI("Scoremeter"))
			_hidedTopStageChildList.Add(GetUI("Scoremeter").gameObject);
		
		if (null != GetUI("WaveScoremeter"))
			_hidedTopStageChildList.Add(GetUI("WaveScoremeter").gameObject);
		
		if (null != GetUI("CastleDefenseInGameDeck"))
			_hidedTopStageChildList.Add(GetUI("CastleDefenseInGameDeck").gameObject);

		if (null != GetUI("PowerGauge3"))
			_hidedTopStageChildList.Add(GetUI("PowerGauge3").gameObject);
		
		if (null != GetUI("SoldierLauncher"))
			_hidedTopStageChildList.Add(GetUI("SoldierLauncher").gameObject);

		if (null != GetUI("PauseButton"))
			_hidedTopStageChildList.Add(GetUI("PauseButton").gameObject);

		if (null != GetUI("ItemActive"))
			_hidedTopStageChildList.Add(GetUI("ItemActive").gameObject);

		if (null != GetUI("BuffList"))
			_hidedTopStageChildList.Add(GetUI("BuffList").gameObject);

		for (int i = 0; i < _hidedTopStageChildList.Count; ++i)
		{
			GameObject obj = _hidedTopStageChildList[i];
			obj.SetActive(false);
		}
	}

	/// <summary>
	/// Sets topStageUI fully opaque and reactivates the Scoremeter if it exists.
	/// </summary>
	public void RestoreTopStageUI()
	{
		Singleton<UIManager>.Instance.topStageUI.alpha = 1.0f;

		if (null != Singleton<UIManager>.Instance.GetUI("Scoremeter"))
		{
			UI_Scoremeter sMeter = Singleton<UIManager>.Instance.GetUI<UI_Scoremeter>("Scoremeter");
			sMeter.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Searches for the tutorial target in order: select-stage map spots, StageEnter, lobby and
	/// global menu, in-game HUD, then the defeat search; the first search reporting success decides
	/// the result.
	/// </summary>
	public GameObject FindTutorialObject(ETutorialObjectType objectType)
	{
		GameObject objResult = null;

		if (FindObject_SelectStage(objectType, out objResult))
		{
			return objResult;
		}

		if (FindObject_StageEnter(objectType, out objResult))
		{
			return objResult;
		}

		if (FindObject_LobbyEtc(objectType, out objResult))
		{
			return objResult;
		}

		if (FindObject_InGameEtc(objectType, out objResult))
		{
			return objResult;
		}

		if (FIndObject_Defeat(objectType, out objResult))
		{
			return objResult;
		}

		return null;
	}

	bool FIndObject_Defeat(ETutorialObjectType objectType, out GameObject result)
	{
		result = null;

		return true;
	}

	bool FindObject_SelectStage(ETutorialObjectType objectType, out GameObject  result)
	{
		result = null;

		if (null == UIManager.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby"))
			return false;

		switch (objectType)
		{
			case ETutorialObjectType.SelectStage_Spot1:
			case ETutorialObjectType.SelectStage_Spot2:
			case ETutorialObjectType.SelectStage_Spot3:
			case ETutorialObjectType.SelectStage_Spot4:
			case ETutorialObjectType.SelectStage_Spot5:
			case ETutorialObjectType.SelectStage_Spot6:
				// Spot enum values are consecutive, so the offset from Spot1 is the spot index:
				// Spot3 gives 2.
				int spotNumber = (int)objectType - (int)ETutorialObjectType.SelectStage_Spot1;
				Transform transResult = UIManager.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby").GetMapSpot(spotNumber);
				if (null != transResult)
					result = transResult.gameObject;
				break;
			default:
				break;
		}

		return (null != result);
	}

	bool FindObject_StageEnter(ETutorialObjectType objectType, out GameObject  result)
	{
		result = null;

		if (null == GetUI("StageEnter"))
			return false;

		// Only the enter button yields an object; item slot and background types leave the result
		// null.
		switch (objectType)
		{
			case ETutorialObjectType.StageEnter_EnterButton:
				result = GetUI<UI_StageEnter>("StageEnter").buttonEnter.gameObject;
				break;
			case ETutorialObjectType.StageEnter_ItemSlot1:
			case ETutorialObjectType.StageEnter_ItemSlot2:
			case ETutorialObjectType.StageEnter_ItemSlot3:
			case ETutorialObjectType.StageEnter_ItemSlot4:
			case ETutorialObjectType.StageEnter_ItemSlot5:
			case ETutorialObjectType.StageEnter_ItemSlot6:
				break;
			case ETutorialObjectType.StageEnter_AllItemBG:
			case ETutorialObjectType.StageEnter_PassiveItemBG:
			case ETutorialObjectType.StageEnter_ActiveItemBG:
			case ETutorialObjectType.StageEnter_UseItemBG:
			case ETutorialObjectType.StageEnter_ItemGroupBG:
			default:
				break;
		}

		return (null != result);
	}

	bool FindObject_InGameEtc(ETutorialObjectType objectType, out GameObject  result)
	{
		result = null;

		switch (objectType)
		{
			case ETutorialObjectType.InGame_BuffList:
				if (GetUI("BuffList") != null)
				{
					result = Singleton<UIManager>.Instance.GetUI<UI_BuffList>("BuffList").basicCoordinate.gameObject;
				}
				break;
			case ETutorialObjectType.InGame_ActiveItemLeft:

				if (GetUI("ItemActive") != null)
				{
					// The left active item is the first entry of itemIconParentArray.
					result = Singleton<UIManager>.Instance.GetUI<UI_ItemActive>("ItemActive").itemIconParentArray[0].gameObject;

				}
				break;
		}

		return (null != result);
	}

	bool FindObject_LobbyEtc(ETutorialObjectType objectType, out GameObject  result)
	{
		result = null;

		switch (objectType)
		{
			case ETutorialObjectType.Lobby_EnterScenarioButton:
				if (null != Singleton<UIManager>.Instance.GetUI<UI_Lobby>("Lobby"))
				{
					result = Singleton<UIManager>.Instance.GetUI<UI_Lobby>("Lobby").GetEnterButton(UI_Lobby.ModeButtonType.Scenario);
				}
				break;
			case ETutorialObjectType.GlobalMenu_Scroll:
				if (null != GetUI("GlobalMenu"))
				{
					result = GetUI<UI_GlobalMenu>("GlobalMenu").scrollGroup;
				}
				break;
			case ETutorialObjectType.GlobalMenu_Soldier:
				if (null != GetUI("GlobalMenu"))
				{
					result = GetUI<UI_GlobalMenu>("GlobalMenu").soldierGroup;
				}
				break;
		}

		return (null != result);
	}

	/// <summary>
	/// Heal and damage numbers share one counter; at _damageLimitDepth (80) SortDamgeDepth packs
	/// them from 0.
	/// </summary>
	void AddDamageDepth()
	{
		_damageDepth++;

		if (_damageDepth >= _damageLimitDepth)
		{
			SortDamgeDepth();
		}
	}

	/// <summary>
	/// Damage numbers take the low depths and heals the ones after: with 30 damage and 10 heals
	/// active, damage gets 0 to 29, heals 30 to 39, and the counter continues at 40.
	/// </summary>
	void SortDamgeDepth()
	{
		_damageDepth = 0;

		int count = _damageList.Count;
		for (int i = 0; i < count; ++i)
		{
			_damageList[i].SetDepth(_damageDepth);
			++_damageDepth;
		}

		count = _healList.Count;
		for (int i = 0; i < count; ++i)
		{
			_healList[i].SetDepth(_damageDepth);
			++_damageDepth;
		}
	}

	/// <summary>
	/// Refreshes each open UI that shows social data. In the lobby, friend news is shown once while
	/// IsViewSnsNews is unset, and the flag is then set.
	/// </summary>
	public void UpdateSNSState()
	{
		if (null != GetUI("Friend"))
			GetUI<UI_Friend>("Friend").ReceivedFbFriendList();

		if (null != GetUI("Lobby"))
			GetUI<UI_Lobby>().UpdateUI();

		if (null != GetUI<UI_CastleDefenseLobby>())
			GetUI<UI_CastleDefenseLobby>().Initialize();

		if (null != GetUI<UI_ScenarioLobby>())
			GetUI<UI_ScenarioLobby>().Refresh();
        
        // 설정에서도 SNS 상태가 업데이트 되어야 하니 추가된 코드
		if(null != GetUI("Option"))
			GetUI<UI_Option>("Option").UpdateSns();

		if(null != GetUI("FriendRanking"))
			GetUI<UI_FriendRanking>("FriendRanking").UpdateSns();

		if (null != GetUI<UI_RequestScroll>())
			GetUI<UI_RequestScroll>().RefreshUI();

		if (GameFramework.Instance.GetGameModeType() == GameModeType.Lobby &&
			!PlayDataManager.Instance.IsViewSnsNews &&
			NetDataManager.Instance.Friend != null &&
			NetDataManager.Instance.Friend.HasFriendNews())
		{
			UIManager.Instance.CreateUI("FriendNews", false);
			PlayDataManager.Instance.IsViewSnsNews = true;
		}
	}

	/// <summary>
	/// Returns to the title and resets connections in turn: SNS session, scene, Benzene init,
	/// network. Setting the reconnect info to None and Complete last stops UpdateReconnectCheck
	/// from reopening its box.
	/// </summary>
	public void OnRestartGame(UI_MessageBox msgBox)
	{
		// Hide
		msgBox.Hide();

		// Release SNS state
		SnsConnectManager.Instance.Canceled();
		SnsConnectManager.Instance.DisConnect();

		// Change Scene
		StageManager.Instance.GotoTitleScene();

		// (추가) Re Start Bensass
		BenzeneManager.Instance.StartBenzeneInit(new BenzeneCallBack.InitializeCallback(), false);

		// (추가) PE Network & webapi
		NetManager.Instance.ResetConnect();

		NetManager.Instance.tryReconnectInfo.SetTryReconnectInfo(TryReconnectType.None, TryReconnectState.Complete);
	}

	/// <summary>
	/// Opens the market URL from BenzeneManager when it is set, then sets the reconnect state to
	/// device login ready, which UpdateReconnectCheck acts on.
	/// </summary>
	public void OnYesGotoMarket(UI_MessageBox msgBox)
	{
		string marketUrl = string.Empty;
		marketUrl = BenzeneManager.Instance.MarketUrl;

		// Hide
		msgBox.Hide();
		if (!string.IsNullOrEmpty(marketUrl))
		{
			Application.OpenURL(marketUrl);
		}
		NetManager.Instance.tryReconnectInfo.SetTryReconnectInfo(TryReconnectType.BenzeneDeviceLogin, TryReconnectState.TryReady);
	}

	/// <summary>
	/// Clears the quit latch, hides the box and quits the application.
	/// </summary>
	public void OnNoApplicationQuit(UI_MessageBox msgBox)
	{
		UIManager.Instance.ReleaseAskingTerminate();
		// Hide
		msgBox.Hide();
		Application.Quit();
	}
	
	/// <summary>
	/// Replays the Show tweens of the named UI's TweensPlayer children; a missing UI or player does
	/// nothing.
	/// </summary>
	public void OnRewindShow(string name)
	{
		UIBase ui = UIManager.Instance.GetUI(name);

		if (null == ui)
			return;

		TweensPlayer tween = ui.gameObject.GetComponent<TweensPlayer>();
		
		if (null == tween)
			return;

		tween.PlayTween_Children(UITweener.ActionType.Show, true);
	}

	/// <summary>
	/// Subscribed in Awake to StageManager's stage-finished event; forwards it to the soldier
	/// launcher when one exists.
	/// </summary>
	void OnStageFinished()
	{
		UI_SoldierLauncher soldierLauncher = UIManager.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher");
		if (null != soldierLauncher)
			soldierLauncher.OnStageFinished();
	}

	#region Shop
	/// <summary>
	/// Walks a copy of the stack so the real one keeps its order.
	/// </summary>
	public bool ExistMainShop()
	{
		Stack<EShopType> copyList = new Stack<EShopType>(_shopUIStack);

		if (copyList.Count <= 0)
			return false;

		while (copyList.Count > 0)
		{
			if (copyList.Pop() == EShopType.Main)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Opens a shop window on top of the shop stack. Out-of-range types and the type already on top
	/// return null. A covered sub-shop is destroyed while the main shop stays open beneath; a
	/// covered purchase window first saves its store data so DestroyCurrentShop can rebuild it.
	/// ShopNameList is indexed by the EShopType value, so its order must match the enum.
	/// </summary>
	public UIBase CreateShop(EShopType shopType)
	{		
		if (shopType <= EShopType.None || shopType >= EShopType.COUNT)
			return null;

		if (_shopUIStack.Count > 0)
		{
			// 현재 열려있는 UI랑 같은 UI라면 Destory 시키지 않는다.
			if (_shopUIStack.Peek() == shopType)
				return null;

			EShopType preShopType = _shopUIStack.Peek();

			// 아이템 구매창이라면 스택에 넣어 놓는다.
			if (EShopType.Purchase == preShopType)
			{
				UI_CommonItemPurchase preItemPurchase = UIManager.Instance.GetUI<UI_CommonItemPurchase>(ShopNameList[(int)preShopType]);
				_ItemPurchaseStoreDataStack.Push(preItemPurchase.GetStoreData());
			}
			if( preShopType != EShopType.Main)
				UIManager.Instance.DestroyUI(ShopNameList[(int)preShopType]);
		}

		UIType type = getUIType(shopType);

		string name = ShopNameList[(int)shopType];
		UIBase ui = null;

		// In battle, bonus and stage modes shops go on topStageWindowUI; elsewhere on the mode
		// panel.
		if (GameFramework.Instance.GetGameModeType() == GameModeType.SCN_Battle
			|| GameFramework.Instance.GetGameModeType() == GameModeType.Bonus
			|| GameFramework.Instance.GetGameModeType() == GameModeType.Stage)
			ui = UIManager.Instance.CreateUI<UIBase>(name, false, type, true, UIManager.Instance.topStageWindowUI.transform);
		else
			ui = UIManager.Instance.CreateUI<UIBase>(name, false, type, true, null);


		if (ui == null)
			return null;

		ui.gameObject.SetActive(true);
		
		// Pushed only after creation succeeded, so the stack matches the shops actually opened.
		_shopUIStack.Push(shopType);

		UI_SubShopBase subshop = ui.GetComponent<UI_SubShopBase>();
		if (subshop != null) subshop.UpdateCloseButtonState();

		return ui;
	}

	UIType getUIType(EShopType shopType)
	{
		switch (shopType)
		{
			case EShopType.Main:
				return UIType.Shop;
			case EShopType.Gold:
				return UIType.ShopGold;
			case EShopType.Ruby:
				return UIType.ShopRuby;
			case EShopType.Scroll:
				return UIType.ShopScroll;
			case EShopType.SupportItem:
				return UIType.ShopSupportItem;
			case EShopType.DefSword:
				return UIType.ShopDefSword;
			case EShopType.DefHeroBox:
				return UIType.ShopDefBox;
			case EShopType.Gacha:
				return UIType.ShopGacha;
			default:
				return UIType.None;
		}
	}

	/// <summary>
	/// Closes the top shop. closeAllShop discards saved purchase data and destroys every stacked
	/// shop. Otherwise a sub-shop now on top is recreated, since being covered destroyed it, and a
	/// purchase window gets its saved data back; the main shop was never destroyed and is left
	/// alone. Example: Main, Purchase A, Gold; opening Gold saved A's data, and closing Gold
	/// rebuilds Purchase with it.
	/// </summary>
	public void DestroyCurrentShop(bool closeAllShop)
	{
		if (_shopUIStack.Count <= 0)
			return;

		EShopType top = _shopUIStack.Pop();		
		UIManager.Instance.DestroyUI(ShopNameList[(int)top]);

		if (closeAllShop)
		{
			_ItemPurchaseStoreDataStack.Clear();

			while (_shopUIStack.Count > 0)
			{
				EShopType preShop = _shopUIStack.Pop();
				UIManager.Instance.DestroyUI(ShopNameList[(int)preShop]);
			}
		}
		else if (_shopUIStack.Count > 0)
		{
			EShopType preShop = _shopUIStack.Peek();

			if (preShop != EShopType.Main)
			{
				string name = ShopNameList[(int)preShop];

				UI_SubShopBase shop = null;
				if (GameFramework.Instance.GetGameModeType() == GameModeType.SCN_Battle
					|| GameFramework.Instance.GetGameModeType() == GameModeType.Bonus
					|| GameFramework.Instance.GetGameModeType() == GameModeType.Stage)
					shop = UIManager.Instance.CreateUI<UI_SubShopBase>(name, false, getUIType(preShop), true, UIManager.Instance.topStageWindowUI.transform);
				else
					shop = UIManager.Instance.CreateUI<UI_SubShopBase>(name, false, getUIType(preShop), true, null);

				if (shop != null)
					shop.UpdateCloseButtonState();

				// 구매창인데 스택에 넣어놓은  아이템 정보가 있다면 Initialize 해준다.
				if (preShop == EShopType.Purchase)
				{
					UI_CommonItemPurchase itemPurchase = shop as UI_CommonItemPurchase;
					if (itemPurchase != null)
					{
						itemPurchase.Initialize(_ItemPurchaseStoreDataStack.Pop());
					}
				}
			}
		}
	}
	#endregion

	// UIBase 에서 DestroyUI 호출하는 경우가 아닌 UIManager 에서 _noFixedUiList 로 관리되는 경우 
	// 관리 리스트에서 삭제 처리를 해준다.
	public void NotifyDestroy(UIBase ui)
	{		
		// Only back-key tracking is dropped here; _uiDict is not touched.
		if (_noFixedUiList.Contains(ui))
		{			
			_noFixedUiList.Remove(ui);
		}
	}

	/// <summary>
	/// After the scene teardown, message boxes are destroyed separately because they are non-unique
	/// and cannot be reached by name.
	/// </summary>
	public void OnGotoTitleScene()
	{
		DestroyPrevSceneUIs();

		UI_MessageBox[] msgBoxs = this.GetComponentsInChildren<UI_MessageBox>();

		foreach (var msg in msgBoxs)
		{
			UIAlphaProcessor.Instance.Remove(msg.gameObject);
			Destroy(msg.gameObject);
		}
	}

	#region 시나리오로비 카메라 이주
	/// <summary>
	/// Stores the arrival callback and start time, then tweens both lobby cameras to moveHeight
	/// above their bases.
	/// </summary>
	public void MoveScenarioLobbyCamera(float vertical, Action cameraArriveListener = null)
	{
		OnMotionBlurCameraArrived = cameraArriveListener;
		_moveScenarioLobbyCameraTime = TimeManager.GetTime();
		StartCoroutine(UpdateMoveScenarioLobbyCamera(vertical));
	}

	/// <summary>
	/// Returns both cameras to their bases; the stored arrival callback is kept.
	/// </summary>
	public void MoveBackScenarioLobbyCamera()
	{
		_moveScenarioLobbyCameraTime = TimeManager.GetTime();
		StartCoroutine(UpdateMoveScenarioLobbyCamera(0));
	}

	/// <summary>
	/// Takes the 3D camera's current local position as the base for later moves.
	/// </summary>
	public void UISelectCameraPosUpdated()
	{
		_scenarioLobbyCameraBasePos = uiSelectStage3dCamera.transform.localPosition;
	}

	float _moveScenarioLobbyCameraTime;

	/// <summary>
	/// Waits one frame, then one more by yielding the camera object, before tweening. The 3D stage
	/// camera goes to its base plus moveHeight, and the motion-blur camera to its base plus
	/// moveHeight times moveRatio: a move of 660 shifts it by 660 / 6.6 * 1.05 = 105. The arrival
	/// callback is attached to the motion-blur tween's finish.
	/// </summary>
	IEnumerator UpdateMoveScenarioLobbyCamera(float moveHeight)
	{
		yield return null;

		Camera worldCamera = CameraManager.Instance.GetGameCamera();

		yield return worldCamera;

		var stcWorldPos = worldCamera.WorldToViewportPoint(uiSelectStage3dCamera.cachedCamera.transform.position);
		var mbCScreenPos = uiCameraMotionBlur.cachedCamera.ViewportToWorldPoint(stcWorldPos);
		
		var moveTo = new Vector3(uiSelectStage3dCamera.cachedCamera.transform.position.x, uiSelectStage3dCamera.cachedCamera.transform.position.y + (moveHeight * transform.localScale.x), uiSelectStage3dCamera.cachedCamera.transform.position.z);
		var stcWorldPos2 = worldCamera.WorldToViewportPoint(moveTo);
		var mbCScreenPos2 = uiCameraMotionBlur.cachedCamera.ViewportToWorldPoint(stcWorldPos2);

		var movePos = (mbCScreenPos2 - mbCScreenPos) / this.transform.localScale.x;
		var deltaTime = TimeManager.GetTime() - _moveScenarioLobbyCameraTime;
		_moveScenarioLobbyCameraTime = TimeManager.GetTime();

		Transform uiSelectStage = uiSelectStage3dCamera.transform;
		Transform uiCameraMotionBlurTransform = uiCameraMotionBlur.transform;

		var stcTween = uiSelectStage3dCamera.GetComponent<TweenPosition>();
		stcTween.enabled = true;
		stcTween.from = uiSelectStage.localPosition;
		stcTween.to = new Vector3(_scenarioLobbyCameraBasePos.x, _scenarioLobbyCameraBasePos.y + moveHeight, _scenarioLobbyCameraBasePos.z);
		stcTween.ResetToBeginning();
		// ResetToBeginning followed by PlayForward restarts the tween from the current position on
		// each call.
		stcTween.PlayForward(0);

		var turTween = uiCameraMotionBlur.GetComponent<TweenPosition>();
		turTween.enabled = true;
		turTween.from = uiCameraMotionBlurTransform.localPosition;
		turTween.to = new Vector3(_motionBlurCameraBasePos.x, _motionBlurCameraBasePos.y + moveHeight * moveRatio, _motionBlurCameraBasePos.z);
		turTween.ResetToBeginning();
		turTween.PlayForward(0);

		EventDelegate.Add(turTween.onFinished, CameraArriveCallback);
	}

	/// <summary>
	/// Fires the stored callback once and clears it, so later tween finishes with no new callback
	/// do nothing.
	/// </summary>
	private void CameraArriveCallback()
	{
		if (OnMotionBlurCameraArrived == null)
			return;

		OnMotionBlurCameraArrived();
		OnMotionBlurCameraArrived = null;
	}
	#endregion	

	// 아이템 인벤토리의 아이템 구매 창에서 또다른 아이템을 구매하려고 시도할 때 
	// 창을 계속 쌓아 나갈 상황에서 다음 창에  들어갈 정보를 보관해 놓는다.
	// ESC 키를 눌렀을때 다음 창을 생성해준 후 Initialize 한다.
	Stack<StoreData> _ItemPurchaseStoreDataStack = new Stack<StoreData>();

	public Texture GetItemIconTexture(int itemCode, IconSize size)
	{
		ItemData data = GameDataManager.Instance.itemDataHandler.GetData(itemCode);
		return GetItemIconTexture(data, size);
	}

	/// <summary>
	/// A castle defense item box shows the hero portrait of the first unit in typeVal2Array; other
	/// items resolve by icon name.
	/// </summary>
	public Texture GetItemIconTexture(ItemData itemData, IconSize size)
	{
		if (itemData == null)
		{
			return null;
		}

		if (itemData.type == ItemType.DefItemBox)
        {
            int defUnit = itemData.typeVal2Array.First();
            DefUnitData defUnitData = GameDataManager.Instance.DefUnitDataHandler.GetData(defUnit);

            Texture2D tex = CastleDefenseUtil.LoadHeroPortrait(defUnitData);
            return tex;
		}

		return GetItemIconTexture(itemData.icon, size);
	}

	/// <summary>
	/// Loads from 5.Textures/3.UI/Icon/&lt;size&gt;/&lt;iconName&gt;, where size is the IconSize
	/// name without its first character; when that texture is missing, the icon texture table is
	/// asked instead.
	/// </summary>
	public Texture GetItemIconTexture(string iconName, IconSize size)
	{
		if (string.IsNullOrEmpty(iconName))
			return null;

		string texPath = "5.Textures/3.UI/Icon";

		string s = size.ToString();
		s = s.Remove(0, 1);
		texPath += ("/" + s + "/" + iconName);

		Texture tex = Util.ResourceLoad<Texture>(ResourceType.Anything, texPath);

		if (tex != null)
			return tex;

		// 이전 방식대로는 못 찾을 경우에만 동작.
		return GameDataManager.Instance.iconTextureDataHandler.GetIconTexture(iconName);
	}

	/// <summary>
	/// Converts a widget's corners into UIRoot local space. NGUI lists worldCorners as bottom-left,
	/// top-left, top-right, bottom-right, so index 1 is top-left and 3 bottom-right; yMin therefore
	/// holds the top edge and yMax the bottom.
	/// </summary>
	public Rect CalcWidgetBound(UIWidget widget)
	{
		Vector3[] corners = widget.worldCorners;

		var lc = uiRoot.transform.InverseTransformPoint(corners[1]);
		var rc = uiRoot.transform.InverseTransformPoint(corners[3]);
		
		Rect ret = new Rect()
		{
			xMin = lc.x,
			yMin = lc.y,

			xMax = rc.x,
			yMax = rc.y,
		};

		return ret;
	}

	/// <summary>
	/// Turns a root-space bound from CalcWidgetBound into pixel distances from the left, top, right
	/// and bottom screen edges. The root is scaled to fit the display and centred, so the letterbox
	/// offsets are added. Example: root 720x1280 on a 1080x2340 display gives scale 1.5, fitted
	/// size 1080x1920 and offsets 0 and 210; a bound with xMin -100 gets a left margin of (360 -
	/// 100) * 1.5 = 390.
	/// </summary>
	public Rect CalcViewMargin(Rect bound)
	{
		float middleWidth = uiRoot.manualWidth * 0.5f;
		float middleHeight = uiRoot.manualHeight * 0.5f;

		float xratio = (float)GameFramework.DisplayWidth / uiRoot.manualWidth;
		float yratio = (float)GameFramework.DisplayHeight / uiRoot.manualHeight;

		float scale = Mathf.Min(xratio, yratio);

		float uirootWidth = uiRoot.manualWidth * scale;
		float uirootHeight = uiRoot.manualHeight * scale;

		float rootAlignedMarginX = (GameFramework.DisplayWidth - uirootWidth) * 0.5f;
		float rootAlignedMarginY = (GameFramework.DisplayHeight - uirootHeight) * 0.5f;

		// l: w/2, t:h/2
		Rect margin = new Rect()
		{
			xMin = (middleWidth + bound.xMin) * scale,
			yMin = (middleHeight - bound.yMin) * scale,

			xMax = (uiRoot.manualWidth - (middleWidth + bound.xMax)) * scale,
			yMax = (uiRoot.manualHeight - (middleHeight - bound.yMax)) * scale,
		};

		margin.xMin += rootAlignedMarginX;
		margin.xMax += rootAlignedMarginX;
		margin.yMin += rootAlignedMarginY;
		margin.yMax += rootAlignedMarginY;

		return margin;
	}

	/// <summary>
	/// Receiver for Yes/No answers created by ShowMessage. The message box is given this object
	/// with the method names MsgYes and MsgNo; each runs its delegate and then destroys both the
	/// box and this object, so one answer ends the exchange.
	/// </summary>
	public class MessageProcess : MonoBehaviour
	{
		public delegate void UserResponse();
		public UserResponse OnYes;
		public UserResponse OnNo;

		public GameObject msgBoxObj;

		void MsgYes()
		{
			if (OnYes != null)
				OnYes();

			DestroySelf();
		}

		void MsgNo()
		{
			if (OnNo != null)
				OnNo();

			DestroySelf();

		}

		void DestroySelf()
		{
			if (null != msgBoxObj)
				Destroy(msgBoxObj);

			Destroy(gameObject);
		}
	}

    // 작전 ID 로 해당 EventUI 를 Initialize 해서 생성 시키기.

    #region 공용 작전 UI 생성
    public bool CreateOperationalEvent(int eventIndex)
    {
        // Mission events are searched first, then in-app events, by group index; the first list
        // with a match decides how the window is initialised, and no match in either returns
        // false.
        MissionEvent data = NetDataManager.Instance.ClientEvent.missionevent.Find(X => X.groupidx == eventIndex);
        if ( data != null )
        {
            UI_OperationalEvents ui = this.CreateUI<UI_OperationalEvents>("OperationalEvents", false);
            ui.Initialize(data);

            return true;
        }

        InAppEvent data2 = NetDataManager.Instance.ClientEvent.inAppEvent.Find(X => X.groupidx == eventIndex);
        if ( data2 != null )
        {
            UI_OperationalEvents ui = this.CreateUI<UI_OperationalEvents>("OperationalEvents", false);
            ui.Initialize(data2);

            return true;
        }

        return false;
    }
	#endregion
}
