/*
 * Runs a 3D lobby bookshelf: themes sorted by themeOrder form a row of small books, and dragging,
 * swiping or a focus move scrubs the "AnimBookSlide" clip from one theme to the next, while a big
 * book shows the current theme's stage map once the shelf settles. Awake registers the singleton,
 * sorts theme data and caches animation handles; Start picks the opening theme; Update runs
 * CheckAppearBook once, then routes touch input and focus moves; LateUpdate carries swipe inertia.
 * State is shared through _themeIndex, _isAnimReverse, _bookSlideAniTime, _UpdateThemeFlag and
 * _AnimBookSlideComplete. Much of the sequencing uses Invoke with method names, so methods such as
 * GenerateMapIcon1..6, ShowRoad1..5 and AppearBigBook must keep their names.
 */
using UnityEngine;
using System.Collections;
using ProjectA;
using System.Collections.Generic;

public class UI_BookShelf : MonoBehaviour {
	/// <summary>
	/// StarFullEffect blocks touch input in UpdateInput. AppearBooksMultiple and
	/// StageFullClearEffect set it. ShowCompleteMark1/2 and the normal end of AppearBooksMultiple
	/// set it back to Normal.
	/// </summary>
	public enum Phase
	{
		Normal,
		StarFullEffect,
	}

	//anim trigger names
	private const string _trigger_Appear = "Appear";
	private const string _trigger_CloseR = "CloseR";
	private const string _trigger_CloseL = "CloseL";
	private const string _trigger_OpenFail = "OpenFail";
	private const string _trigger_Recover = "Recover";
	private const string _trigger_Reset = "Reset";
	private const string _trigger_Burn = "Burn";
	/// <summary>
	/// Only CloseBigBook uses this trigger, when it is called with reverse set to true, which
	/// CloseBookShelf does.
	/// </summary>
	private const string _trigger_AppearReverse = "AppearReverse"; //새로 추가된 캐릭터 보여주려고 search 에 들어가는 연출;

	/// <summary>
	/// -1 means no focus target. FocusOnMove sets it and FocusMoveEnd clears it; FocusOnMoveUpdate
	/// keeps stepping until _themeIndex equals it.
	/// </summary>
	private	int _focusThemeIndex = -1;
	public UI_MapSpot prefabMapSpot;
	public GameObject prefabBookTheme;

	public Animation bookAnimation;
	public Animator bookBigAnimator;

	public SkinnedMeshRenderer bookBig;
	public SkinnedMeshRenderer[] leftMeshRendererArray;
	public SkinnedMeshRenderer[] rightMeshRendererArray;
	public TweenShaderColor[] leftTweenShaderColorArray;
	public TweenShaderColor[] rightTweenShaderColorArray;
	public TweenShaderFloat[] leftTweenShaderFloatArray;
	public TweenShaderFloat[] rightTweenShaderFloatArray;
	public Color[] themeColorArray;
	public UI_AnimationEvent bookAnimationEvent;

	private AnimationState _AnimBookSlideState;
	private AnimationClip _AnimBookSlideClip;
	private float _AnimBookSlideLength = 1f;

	private AnimationClip _AnimBigBookApearClip;

	const int ArrayCount = 7;
	private const float BaseRatio = 0.12695312f;
	private const float UsableRatio = 0.7558594f;
	/// <summary>
	/// SetBookCompleteRatio uses FactorRatio, ValidFactor and MinFactor to turn a star ratio into
	/// the shader's _AlphaFactor.
	/// </summary>
	private const float FactorRatio = 0.44f;
	private const float ValidFactor = 0.6f;
	private const float MinFactor = 0.2f;
	private const float MaxFactor = 0.2f;
	/// <summary>
	/// The hashes are computed once per instance. _hash_Appear is also compared with shortNameHash,
	/// a state-name hash, so the big book's Animator state must be named "Appear", just like the
	/// trigger.
	/// </summary>
	private int _hash_Appear = Animator.StringToHash(_trigger_Appear);
	private int _hash_CloseR = Animator.StringToHash(_trigger_CloseR);
	private int _hash_CloseL = Animator.StringToHash(_trigger_CloseL);
	private int _hash_Recover = Animator.StringToHash(_trigger_Recover);
	private int _hash_OpenFail = Animator.StringToHash(_trigger_OpenFail);
	private int _hash_Idle = Animator.StringToHash("Idle");
	private int _hash_Burn = Animator.StringToHash(_trigger_Burn);

	public AnimationClip[] mapIconAnimationClipArray;

	public Transform dummyBook1ThemeUI;
	public Transform dummyBook2ThemeUI;
	public Transform dummyBook1Tag;
	public Transform dummyBook2Tag;
	public Transform dummyBigBookThemeUI;
	private GameObject _bookTheme1;
	private GameObject _bookTheme2;
	private GameObject _bigBookTheme;

	private UI_ImageNumFont _imageNumFontBook1ThemeNum;
	private UI_ImageNumFont _imageNumFontBook2ThemeNum;
	private UI_ImageNumFont _imageNumFontBigBookThemeNum;

	private ThemeDataHandler _themeTable;
	private ThemeData[] _themeDataArray;

	public string[] bookMapNameArray;
	private UI_BookMap _bookMap;

	/// <summary>
	/// When false, UpdateInput ignores every touch. Focus moves and swipes already in progress keep
	/// running.
	/// </summary>
	public bool _touchEnable {get; set;}

	/// <summary>
	/// FastPlayBookSlide sets the slide clip's speed to this value, negated when sliding backwards.
	/// </summary>
	public float fastBookAnimRatio = 8f;
	/// <summary>
	/// This is a normalized-time threshold in CloseBigBook. If the Appear state has not yet passed
	/// it (for example 0.4 of the clip), the big book is simply hidden and no fold clone is
	/// spawned.
	/// </summary>
	public float bigBookAppearTime = 0.4f;
	private float _themeUnlockDelay = 1f;

	public GameObject book1CompleteFx;
	public GameObject book2CompleteFx;

	public float generateMapIconInterval = 0.1f;
	public float generateMapIconDelay = 1f;

	/// <summary>
	/// Slot index in the theme's stageArray of the first stage that gets a map icon. It stays -1
	/// until GenerateMapIcons or GenerateMapIconsMultiple finds one, and roads start from it.
	/// </summary>
	private int _startRoadIndex = -1;
	/// <summary>
	/// Slot whose road ShowRoadN draws with the "new" flag: the road leading to the latest unlocked
	/// stage. _newRoadIndex2 marks the road before an empty slot that precedes it.
	/// </summary>
	private int _newRoadIndex = -1;
	private int _newRoadIndex2 = -1;

	public int _themeIndex {get; set;}

	/// <summary>
	/// True from AppearBigBook, AppearBigBookMultiple or AppearBookImmediately until CloseBigBook.
	/// ThemeFold and CloseBigBook do nothing while it is false, and moveReserveStage waits on it.
	/// </summary>
	public bool isAppearBigBook;

	public float foldBookDestroyTime = 3f;

	/// <summary>
	/// True when the shelf last moved to the previous theme, so the slide plays backwards; false
	/// after a move forward. It decides which small book shows the current theme, whether the fold
	/// clone gets CloseR or CloseL, and which complete effect plays.
	/// </summary>
	private bool _isAnimReverse;
	/// <summary>
	/// Set in CheckAppearBook when the stored FinalThemeId is behind the latest unlocked theme.
	/// UnlockTheme consumes it by focus-moving to that theme.
	/// </summary>
	private bool _themeUnlockReserved;

	public System.Action<int> openBookMapEvent;

	/// <summary>
	/// When true, Awake attaches UI_BookShelf_Dev to this object.
	/// </summary>
	public static bool BookShelfDevelop = false;

	#region Touch & List Vars
	private Vector3 _TouchDownPos = Vector3.zero;
	private Vector3 _TouchPrevPos = Vector3.zero;
	private Vector3 _TouchCurrPos = Vector3.zero;
	/// <summary>
	/// The finger's movement since _TouchPrevPos. The previous sample is only refreshed every
	/// touchDeltaUpdateTime, so this spans up to that window rather than a single frame.
	/// </summary>
	private Vector3 _TouchDelta = Vector3.zero;
	/// <summary>
	/// The down position minus the current position. ProcessTouchUp compares its length with
	/// validClickRange.
	/// </summary>
	private Vector3 _TouchTotalDelta = Vector3.zero;

	private bool _TouchPress;
	private float _TouchDownTime;
	private float _TouchPrevTime;
	private float _TouchCurrTime;
	private float _elapseTime;
	public float touchDeltaUpdateTime = 0.05f;
	/// <summary>
	/// Awake squares validDragRange once into _sqrDragValidRange, so drag detection can compare
	/// sqrMagnitude without a square root.
	/// </summary>
	public float validClickRange = 50f;
	public float validDragRange = 5f;
	/// <summary>
	/// DragUpdate clamps one third of the delta length into this range. A 6 px delta gives speed 2;
	/// a 12 px delta gives 4, clamped to 2.7.
	/// </summary>
	public Vector2 dragSpeedLimit = new Vector2(0, 2.7f);
	/// <summary>
	/// UpdateSwping and UpdateThemeBookPlay clamp the swipe velocity magnitude into this range
	/// before using it as a speed.
	/// </summary>
	public Vector2 swipeSpeedLimit = new Vector2(0.5f, 4);
	public float swipeSpringStrength = 3f;
	public float swipeSensitivity = 0.01f;
	/// <summary>
	/// DragEnd starts a swipe only when the last _TouchDelta is at least this many pixels long.
	/// Otherwise the slide settles at its current position.
	/// </summary>
	public float swipeSpeed = 200f;
	/// <summary>
	/// FocusOnMoveUpdate uses speed = themesLeft / focusMoveLength * focusMovePower + 1. With 5
	/// themes left, 5 / 25 * 12 + 1 = 3.4, which is then clamped to focusMoveSpeedLimit.
	/// </summary>
	public float focusMoveLength = 25f;
	public float focusMovePower = 12f;
	public Vector2 focusMoveSpeedLimit = new Vector2(1f, 10f);

	private bool _dragEnable;
	private bool _isDragging;
	private bool _isSwiping;
	/// <summary>
	/// True once the slide clip has reached its end in the current direction. DragAcc and
	/// StartSwpingTheme stop at the first or last theme only while this is true, so a slide already
	/// underway can still finish.
	/// </summary>
	private bool _AnimBookSlideComplete = true;
	/// <summary>
	/// When true, the next DragAcc step first commits the theme change (UpdateTheme to the
	/// neighbour) and then scrubs. It is set again each time a scrub reaches the clip end, so a
	/// continued drag moves on one more theme.
	/// </summary>
	private bool _UpdateThemeFlag;
	/// <summary>
	/// Seconds into the AnimBookSlide clip while it is sampled by hand. A forward slide runs from 0
	/// to the clip length and a backward slide from the length to 0; a finished slide is stored as
	/// the opposite end.
	/// </summary>
	private float _bookSlideAniTime;
	
	private float _sqrDragValidRange;
	private EBookShelfDragDir _bookShelfDragDir;
	private Vector3 _swipeVelocity = Vector3.zero;
	private bool _focusOnMove;
	private System.Action _focuseMoveFinishListener = null;

	public System.Action OnStageEnterListener;
	public System.Action themeFoldListener;
	#endregion
	/// <summary>
	/// Awake keeps the first instance. Any later one destroys only its own component and returns
	/// before the rest of the setup runs.
	/// </summary>
	private static UI_BookShelf _instance = null;
	public static UI_BookShelf Instance {
		get {
			return _instance;
		}
	}

	public static bool IsExistInstance()
	{
		if(UI_BookShelf.Instance != null){

			return true;
		}
		
		return false;
	}

	private Texture2D _normalBookDiffuse;
	private Texture2D _burnBookDiffuse;

	private UISprite _bookTheme1Complete;
	private UISprite _bookTheme2Complete;
	private UISprite _bigBookThemeComplete;

	/// <summary>
	/// The order matters here: SortThemeData must fill _themeDataArray before Start indexes it, and
	/// the slide state is fetched after Sample so its time and speed can be preset to 1.
	/// </summary>
	void Awake() {
		if(_instance != null) {
			Destroy(this);
			return;
		}else{
			_instance = this;
		}

		Singleton<PlayDataManager>.Instance.EnableAddClearData = false;

		_themeTable = Singleton<GameDataManager>.Instance.ThemeTable;

		// These animation events keep _AnimBookSlideComplete in step with clip playback when the
		// slide is played rather than scrubbed.
		bookAnimationEvent.OnEventStart += new UI_AnimationEvent.AnimationEvent(SlideAnimationStart);
		bookAnimationEvent.OnEventComplete += new UI_AnimationEvent.AnimationEvent(SlideAnimationComplete);

		SortThemeData();

		// 지정 애니메이션 상태로 전환하여 액션을 토대로 변수를 설정 할 수 있도록 샘플링
		bookAnimation.Sample();

		_touchEnable = true;


		// The state, clip and length are cached because DragAcc samples the clip directly every
		// frame and treats this length as the end of the slide.
		_AnimBookSlideState = bookAnimation["AnimBookSlide"];
		_AnimBookSlideClip = bookAnimation["AnimBookSlide"].clip;
		_AnimBookSlideLength = bookAnimation["AnimBookSlide"].length;
		_AnimBookSlideState.normalizedSpeed = 1f;
		_AnimBookSlideState.time = 1f;

		_sqrDragValidRange = validDragRange * validDragRange;

		initTextureInfo();
		InitTweenShader();

		// The clip is looked up by its exact name among the controller's clips. CloseBigBook
		// samples it at time 0 to rewind the big book, so the controller needs a clip with that
		// name.
		foreach (var clip in bookBigAnimator.runtimeAnimatorController.animationClips)
		{
			if (clip.name.Equals("AnimBigBookApear")) {
				_AnimBigBookApearClip = clip;
				break;
			}
		}

		if (BookShelfDevelop == true) {
			gameObject.AddComponent<UI_BookShelf_Dev>();
		}
	}

	/// <summary>
	/// Replaces the inspector arrays with the TweenShaderColor and TweenShaderFloat found on each
	/// left and right renderer, so every renderer needs both components. All tweens start from the
	/// last themeColorArray entry and alpha 0; their "to" values are set per theme in
	/// UpdateThemeBooks and UpdateThemeCompleteRatio.
	/// </summary>
	void InitTweenShader()
	{
		Color colorMes = themeColorArray[themeColorArray.Length-1];

		leftTweenShaderColorArray = new TweenShaderColor[leftMeshRendererArray.Length];
		rightTweenShaderColorArray = new TweenShaderColor[rightMeshRendererArray.Length];
		leftTweenShaderFloatArray = new TweenShaderFloat[leftMeshRendererArray.Length];
		rightTweenShaderFloatArray = new TweenShaderFloat[rightMeshRendererArray.Length];

		for (int i = 0; i < leftTweenShaderColorArray.Length; i++)
		{
			leftTweenShaderColorArray[i] = leftMeshRendererArray[i].GetComponent<TweenShaderColor>();
			leftTweenShaderFloatArray[i] = leftMeshRendererArray[i].GetComponent<TweenShaderFloat>();
			leftTweenShaderColorArray[i].from = colorMes;
			leftTweenShaderFloatArray[i].from = 0f;
		}

		for (int i = 0; i < rightTweenShaderColorArray.Length; i++)
		{
			rightTweenShaderColorArray[i] = rightMeshRendererArray[i].GetComponent<TweenShaderColor>();
			rightTweenShaderFloatArray[i] = rightMeshRendererArray[i].GetComponent<TweenShaderFloat>();
			rightTweenShaderColorArray[i].from = colorMes;
			rightTweenShaderFloatArray[i].from = 0f;
		}
	}

	/// <summary>
	/// Caches the main texture of the first Renderer under the big book's animator.
	/// </summary>
	void initTextureInfo() {
		Renderer bookAnimatorRenderer = bookBigAnimator.transform.GetComponentInChildren<Renderer> ();
		_normalBookDiffuse = bookAnimatorRenderer.material.GetTexture ("_MainTex") as Texture2D;
	}

	/// <summary>
	/// _lastUnlockedThemeIndex must be set before InitTheme, because AssignCurrentTheme clamps with
	/// it. It is the owning theme's id minus 1; for example, a latest stage in theme id 3 gives 2,
	/// and a saved theme index of 4 is then clamped to 2.
	/// </summary>
	void Start() {
		if (Singleton<PlayDataManager>.Instance.LatestUnlockedStage != null) {
			ThemeData clearedThemeData = GetThemeDataByOwnedStageId (Singleton<PlayDataManager>.Instance.LatestUnlockedStage.stageGuid);  
			_lastUnlockedThemeIndex = clearedThemeData.id - 1;
		} else {
			_lastUnlockedThemeIndex = 0;
		}

		_themeIndex = GetThemeIndexByID (Singleton<PlayDataManager>.Instance.CurrentThemeID);
		_themeIndex = Mathf.Clamp (_themeIndex, 0, _lastUnlockedThemeIndex); //일단 막아두자.			
		InitTheme ();
		UpdateThemeAppearance ();

		// A pending scenario entry is handled by moveReserveStage. Update skips CheckAppearBook
		// and touch input while this flag stays true.
		if(Singleton<PlayDataManager>.Instance.ReserveScenarionEnter)
		{
			StartCoroutine(moveReserveStage());			
		}

		// Outside lobby game mode, Start returns before resetting the book colours and subscribing
		// to mode changes. OnDestroy mirrors this check when it unsubscribes.
		var gmlobby = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
		if (null == gmlobby) {
			return;
		}

		ApplyBookColors (false);
		gmlobby.OnEnterLobbyEventListener += OnModeChange;
	}

	/// <summary>
	/// Covers the screen with BlackAlpha_Transparency, moves the shelf to the reserved stage's
	/// theme if needed, waits until the big book's Appear state has finished, then selects that
	/// stage's map pin. The reservation flags are cleared at the end in every case, even when
	/// either theme lookup fails.
	/// </summary>
	IEnumerator moveReserveStage()
	{
		if (Singleton<PlayDataManager>.Instance.ReserveScenarionEnter == false) {
			yield break;
		}
		
		ThemeData reservethemeData = GetThemeDataByOwnedStageId (Singleton<PlayDataManager>.Instance.ReserveScenarioStageID); // 있는지 없는지에 대한부분 방어코드
		ThemeData prethemeData = GetThemeDataByOwnedStageId (Singleton<PlayDataManager>.Instance.ScenarioBeginStageId);
		
		if(prethemeData != null && reservethemeData != null)
		{
			Singleton<UIManager>.Instance.CreateUI("BlackAlpha_Transparency", false, true);	

			// 테마가 틀리면
			if(prethemeData.id != reservethemeData.id)
			{			
				yield return new WaitForSeconds(0.5f);

				// The theme index is id minus 1. FocusOnMoveUpdate keeps running while the
				// reservation blocks other input; when it arrives it settles the slide, and
				// ThemeChanged schedules AppearBigBook.
				FocusOnMove(reservethemeData.id-1);
								
				while(this._themeIndex != (reservethemeData.id-1))
				{
					yield return null;
				}
			}
			else
			{
				// With the same theme, clearing the flag right away lets Update run
				// CheckAppearBook, which opens the big book that the following loops wait for.
				Singleton<PlayDataManager>.Instance.ReserveScenarionEnter = false;
			}

			while(isAppearBigBook == false)
			{
				yield return null;
			}

			// Waits for the Animator to actually enter the Appear state, then for its normalized
			// time to reach 1, so the map is fully open before a pin is selected.
			while(bookBigAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash != _hash_Appear)
			{
				yield return null;
			}

			while(bookBigAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
			{
				yield return null;
			}
			
			UI_MapSpot mapSpot = null;

			// Polls findMapSpot every frame because the icons are created by delayed Invokes. The
			// loop has no time limit.
			while(mapSpot == null)
			{
				mapSpot = _bookMap.findMapSpot (Singleton<PlayDataManager>.Instance.ReserveScenarioStageID);
			
				yield return null;
			}

			mapSpot.OnSelectPin();

			Singleton<UIManager>.Instance.DestroyUI ("BlackAlpha_Transparency");
		}

		Singleton<PlayDataManager>.Instance.ReserveScenarionEnter = false;
		Singleton<PlayDataManager>.Instance.ReserveScenarioStageID = 0;
	}


	/// <summary>
	/// AssignCurrentTheme must run first to set _themeIndex. GenerateBookTheme must run before
	/// SetThemeUI, because it finds the number labels that SetThemeUI writes into.
	/// </summary>
	void InitTheme() {
		_themeUnlockReserved = false;
		AssignCurrentTheme();
		GenerateBookTheme();
		SetThemeUI(_imageNumFontBigBookThemeNum);
		_bigBookTheme.SetActive(false);

		// Starting in reverse orientation makes the first UpdateThemeAppearance put the current
		// theme on the left small book and the next theme on the right.
		_isAnimReverse = true;
	}

	/// <summary>
	/// Picks _themeIndex and the PlayDataManager current theme. A new unlock goes to the stored
	/// FinalThemeId (0 is replaced by 1 and saved). A return from a stage goes to that stage's
	/// theme, capped at _lastUnlockedThemeIndex. With no unlocked stage the first theme is used;
	/// otherwise the theme of the latest unlocked stage.
	/// </summary>
	void AssignCurrentTheme() {
		int finalThemeId = PlayerPrefs.GetInt("FinalThemeId", 0);
		if(finalThemeId == 0) {
			finalThemeId = 1;
			PlayerPrefs.SetInt("FinalThemeId", finalThemeId);
		}

		if(Singleton<PlayDataManager>.Instance.NewThemeUnlocked){
			_themeIndex = GetThemeIndexByID(finalThemeId);
			ThemeData nextTheme = _themeDataArray[_themeIndex];
			Singleton<PlayDataManager>.Instance.SetCurrentTheme(nextTheme.id);
		}
		else {
			if(Singleton<PlayDataManager>.Instance.ScenarioBeginStageId != 0) {
				int stageId = Singleton<PlayDataManager>.Instance.ScenarioBeginStageId;
				
				// When several stage results are queued, the first played stage decides the theme
				// instead of ScenarioBeginStageId.
				if(Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList.Count != 0)
				{				
					stageId = Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList[0].stageId;
				}

				ThemeData tempThemeData = GetThemeDataByOwnedStageId(stageId);
				_themeIndex = GetThemeIndexByID(tempThemeData.id);
				_themeIndex = Mathf.Clamp(_themeIndex, 0, _lastUnlockedThemeIndex);
				Singleton<PlayDataManager>.Instance.SetCurrentTheme(tempThemeData.id);
			}
			else if(Singleton<PlayDataManager>.Instance.LatestUnlockedStage == null) {
				Singleton<PlayDataManager>.Instance.SetCurrentTheme(1);
				_themeIndex = 0;
			}
			else {
				ThemeData tempThemeData = GetThemeDataByOwnedStageId(Singleton<PlayDataManager>.Instance.LatestUnlockedStage.stageGuid);
				Singleton<PlayDataManager>.Instance.SetCurrentTheme(tempThemeData.id);
				_themeIndex = GetThemeIndexByID(tempThemeData.id);
			}
		}
	}

	/// <summary>
	/// Creates three copies of prefabBookTheme under the left, right and big book anchors at scale
	/// 0.0025. Only direct children named "ImageBookCompleteMark" and "ThemeNum" are searched, so a
	/// label missing from the prefab leaves its field null.
	/// </summary>
	void GenerateBookTheme() {
		//1 age
		_bookTheme1 = Instantiate (prefabBookTheme) as GameObject;

		Transform tempTrans = _bookTheme1.transform;
		tempTrans.parent = dummyBook1ThemeUI;
		tempTrans.localPosition = Vector3.zero;
		tempTrans.localEulerAngles = Vector3.zero;
		tempTrans.localScale = new Vector3 (0.0025f, 0.0025f, 0.0025f);

		int count = tempTrans.childCount;
		for (int i = 0; i < count; i++) 
		{
			Transform child = tempTrans.GetChild(i);

			if(child.name.Equals("ImageBookCompleteMark"))
			{
				_bookTheme1Complete = child.GetComponent<UISprite>();
			}
			else if(child.name.Equals("ThemeNum"))
			{
				Transform imageNumFont = child.FindChild("ImageNumFont");
				if(imageNumFont)
				{
					_imageNumFontBook1ThemeNum = imageNumFont.GetComponent<UI_ImageNumFont>();
				}
			}
		}

		//2age
		_bookTheme2 = Instantiate (prefabBookTheme) as GameObject;
		
		tempTrans = _bookTheme2.transform;
		tempTrans.parent = dummyBook2ThemeUI;
		tempTrans.localPosition = Vector3.zero;
		tempTrans.localEulerAngles = Vector3.zero;
		tempTrans.localScale = new Vector3 (0.0025f, 0.0025f, 0.0025f);
		
		count = tempTrans.childCount;
		for (int i = 0; i < count; i++) 
		{
			Transform child = tempTrans.GetChild(i);

			if(child.name.Equals("ImageBookCompleteMark"))
			{
				_bookTheme2Complete = child.GetComponent<UISprite>();
			}
			else if(child.name.Equals("ThemeNum"))
			{
				Transform imageNumFont = child.FindChild("ImageNumFont");
				if(imageNumFont)
				{
					_imageNumFontBook2ThemeNum = imageNumFont.GetComponent<UI_ImageNumFont>();
				}
			}
		}

		//3age
		_bigBookTheme = Instantiate (prefabBookTheme) as GameObject;
		
		tempTrans = _bigBookTheme.transform;
		tempTrans.parent = dummyBigBookThemeUI;
		tempTrans.localPosition = Vector3.zero;
		tempTrans.localEulerAngles = Vector3.zero;
		tempTrans.localScale = new Vector3 (0.0025f, 0.0025f, 0.0025f);
		
		count = tempTrans.childCount;
		for (int i = 0; i < count; i++) 
		{
			Transform child = tempTrans.GetChild(i);
			
			if(child.name.Equals("ImageBookCompleteMark"))
			{
				_bigBookThemeComplete = child.GetComponent<UISprite>();
			}
			else if(child.name.Equals("ThemeNum"))
			{
				Transform imageNumFont = child.FindChild("ImageNumFont");
				if(imageNumFont)
				{
					_imageNumFontBigBookThemeNum = imageNumFont.GetComponent<UI_ImageNumFont>();
				}
			}
		}
	}

	void SetThemeUI(UI_ImageNumFont themeNum) {
		SetThemeUI(themeNum, _themeIndex);
	}

	UISprite GenerateThemeNum(UISprite prefab)
	{
		UISprite clone = Instantiate(prefab) as UISprite;
		
		clone.transform.parent = prefab.transform.parent;
		clone.transform.localScale = prefab.transform.localScale;
		clone.transform.localEulerAngles = prefab.transform.localEulerAngles;
		
		return clone;
	}

	/// <summary>
	/// The book label shows the theme's themeOrder, not its id.
	/// </summary>
	void SetThemeUI(UI_ImageNumFont themeNum, int themeIndex) {
		int num = _themeDataArray[themeIndex].themeOrder;
		themeNum.CreateImageNumber(num, themeNum.transform, ESFormatType.Default, true);
	}
	
	/// <summary>
	/// Staggers the intro: the centre book starts after 0.1 s and the big book after 0.4 s.
	/// </summary>
	void AppearBooks() {
		Invoke("AppearCenterBook", 0.1f);
		Invoke("AppearBigBook", 0.4f);
	}

	private const int MAP_ICON_COUNT = 6; 

	void AppearBooksImmediately() {
		AppearBookImmediately (_themeDataArray[_themeIndex].id);
	}

	/// <summary>
	/// Shows the given theme with no intro. AnimBookAppear is set to its end with speed 0, and
	/// CrossFadeInFixedTime with a zero transition and fixed time 100 jumps the big book deep into
	/// its Appear state. Icons and roads are built with immediately set to true.
	/// </summary>
	void AppearBookImmediately(int themeId) {
		ApplyBookColors (true);

		isAppearBigBook = true;

		_themeIndex = GetThemeIndexByID (themeId);

		ResetMap ();

		bookAnimation ["AnimBookAppear"].time = bookAnimation ["AnimBookAppear"].length;
		bookAnimation ["AnimBookAppear"].speed = 0;
		bookAnimation.Play ("AnimBookAppear");
		ThemeData themeData = _themeDataArray [_themeIndex];
		// The map prefab is picked by the theme's background value as an index into
		// bookMapNameArray.
		GameObject bookMapPrefab = Util.ResourceLoad<GameObject> (Singleton<GameFramework>.Instance.GetResourceType (), "1.Prefabs/5.UI/ScenarioLobby/" + bookMapNameArray [themeData.background]);
		var map = Instantiate (bookMapPrefab);
		
		_bookMap = map.GetComponent<UI_BookMap> ();
		_bookMap.transform.parent = transform;
		_bookMap.transform.localPosition = Vector3.zero;
        _bookMap.AppearImmediately();

        _bigBookTheme.SetActive(true);
        bookBigAnimator.gameObject.SetActive(true);
		bookBigAnimator.CrossFadeInFixedTime (_hash_Appear, 0, 0, 100);

		if(Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList.Count != 0)
		{
			GenerateMapIconsMultiple (true);
		}
		else
		{
			GenerateMapIcons (true);
		}

		ThemeData tempThemeData = GetThemeDataByOwnedStageId (Singleton<PlayDataManager>.Instance.ScenarioBeginStageId);
		Singleton<PlayDataManager>.Instance.SetCurrentTheme(tempThemeData.id);
	}

	void GenerateMapIcons() {
		GenerateMapIcons (false);
	}

	/// <summary>
	/// Walks the current theme's stageArray. It skips id 0 and stages whose spotImagePath is empty
	/// or "None". For each shown slot it looks ahead past zero slots and, if that next stage is
	/// unlocked, records it in _finalOpenedStageIndex. For [101, 0, 103], slot 0 looks ahead to
	/// slot 2, so 103 being unlocked gives 2.
	/// </summary>
	void GenerateMapIcons(bool immediately) {


		Singleton<FileLogManager>.Instance.WriteLog( FileLogName.NoticeFlow.ToString(), "GenerateMapIcons, immediately: " + immediately  );

		// Listeners get the theme id before any icon is created.
		if(openBookMapEvent != null)
		{
			ThemeData themeData = GetCurrentThemeData();
			if(themeData != null)
			{
				openBookMapEvent(themeData.id);
			}
		}

		// Cancels icons still pending from an earlier call, so a repeated call does not create
		// them twice.
		CancelInvoke ("GenerateMapIcon1");
		CancelInvoke ("GenerateMapIcon2");
		CancelInvoke ("GenerateMapIcon3");
		CancelInvoke ("GenerateMapIcon4");
		CancelInvoke ("GenerateMapIcon5");
		CancelInvoke ("GenerateMapIcon6");

		float delayTotal = 0f;

		ThemeData data = _themeDataArray[_themeIndex];
		_finalOpenedStageIndex = 0;


		_startRoadIndex = -1;

		int addIndex = 1;
		
		for (int i = 0; i < data.stageArray.Length; i++) {	
			addIndex = 1;
			if(data.stageArray[i] == 0)
			{//null
				continue;
			}
			
			StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(data.stageArray[i]);		

			if(stageData.spotImagePath.Length == 0)
			{//`라는 문자열일 경우
				continue;
			}

			if(stageData.spotImagePath.Equals("None"))
			{
				continue;
			}

			
			if(_startRoadIndex == -1){
				_startRoadIndex = i;
			}

			if(i + addIndex < data.stageArray.Length)
			{
				if(data.stageArray[i+addIndex] == 0)
				{
					// Advances addIndex while the looked-ahead slot is zero, and stops when the
					// next step would pass the last slot.
					for(;data.stageArray[i+addIndex] == 0;addIndex++)
					{
						if((i+addIndex+1) >= data.stageArray.Length)
						{
							break;
						}
					}
				}
			
				if(Singleton<PlayDataManager>.Instance.IsUnlockedStage(data.stageArray[i+addIndex]))
				{
					_finalOpenedStageIndex = (i+addIndex);
				}
			}		

			if(immediately == true)
			{
								
				// 마지막게 해금됬을때 이팩트틈을 남겨 둬야겠지.				
				cUnlockedStageInfo unlockedStageInfo = Singleton<PlayDataManager>.Instance.LatestUnlockedStage;	
				// The latest unlocked stage that has never been cleared (bestClearingTypeEver at
				// or below 0) gets the extra flag for its reveal effect; every other icon is
				// created plainly.
				if(unlockedStageInfo != null &&  unlockedStageInfo.bestClearingTypeEver <= 0 && unlockedStageInfo.stageGuid.Equals(stageData.id) == true)
				{
					_bookMap.GenerateMapIcon(_themeDataArray[_themeIndex], i, true, true);					
				}
				else
				{
					
					_bookMap.GenerateMapIcon(_themeDataArray[_themeIndex], i, true);
				}
			}
			else
			{
                //GenerateMapIcon 의 인덱스는 1부터 시작(사실 0부터 시작)
				Invoke ("GenerateMapIcon" + (i + 1), delayTotal);
				// Each shown icon is delayed by one more interval: 0, 0.1, 0.2 s and so on with
				// the default of 0.1.
				delayTotal += generateMapIconInterval;
			}
		}
		
		if(immediately) {
			ShowRoads(true);
		}
		else {
			// In animated mode roads start 0.4 s after the icons begin.
			Invoke ("ShowRoads", 0.4f);
		}
	}

	void GenerateMapIconsMultiple() {
		GenerateMapIconsMultiple (false);
	}
	
	/// <summary>
	/// Same scan as GenerateMapIcons. Here, stages with a new record in _clearStageDataList get
	/// GenerateMapIconMultiple with that record. In animated mode they are created at once with the
	/// interval passed on, and delayTotal still grows for them. ExecuteNoticeFlowUpdate is
	/// scheduled after the last icon's delay, plus 0.4 s in animated mode.
	/// </summary>
	void GenerateMapIconsMultiple(bool immediately) {


		Singleton<FileLogManager>.Instance.WriteLog( FileLogName.NoticeFlow.ToString(), "GenerateMapIconsMultiple, immediately: " + immediately  );

		if(openBookMapEvent != null)
		{
			ThemeData themeData = GetCurrentThemeData();
			if(themeData != null)
			{
				openBookMapEvent(themeData.id);
			}
		}


		CancelInvoke ("GenerateMapIcon1");
		CancelInvoke ("GenerateMapIcon2");
		CancelInvoke ("GenerateMapIcon3");
		CancelInvoke ("GenerateMapIcon4");
		CancelInvoke ("GenerateMapIcon5");
		CancelInvoke ("GenerateMapIcon6");

		float delayTotal = 0f;
		
		ThemeData data = _themeDataArray[_themeIndex];
		_finalOpenedStageIndex = 0;
		
		
		_startRoadIndex = -1;
		
		int addIndex = 1;
		
		for (int i = 0; i < data.stageArray.Length; i++) {	
			addIndex = 1;
			if(data.stageArray[i] == 0)
			{//null
				continue;
			}
			
			StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(data.stageArray[i]);		
			
			if(stageData.spotImagePath.Length == 0)
			{//`라는 문자열일 경우
				continue;
			}
			
			if(stageData.spotImagePath.Equals("None"))
			{
				continue;
			}
					
			if(_startRoadIndex == -1){
				_startRoadIndex = i;
			}
			
			if(i + addIndex < data.stageArray.Length)
			{
				if(data.stageArray[i+addIndex] == 0)
				{
					for(;data.stageArray[i+addIndex] == 0;addIndex++)
					{
						if((i+addIndex+1) >= data.stageArray.Length)
						{
							break;
						}
					}
				}
				
				if(Singleton<PlayDataManager>.Instance.IsUnlockedStage(data.stageArray[i+addIndex]))
				{
					_finalOpenedStageIndex = (i+addIndex);
				}
			}		
			
			if(immediately == true)
			{
				
				// 마지막게 해금됬을때 이팩트틈을 남겨 둬야겠지.				
				cUnlockedStageInfo unlockedStageInfo = Singleton<PlayDataManager>.Instance.LatestUnlockedStage;	

				if(unlockedStageInfo != null &&  unlockedStageInfo.bestClearingTypeEver <= 0 && unlockedStageInfo.stageGuid.Equals(stageData.id) == true)
				{
					// GetClearStageDataByStageId returns null for stages with no record in this
					// run, and that null is passed on.
					_bookMap.GenerateMapIconMultiple(_themeDataArray[_themeIndex], i, true, GetClearStageDataByStageId(_themeDataArray[_themeIndex].stageArray[i]));
				}				
				else
				{
					_bookMap.GenerateMapIconMultiple(_themeDataArray[_themeIndex], i, false, GetClearStageDataByStageId(_themeDataArray[_themeIndex].stageArray[i]));					
				}
			}
			else
			{
				if(_clearStageDataList.Count != 0)
				{				
					int clearStageIndex = GetClearStageDataIndexByStageId(_themeDataArray[_themeIndex].stageArray[i]);				
					if(clearStageIndex != -1)
					{					
						_bookMap.GenerateMapIconMultiple(_themeDataArray[_themeIndex], i, false, _clearStageDataList[clearStageIndex], generateMapIconInterval);
						delayTotal += generateMapIconInterval;

						continue;
					}
				}
				
				Invoke ("GenerateMapIcon" + (i + 1), delayTotal);
				delayTotal += generateMapIconInterval;

			}
		}

		Singleton<FileLogManager>.Instance.WriteLog( FileLogName.NoticeFlow.ToString(), "GenerateMapIconsMultiple Almost End, immediately: " + immediately  );
		
		if(immediately) 
		{
			ShowRoads(true);
			Invoke ("ExecuteNoticeFlowUpdate", delayTotal);

			Singleton<FileLogManager>.Instance.WriteLog( FileLogName.NoticeFlow.ToString(), "Invoke ExecuteNoticeFlowUpdate delayTime: " + delayTotal  );
		}
		else 
		{
			Invoke ("ShowRoads", 0.4f);
			Invoke ("ExecuteNoticeFlowUpdate", delayTotal + 0.4f);


			Singleton<FileLogManager>.Instance.WriteLog( FileLogName.NoticeFlow.ToString(), "Invoke ExecuteNoticeFlowUpdate delayTime: " + delayTotal  );
		}
	}

	/// <summary>
	/// Called once all icons are due, so UI_MapSpot can finish its last-stage notice.
	/// </summary>
	void ExecuteNoticeFlowUpdate()
	{

		Singleton<FileLogManager>.Instance.WriteLog( FileLogName.NoticeFlow.ToString(), "ExecuteNoticeFlowUpdate() called"  );
		UI_MapSpot.DoneNoticeLastStage();
	}

	/// <summary>
	/// Returns null only when _themeIndex is -1.
	/// </summary>
	public ThemeData GetCurrentThemeData() {
		if(_themeIndex == -1)
			return null;

		return _themeDataArray[_themeIndex];
	}

	/// <summary>
	/// Works in themeOrder sequence. Returns null when the id is not found or is the last theme.
	/// </summary>
	public ThemeData GetNextTheme(int themeId) {
		for(int i=0; i<_themeDataArray.Length; ++i) {
			if(_themeDataArray[i].id == themeId) {
				if(i+1 < _themeDataArray.Length)
					return _themeDataArray[i+1];
				else
					return null;
			}
				
		}
		return null;
	}

	/// <summary>
	/// Linear search that returns the first record for the stage, or null.
	/// </summary>
	private MultipleClearStageData GetClearStageDataByStageId(int stageId)
	{
		for (int i = 0; i < _clearStageDataList.Count; i++)
		{
			if (stageId == _clearStageDataList[i].stageId)
			{
				return _clearStageDataList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Same search, returning the list position or -1.
	/// </summary>
	private int GetClearStageDataIndexByStageId(int stageId)
	{
		for (int i = 0; i < _clearStageDataList.Count; i++)
		{
			if (stageId == _clearStageDataList[i].stageId)
			{
				return i;
			}
		}
		
		return -1;
	}

	/// <summary>
	/// GenerateMapIcon1 to GenerateMapIcon6 exist because Invoke cannot pass arguments;
	/// GenerateMapIconN builds slot N-1.
	/// </summary>
	void GenerateMapIcon1() {
		GenerateBookMapIcon (0);
	}

	void GenerateMapIcon2() {
		GenerateBookMapIcon (1);
	}

	void GenerateMapIcon3() {
		GenerateBookMapIcon (2);
	}

	void GenerateMapIcon4() {
		GenerateBookMapIcon (3);
	}

	void GenerateMapIcon5() {
		GenerateBookMapIcon (4);
	}

	void GenerateMapIcon6() {
		GenerateBookMapIcon (5);
	}

	/// <summary>
	/// Uses the record-aware icon when the slot's stage has a new record in this run; otherwise
	/// builds a plain icon.
	/// </summary>
	void GenerateBookMapIcon(int index)
	{
		if(_clearStageDataList.Count != 0)
		{

			int clearStageIndex = GetClearStageDataIndexByStageId(_themeDataArray [_themeIndex].stageArray [index]);
			if(clearStageIndex != -1)
			{
				_bookMap.GenerateMapIconMultiple (_themeDataArray[_themeIndex], index, false, _clearStageDataList[clearStageIndex]);
			}
			else
			{
				_bookMap.GenerateMapIcon (_themeDataArray[_themeIndex], index, false);
			}

		}
		else
		{		
			_bookMap.GenerateMapIcon (_themeDataArray[_themeIndex], index, false);
		}
	}

	void ShowRoads() {
		ShowRoads (false);
	}


	/// <summary>
	/// Road i joins slot i to slot i+1, for i from _startRoadIndex to _finalOpenedStageIndex - 1.
	/// It returns early when no further stage is open or there is no latest unlocked stage. In
	/// immediate mode, older roads appear at once. The road into the latest unlocked stage is
	/// animated after showNewRoadDelay; when an empty slot comes right before it, the road before
	/// the gap is animated first and the final one 1 s later.
	/// </summary>
	void ShowRoads(bool immediately) {
		CancelInvoke("ShowRoad1");
		CancelInvoke("ShowRoad2");
		CancelInvoke("ShowRoad3");
		CancelInvoke("ShowRoad4");
		CancelInvoke("ShowRoad5");

		_newRoadIndex = -1;
		_newRoadIndex2 = -1;

		if(_startRoadIndex == _finalOpenedStageIndex)
			return;		

		float delayTotal = 0f;
		float delayTotalNext = 0f;

		ThemeData data = _themeDataArray [_themeIndex];
		cUnlockedStageInfo unlockedStageData = Singleton<PlayDataManager>.Instance.LatestUnlockedStage;	

		if(unlockedStageData == null || data == null || null == _bookMap) {
			return;
		}

		if (immediately) {
			for (int i=_startRoadIndex; i <= _finalOpenedStageIndex - 1; ++i) {
				// 연출해야할 아이콘들 마지막부분.
				if(i == _finalOpenedStageIndex - 1 && unlockedStageData != null && unlockedStageData.stageGuid.Equals(data.stageArray[i + 1])) {
					_newRoadIndex = i;
					Invoke("ShowRoad" + (i + 1), _bookMap.showNewRoadDelay + delayTotalNext);					
				}
				else if( i == _finalOpenedStageIndex - 2 && data.stageArray[i+1] == 0)
				{					
					Invoke("ShowRoad" + (i + 1), _bookMap.showNewRoadDelay + delayTotalNext);
					_newRoadIndex2 = i;
					delayTotalNext += 1;
				}
				else {					
					_bookMap.ShowRoad(i, false);
				}
			}
		}
		else {
			for (int i=_startRoadIndex; i <= _finalOpenedStageIndex - 1; ++i) {
				Invoke("ShowRoad" + (i + 1), delayTotal);
				delayTotal += _bookMap.GetShowMapIconSpeed(i+1);
			}
		}

		// If there is no road into the latest stage, the road before the gap is shown plainly and
		// its scheduled animation is cancelled.
		if(_newRoadIndex == -1)
		{
			if(_newRoadIndex2 != -1)
			{
				_bookMap.ShowRoad(_newRoadIndex2, false);

				CancelInvoke("ShowRoad" + (_newRoadIndex2 + 1));
			}

			_newRoadIndex2 = -1;
		}
	}

	/// <summary>
	/// The ShowRoadN wrappers exist for Invoke. They flag the road as new when it matches either
	/// marked index, and only roads 0 to 4 have a wrapper.
	/// </summary>
	void ShowRoad1() {
		_bookMap.ShowRoad (0, _newRoadIndex == 0 || 0 == _newRoadIndex2);
	}

	void ShowRoad2() {
		_bookMap.ShowRoad (1, _newRoadIndex == 1 || 1 == _newRoadIndex2);
	}

	void ShowRoad3() {
		_bookMap.ShowRoad (2, _newRoadIndex == 2 || 2 == _newRoadIndex2);
	}

	void ShowRoad4() {
		_bookMap.ShowRoad (3, _newRoadIndex == 3 || 3 == _newRoadIndex2);
	}

	void ShowRoad5() {
		_bookMap.ShowRoad (4, _newRoadIndex == 4 || 4 == _newRoadIndex2);
	}

	/// <summary>
	/// Returns the position in the themeOrder-sorted array, or -1. Several callers index
	/// _themeDataArray with the result directly.
	/// </summary>
	int GetThemeIndexByID(int themeID) {
		for (int i=0; i < _themeDataArray.Length; ++i) {
			if(_themeDataArray[i].id == themeID) {
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Returns the first theme whose HasStageID matches, or null.
	/// </summary>
	public ThemeData GetThemeDataByOwnedStageId(int stageId) {
		foreach(ThemeData i in _themeDataArray) {
			if(i.HasStageID(stageId)) {
				return i;
			}
		}
		return null;
	}

	/// <summary>
	/// Cancels pending icon and road calls before destroying the map, so no delayed call runs on
	/// the old map. After Destroy completes, Unity's equality check makes _bookMap compare equal to
	/// null.
	/// </summary>
	void ResetMap() {
		CancelShowRoad ();
		CancelGenerateMapIcon ();

		if(null != _bookMap) {
			_bookMap.RemoveMapIcons();
			Destroy(_bookMap.gameObject);
		}
	}

	void CancelGenerateMapIcon() {
		CancelInvoke ("GenerateMapIcon1");
		CancelInvoke ("GenerateMapIcon2");
		CancelInvoke ("GenerateMapIcon3");
		CancelInvoke ("GenerateMapIcon4");
		CancelInvoke ("GenerateMapIcon5");
		CancelInvoke ("GenerateMapIcon6");
		CancelInvoke ("GenerateMapIcons");
	}
	
	void CancelShowRoad() {
		CancelInvoke ("ShowRoads");
		CancelInvoke ("ShowRoad1");
		CancelInvoke ("ShowRoad2");
		CancelInvoke ("ShowRoad3");
		CancelInvoke ("ShowRoad4");
		CancelInvoke ("ShowRoad5");
	}

	/// <summary>
	/// Rebuilds the big book for the current theme: the overlay is removed, the old map is
	/// destroyed and a new one is loaded. Toggling the animator's GameObject off and on resets the
	/// Animator to its default state, so SetTrigger plus Update(0) restarts Appear in the same
	/// frame. Icons follow after generateMapIconDelay.
	/// </summary>
	void AppearBigBook() {
        isAppearBigBook = true;

		if (Singleton<UIManager>.Instance.GetUI ("BlackAlpha_Transparency") != null) {
			Singleton<UIManager>.Instance.DestroyUI ("BlackAlpha_Transparency");
		} 

		ResetMap ();

		ThemeUnlockData themeUnlockData = Singleton<PlayDataManager>.Instance.GetUnlockedThemeData(_themeIndex);
		ThemeData themeData = _themeDataArray [_themeIndex];

		string path = "1.Prefabs/5.UI/ScenarioLobby/" + bookMapNameArray[themeData.background];
		GameObject bookMap = Util.ResourceLoad<GameObject> (ResourceType.Anything, path);
		var map = Instantiate (bookMap);

		_bookMap = map.GetComponent<UI_BookMap> ();
		_bookMap.transform.parent = transform;
		_bookMap.transform.localPosition = Vector3.zero;
		_bookMap.Appear();

		_bigBookTheme.SetActive (true);
		this.bookBigAnimator.gameObject.SetActive (false);
		this.bookBigAnimator.gameObject.SetActive (true);
		this.bookBigAnimator.speed = 1f;
		this.bookBigAnimator.SetTrigger(_trigger_Appear);
		this.bookBigAnimator.Update (0);

		if(Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList.Count != 0)
		{
			Invoke ("GenerateMapIconsMultiple", generateMapIconDelay);
		}
		else
		{
			Invoke ("GenerateMapIcons", generateMapIconDelay);
		}

	}

	/// <summary>
	/// Performs the same steps as AppearBigBook. ThemeChanged uses this one when queued stage
	/// results exist.
	/// </summary>
	void AppearBigBookMultiple() {
		isAppearBigBook = true;
		
		if (Singleton<UIManager>.Instance.GetUI ("BlackAlpha_Transparency") != null) {
			Singleton<UIManager>.Instance.DestroyUI ("BlackAlpha_Transparency");
		}
		ResetMap ();
		
		ThemeUnlockData themeUnlockData = Singleton<PlayDataManager>.Instance.GetUnlockedThemeData(_themeIndex);
		ThemeData themeData = _themeDataArray [_themeIndex];
		
		string path = "1.Prefabs/5.UI/ScenarioLobby/" + bookMapNameArray[themeData.background];
		GameObject bookMap = Util.ResourceLoad<GameObject> (ResourceType.Anything, path);
		var map = Instantiate (bookMap);
		
		_bookMap = map.GetComponent<UI_BookMap> ();
		_bookMap.transform.parent = transform;
		_bookMap.transform.localPosition = Vector3.zero;
		_bookMap.Appear();
		
		_bigBookTheme.SetActive (true);
		this.bookBigAnimator.gameObject.SetActive (false);
		this.bookBigAnimator.gameObject.SetActive (true);
        this.bookBigAnimator.speed = 1f;
        
		this.bookBigAnimator.SetTrigger(_trigger_Appear);
		this.bookBigAnimator.Update (0);
		if(Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList.Count == 0)
		{
			Invoke ("GenerateMapIcons", generateMapIconDelay);
		}
		else
		{
			Invoke ("GenerateMapIconsMultiple", generateMapIconDelay);
		}
		
	}

	void destroyBlackAlpha_Transparency()
	{
		Singleton<UIManager>.Instance.DestroyUI("BlackAlpha_Transparency");
	}
	
	/// <summary>
	/// Closes the big book. If the Appear state is still before bigBookAppearTime, the book is just
	/// hidden. Otherwise a copy of the animator plays the fold (CloseR or CloseL by direction,
	/// AppearReverse when reverse is set) under its own UIPanel. GameObjectDestroy is set with
	/// foldBookDestroyTime, the copy's colliders are disabled and the map is cloned onto it. The
	/// real book is then rewound to frame 0 of the appear clip and hidden.
	/// </summary>
	void CloseBigBook(bool reverse = false) {

		
        if (!isAppearBigBook)
        {//BigBook 이 닫혀있엇으면..
            return;
        }

        isAppearBigBook = false;

		if (null != _bookMap) {
			_bookMap.HideRoads ();
		}

		if (bookBigAnimator.GetCurrentAnimatorStateInfo (0).shortNameHash == _hash_Appear) {
			if( bookBigAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime <= bigBookAppearTime ) {
				if (null != _bookMap) {
					_bookMap.Hide();
				}
				
				bookBigAnimator.gameObject.SetActive(false);
				
				CancelGenerateMapIcon();
				return;
			}
		}

        if (NGUITools.GetActive (bookBigAnimator)) {
			Animator tempObj = Instantiate (bookBigAnimator) as Animator;

			tempObj.transform.parent = transform;
			tempObj.transform.localPosition = Vector3.zero;

            tempObj.gameObject.AddComponent<UIPanel>();
            GameObjectDestroy gameObjectDestroy = tempObj.gameObject.AddComponent<GameObjectDestroy>();
			gameObjectDestroy.durationTime = foldBookDestroyTime;

            if (reverse == false) 
			{
				if(_isAnimReverse) {
					tempObj.SetTrigger(_trigger_CloseR);
				}
				else {
					tempObj.SetTrigger(_trigger_CloseL);
				}
			}
			else
			{
				tempObj.SetTrigger(_trigger_AppearReverse);
			}

			resetBigBookColor(tempObj.gameObject); //색이 사라지는게 맘에 안들어 보임.

			Collider[] col = tempObj.gameObject.GetComponentsInChildren<Collider>();
			foreach(Collider c in col)
			{
				c.enabled = false;
			}

			if(null != _bookMap) {
				if(_isAnimReverse) {
					_bookMap.CloneBookMap(tempObj.transform, false, reverse);
				}
				else {
					_bookMap.CloneBookMap(tempObj.transform, true, reverse);
				}
			}
		}

		_AnimBigBookApearClip.SampleAnimation (bookBigAnimator.gameObject, 0f);
		NGUITools.SetActive (bookBigAnimator.gameObject, false);

		if (null != _bookMap) {
			_bookMap.Hide ();
		}
	}

	/// <summary>
	/// Finds the direct child "SelectStage_BigBook" and writes its current _TintColor into a
	/// MaterialPropertyBlock, so the fold copy keeps that tint. It returns without changes if the
	/// child or renderer is missing.
	/// </summary>
	private void resetBigBookColor(GameObject bigbook)
	{
		if (null == bigbook)
			return;

		Transform ft_x = bigbook.transform.FindChild ("SelectStage_BigBook");
		if (null == ft_x)
			return;

		SkinnedMeshRenderer smr = ft_x.GetComponent<SkinnedMeshRenderer> ();
		if (null == smr)
			return;

		MaterialPropertyBlock mptt = new MaterialPropertyBlock ();
		mptt.SetColor ("_TintColor", smr.material.GetColor ("_TintColor"));

		smr.SetPropertyBlock (mptt);
	}

	/// <summary>
	/// Plays the appear clip from its start at normal speed. AppearBookImmediately instead sets the
	/// same clip to its end with speed 0.
	/// </summary>
	private void AppearCenterBook()
	{
		bookAnimation["AnimBookAppear"].speed = 1.0f;
		bookAnimation["AnimBookAppear"].time = 0;
		bookAnimation.Play("AnimBookAppear");
	}

	/// <summary>
	/// Copies every theme row and sorts it by themeOrder; every index in this class refers to this
	/// order. Array.Sort is unstable, so themes with equal themeOrder have no fixed order.
	/// </summary>
	void SortThemeData() {
		_themeDataArray = new ThemeData[_themeTable.GetCount()];
		for(int i=0; i < _themeTable.GetCount(); ++i) {
			_themeDataArray[i] = _themeTable.GetThemeDataByIndex(i);
		}
		System.Array.Sort (_themeDataArray, CompareThemeOrder);
	}
	public int CompareThemeOrder(ThemeData data1, ThemeData data2) {
		return data1.themeOrder.CompareTo (data2.themeOrder);
	}

	/// <summary>
	/// Only backward slides are marked complete at this event. Forward slides wait for
	/// SlideAnimationComplete.
	/// </summary>
	public void SlideAnimationStart() {
		if(_isAnimReverse) {
			_AnimBookSlideComplete = true;
		}
	}
	
	public void SlideAnimationComplete() {
		_AnimBookSlideComplete = true;

		if (!_isAnimReverse) {
			// After a forward slide the left small book is hidden. UpdateThemeBooks turns it back
			// on before the next refresh.
			dummyBook1ThemeUI.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// With apply set to true, every right tween and each left tween with a matching index is
	/// played forward; with false, they are played in reverse. Each tween is then reset to its
	/// beginning.
	/// </summary>
	public void ApplyBookColors(bool apply)
	{		
		if (apply)
		{
			for (int i = 0; i < rightTweenShaderColorArray.Length; i++)
			{
				rightTweenShaderColorArray[i].PlayForward(0);
				rightTweenShaderColorArray[i].ResetToBeginning();
				rightTweenShaderFloatArray[i].PlayForward(0);
				rightTweenShaderFloatArray[i].ResetToBeginning();

				if (i < leftTweenShaderColorArray.Length)
				{
					leftTweenShaderColorArray[i].PlayForward(0);
					leftTweenShaderColorArray[i].ResetToBeginning();
					leftTweenShaderFloatArray[i].PlayForward(0);
					leftTweenShaderFloatArray[i].ResetToBeginning();
				}
			}
		}
		else
		{
			for (int i = 0; i < rightTweenShaderColorArray.Length; i++) //끄는
			{
				rightTweenShaderColorArray[i].PlayReverse(0, 0);
				rightTweenShaderColorArray[i].ResetToBeginning();
				rightTweenShaderFloatArray[i].PlayReverse(0, 0);
				rightTweenShaderFloatArray[i].ResetToBeginning();

				if (i < leftTweenShaderColorArray.Length)
				{
					leftTweenShaderColorArray[i].PlayReverse(0, 0);
					leftTweenShaderColorArray[i].ResetToBeginning();
					leftTweenShaderFloatArray[i].PlayReverse(0, 0);
					leftTweenShaderFloatArray[i].ResetToBeginning();
				}
			}
		}
	}

	/// <summary>
	/// Fills the two small books next to the slide and the big book. Moving back (reverse), the
	/// left book shows the current theme and the right book the next one. Moving forward, the left
	/// book shows the previous theme and the right book the current one. Locked or missing
	/// neighbours get the last colour entry, no number and ratio 0. The out indices start at
	/// _themeIndex, with next moved up by one in reverse or prev moved down by one going forward.
	/// </summary>
	private void UpdateThemeBooks(out int prevThemeIndex, out int nextThemeIndex, int index)
	{
		prevThemeIndex = _themeIndex;
		nextThemeIndex = _themeIndex;

		Color colorMes = themeColorArray[themeColorArray.Length-1];

		ThemeData themeData = _themeDataArray[_themeIndex];
		if(dummyBook1ThemeUI.gameObject.activeSelf == false) 
		{
			dummyBook1ThemeUI.gameObject.SetActive(true);
		}

        bool isCleared = Singleton<PlayDataManager>.Instance.IsThemeCleared(themeData.id);
        
		if (_isAnimReverse)
		{
			nextThemeIndex += 1;

			_imageNumFontBook1ThemeNum.gameObject.SetActive(true);
            //책색상입히기.

			ThemeUnlockData themeUnlockData = Singleton<PlayDataManager>.Instance.GetThemeUnlockData(themeData.id);
			leftMeshRendererArray[0].material.SetColor("_TintColor", themeUnlockData.unlocked ? themeColorArray[themeData.bookColor] : colorMes);
			leftTweenShaderColorArray[0].to = themeUnlockData.unlocked ? themeColorArray[themeData.bookColor] : colorMes;

			SetThemeUI(_imageNumFontBook1ThemeNum, _themeIndex);

			SetBookCompleteRatio(leftMeshRendererArray[0].material, GetStarRatio(themeData));
			// The tween target is read back from the material after SetBookCompleteRatio, so the
			// tween ends at the same alpha.
			leftTweenShaderFloatArray[0].to = leftMeshRendererArray[0].material.GetFloat("_AlphaFactor");


			// The complete mark shows only when every star in the theme is earned.
			_bookTheme1Complete.gameObject.SetActive(MathUtil.NearlyEqual(GetStarRatio(themeData), 1.0f, float.Epsilon));

            //오른쪽 책갈피.
			if (_themeIndex + 1 < _themeDataArray.Length)
            {
				ThemeData nextThemeData = _themeDataArray [nextThemeIndex];
				ThemeUnlockData unlockData = Singleton<PlayDataManager>.Instance.GetThemeUnlockData(nextThemeData.id);
				if (unlockData.unlocked)
                {
					_imageNumFontBook2ThemeNum.gameObject.SetActive(true);
                    //책색상입히기.
					rightMeshRendererArray[0].material.SetColor("_TintColor", themeColorArray[nextThemeData.bookColor]);
					rightTweenShaderColorArray[0].to = themeColorArray[nextThemeData.bookColor];

					SetThemeUI(_imageNumFontBook2ThemeNum, _themeIndex+1);

					SetBookCompleteRatio(rightMeshRendererArray[0].material, GetStarRatio(nextThemeData));
					rightTweenShaderFloatArray[0].to = rightMeshRendererArray[0].material.GetFloat("_AlphaFactor");

					_bookTheme2Complete.gameObject.SetActive(MathUtil.NearlyEqual(GetStarRatio(nextThemeData), 1.0f, float.Epsilon));					
				}
                else
                {
					_imageNumFontBook2ThemeNum.gameObject.SetActive(false);
                    //책색상입히기.
					rightMeshRendererArray[0].material.SetColor("_TintColor", colorMes);
					rightTweenShaderColorArray[0].to = colorMes;

					SetBookCompleteRatio(rightMeshRendererArray[0].material, 0);
					rightTweenShaderFloatArray[0].to = 0; //0

					_bookTheme2Complete.gameObject.SetActive(false);
				}

                
            }
            else
            {
				_imageNumFontBook2ThemeNum.gameObject.SetActive(false);

				SetBookCompleteRatio(rightMeshRendererArray[0].material, 0);
				rightTweenShaderFloatArray[0].to = 0; //0

				_bookTheme2Complete.gameObject.SetActive(false);

                //책색상입히기.
				rightMeshRendererArray[0].material.SetColor("_TintColor", colorMes);
				rightTweenShaderColorArray[0].to = colorMes;
            }
        }
        else
        {
			prevThemeIndex -= 1;

			ThemeData prevThemeData = null;

			if (_themeIndex - 1 >= 0)
			{
				prevThemeData = _themeDataArray[prevThemeIndex];

				ThemeUnlockData prevThemeUnlockData = Singleton<PlayDataManager>.Instance.GetThemeUnlockData(prevThemeData.id);
				if(prevThemeUnlockData.unlocked)
				{

					_imageNumFontBook1ThemeNum.gameObject.SetActive(true);
					SetThemeUI(_imageNumFontBook1ThemeNum, _themeIndex-1);

					SetBookCompleteRatio(leftMeshRendererArray[0].material, GetStarRatio(prevThemeData));

					leftTweenShaderFloatArray[0].to = leftMeshRendererArray[0].material.GetFloat("_AlphaFactor");

					_bookTheme1Complete.gameObject.SetActive(MathUtil.NearlyEqual(GetStarRatio(prevThemeData), 1.0f, float.Epsilon));

                    //책색상입히기.
					leftMeshRendererArray[0].material.SetColor("_TintColor", themeColorArray[prevThemeData.bookColor]);
					leftTweenShaderColorArray[0].to = themeColorArray[prevThemeData.bookColor];

				}
				else
				{
					_imageNumFontBook1ThemeNum.gameObject.SetActive(false);

					SetBookCompleteRatio(leftMeshRendererArray[0].material, 0);

					leftTweenShaderFloatArray[0].to = 0; //0

					_bookTheme1Complete.gameObject.SetActive(false);

                    //책색상입히기.
					leftMeshRendererArray[0].material.SetColor("_TintColor", colorMes);
					leftTweenShaderColorArray[0].to = colorMes;
				}
            }
            else
            {
				_imageNumFontBook1ThemeNum.gameObject.SetActive(false);

				SetBookCompleteRatio(leftMeshRendererArray[0].material, 0);
				leftTweenShaderFloatArray[0].to = 0; //0

				_bookTheme1Complete.gameObject.SetActive(false);

                //책색상입히기.
				leftMeshRendererArray[0].material.SetColor("_TintColor", colorMes);
				leftTweenShaderColorArray[0].to = colorMes;
            }

			_imageNumFontBook2ThemeNum.gameObject.SetActive(true);
			//책색상입히기.

			ThemeUnlockData unlockData = Singleton<PlayDataManager>.Instance.GetThemeUnlockData(themeData.id);

			rightMeshRendererArray[0].material.SetColor("_TintColor", unlockData.unlocked ? themeColorArray[themeData.bookColor] : colorMes); //<-오른쪽
			rightTweenShaderColorArray[0].to = unlockData.unlocked ? themeColorArray[themeData.bookColor] : colorMes; //<-오른쪽

			SetThemeUI(_imageNumFontBook2ThemeNum, _themeIndex);

			SetBookCompleteRatio(rightMeshRendererArray[0].material, GetStarRatio(themeData));
			rightTweenShaderFloatArray[0].to = rightMeshRendererArray[0].material.GetFloat("_AlphaFactor");
			_bookTheme2Complete.gameObject.SetActive(MathUtil.NearlyEqual(GetStarRatio(themeData), 1.0f, float.Epsilon));
		}

		// The big book always shows the current theme, whatever the slide direction.
		ThemeUnlockData unlockDataMain = Singleton<PlayDataManager>.Instance.GetThemeUnlockData(themeData.id);
		bookBig.material.SetColor("_TintColor", unlockDataMain.unlocked ? themeColorArray[themeData.bookColor] : colorMes);
		SetBookCompleteRatio (bookBig.material, GetStarRatio(themeData));
		_bigBookThemeComplete.gameObject.SetActive (MathUtil.NearlyEqual (GetStarRatio (themeData), 1.0f, float.Epsilon));
	}

	/// <summary>
	/// Colours the outer books, starting from index 1, moving one theme further out per step. For
	/// example, reverse at theme 3 gives right books 5, 6 and so on, and left books 2, 1 and so on.
	/// Books past either end of the array, or on locked themes, get the neutral colour and ratio 0.
	/// Left books are only updated while the step is within the left array.
	/// </summary>
	private void UpdateThemeCompleteRatio(int prevThemeIndex, int nextThemeIndex)
	{
		Color colorMes = themeColorArray[themeColorArray.Length-1];

		for (int i = 1; i < rightMeshRendererArray.Length; i++)
		{
			nextThemeIndex += 1;
			prevThemeIndex -= 1;

			int index = nextThemeIndex % ArrayCount;

			ThemeData themeData = null;
			ThemeUnlockData unlockData = null;

			//for next theme same id update when empty theme exist.
			if (_themeDataArray.Length <= nextThemeIndex) {
				rightMeshRendererArray [i].material.SetColor ("_TintColor", colorMes);
				rightTweenShaderColorArray [i].to = colorMes;
				SetBookCompleteRatio(rightMeshRendererArray [i].material, 0);

				rightTweenShaderFloatArray[i].to = 0;
			}
			else{
				themeData = _themeDataArray[nextThemeIndex];
				unlockData = Singleton<PlayDataManager>.Instance.GetThemeUnlockData(themeData.id);

				if(unlockData.unlocked == false) { //for next theme same id update when empty theme exist.
					rightMeshRendererArray [i].material.SetColor ("_TintColor", colorMes);
					rightTweenShaderColorArray [i].to = colorMes;
					SetBookCompleteRatio(rightMeshRendererArray [i].material, 0);

					rightTweenShaderFloatArray[i].to = 0;

				}
				else {
					rightMeshRendererArray [i].material.SetColor ("_TintColor", themeColorArray [themeData.bookColor]);
					rightTweenShaderColorArray [i].to = themeColorArray [themeData.bookColor];
					SetBookCompleteRatio(rightMeshRendererArray [i].material, GetStarRatio(themeData));

					rightTweenShaderFloatArray[i].to = rightMeshRendererArray[i].material.GetFloat("_AlphaFactor");

				}
			}

			if (i < leftMeshRendererArray.Length)
			{
				int leftIndex = prevThemeIndex % ArrayCount;

				if (0 > prevThemeIndex)
				{
					leftMeshRendererArray[i].material.SetColor("_TintColor", colorMes);
					leftTweenShaderColorArray [i].to = colorMes;
					SetBookCompleteRatio(leftMeshRendererArray[i].material, 0);

					leftTweenShaderFloatArray[i].to = 0;
				}
				else
				{
					themeData = _themeDataArray[prevThemeIndex];
					unlockData = Singleton<PlayDataManager>.Instance.GetThemeUnlockData(themeData.id);
					
					if(unlockData.unlocked == false) {//for next theme same id update when empty theme exist.
						leftMeshRendererArray [i].material.SetColor ("_TintColor", colorMes);
						leftTweenShaderColorArray [i].to = colorMes;
						SetBookCompleteRatio(leftMeshRendererArray[i].material, 0);

						leftTweenShaderFloatArray[i].to = 0;
					}
					else{
						leftMeshRendererArray [i].material.SetColor ("_TintColor", themeColorArray [themeData.bookColor]);
						leftTweenShaderColorArray [i].to = themeColorArray [themeData.bookColor];
						SetBookCompleteRatio(leftMeshRendererArray[i].material, GetStarRatio(themeData));

						leftTweenShaderFloatArray[i].to = leftMeshRendererArray[i].material.GetFloat("_AlphaFactor");

					}
				}
			}
		}

	}

	/// <summary>
	/// Refreshes all book visuals for the current _themeIndex without changing it; UpdateTheme does
	/// the same after it sets a new index.
	/// </summary>
	public void UpdateThemeAppearance()
	{
		int prevThemeIndex;
		int nextThemeIndex;
		int index = _themeIndex % ArrayCount;

		UpdateThemeBooks(out prevThemeIndex, out nextThemeIndex, index);
		UpdateThemeCompleteRatio(prevThemeIndex, nextThemeIndex);
		SetThemeUI (_imageNumFontBigBookThemeNum);
	}

	/// <summary>
	/// The alpha is ratio * 0.6 + 0.2, set to exactly 0 or 1 at the ends, and then scaled by 0.44.
	/// A ratio of 0.5 gives 0.5 * 0.44 = 0.22, a full ratio gives 0.44 and an empty one gives 0.
	/// </summary>
	private void SetBookCompleteRatio(Material bookMaterial, float completeRatio)
	{
		float alphaFactor = completeRatio * ValidFactor + MinFactor;

		if (MathUtil.NearlyEqual(completeRatio, 0.0f, float.Epsilon))
		{
			alphaFactor = 0.0f;
		}
		else if (MathUtil.NearlyEqual(completeRatio, 1.0f, float.Epsilon))
		{
			alphaFactor = 1.0f;
		}

		bookMaterial.SetFloat("_AlphaFactor", alphaFactor * FactorRatio);
	}


	/// <summary>
	/// Sums GetClearGrade over the non-zero stage slots and divides by 3 per stage. Four stages
	/// with 9 stars give 0.75. A theme with no stages gives 0 == 0, so it returns 1.
	/// </summary>
	private float GetStarRatio(ThemeData themeData)
	{
		int validStageCount = 0;
		int starCount = 0;
		
		for(int i = 0; i < themeData.stageArray.Length; ++i)
		{
			if(themeData.stageArray[i] == 0)
				continue;
			
			starCount += Singleton<PlayDataManager>.Instance.UserData.GetClearGrade(themeData.stageArray[i]);
			validStageCount++;
		}
		
		int maximumStarCount = validStageCount * 3;
		if(starCount == maximumStarCount)
			return 1f;
		
		return ((float)starCount / (float)maximumStarCount);
	}
	

	/// <summary>
	/// Does nothing while the lobby is in another mode. During a reserved entry it skips the
	/// appearance check and input, but FocusOnMoveUpdate still runs so moveReserveStage's focus
	/// move can finish.
	/// </summary>
	void Update() {

		var gm = Singleton<GameFramework>.Instance.GetGameMode();
		if(gm != null && gm is GameModeLobby ) {
			var gmlobbyTemp = gm as GameModeLobby;
			if(gmlobbyTemp.CurrentMode != GameModeLobby.LobbyMode.ScenarioLobby) {
				return;
			}
		}

		if(Singleton<PlayDataManager>.Instance.ReserveScenarionEnter == false)
		{
			if(_isBookAppeared == false){

				CheckAppearBook();
			}

			UpdateInput ();
		}

		FocusOnMoveUpdate ();
	}


	/// <summary>
	/// CheckAppearBook runs each frame until this is set. SetBookAppeared(false) makes it run
	/// again.
	/// </summary>
	private bool _isBookAppeared = false;
	
	
	//책생성
	private void CheckAppearBook()
	{		

		if(Singleton<NetDataManager>.Instance.waitingUserGameDataBasic == true){
			return;
		}	

		_isBookAppeared = true;
		
		if(Singleton<PlayDataManager>.Instance.ScenarioBeginStageId != 0) 
		{
			int finalThemeId = PlayerPrefs.GetInt("FinalThemeId", 0);
			if(finalThemeId == 0) {
				finalThemeId = 1;
			}
			
			ThemeData tempThemeData = GetThemeDataByOwnedStageId(Singleton<PlayDataManager>.Instance.ScenarioBeginStageId);		

			ThemeUnlockData themeData = Singleton<PlayDataManager>.Instance.GetLatestUnlockedTheme();
			
			if(themeData != null && finalThemeId != themeData.themeID)
			{			
				if(finalThemeId < themeData.themeID)
				{
					_themeUnlockReserved = true;
				}

				finalThemeId = themeData.themeID;
				
				PlayerPrefs.SetInt("FinalThemeId", finalThemeId);
			}
		}

		if(1 <= Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList.Count)
		{
			int startIndex = FindStarEffectStartIndex();

			if(startIndex != -1)
			{
				StartCoroutine(AppearBooksMultiple(startIndex));
				return;
			}
		}

		if(Singleton<PlayDataManager>.Instance.ScenarioBeginStageId == 0 || Singleton<PlayDataManager>.Instance.NewThemeUnlocked == true) 
		{
			AppearBooks();
		}
		else 
		{
			AppearBooksImmediately();			
			Invoke ("StageFullClearEffect", bookCompleteEffectDelay);
		}
		
		if(_themeUnlockReserved && IsShowFullClearEffect() == false) //스타이펙트에서 처리해 줄테니까
		{
			Invoke("UnlockTheme", _themeUnlockDelay);
		}
	}

	/// <summary>
	/// Controls whether UpdateInput accepts touches; see Phase.
	/// </summary>
	private Phase _phase;
	
	/// <summary>
	/// Holds the new-record results for the theme being shown right now. AppearBooksMultiple
	/// refills it for each theme, and icon generation reads it.
	/// </summary>
	List<MultipleClearStageData> _clearStageDataList = new List<MultipleClearStageData>();

	public float BurnTime = 1f;
	public float WaitingUserGameDataPacketTimeOut = 2f;
	public float RecoverTime = 1f;
	public float bookCompleteEffectDelay = 2f;
	private float _starEffectWaitTime = 6f;
	/// <summary>
	/// Seconds that AppearBooksMultiple waits on each theme before moving on.
	/// </summary>
	private float _bookOpenTime = 3f;
	/// <summary>
	/// First subtracts every new star from scenarioStarCount, so the counter starts at its value
	/// before the run; for example, records 1→3 and 0→2 remove 4. Then, for each run of consecutive
	/// results in one theme, it collects the new records, adds that theme's stars back, opens the
	/// first theme at once, checks for a full clear and waits _bookOpenTime. Before the next theme
	/// it queues a NextTheme notice and waits until it has played.
	/// </summary>
	IEnumerator AppearBooksMultiple(int listIndex)
	{		
		_phase = Phase.StarFullEffect;
		
		List<MultipleClearStageData> stageDataList = Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList;
		
		if(listIndex >= stageDataList.Count)
		{
			yield break;
		}
			
		int allStar = 0;
		for (var j = 0; j < stageDataList.Count; ++j) {
			if (stageDataList [j].IsNewRecord ()) {
				allStar += stageDataList [j].clearRecordNew - stageDataList [j].clearRecord;
			}
		}		
		Singleton<PlayDataManager>.Instance.UserData.scenarioStarCount -= allStar;
		
		var tempUI = Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby> ();
		if (null != tempUI) {
			tempUI.StartCount = Singleton<PlayDataManager>.Instance.UserData.scenarioStarCount;
		}

		bool isFirstTheme = true;

		while(listIndex < stageDataList.Count)
		{
			_clearStageDataList.Clear();
			
			MultipleClearStageData tempClearStageData = stageDataList[listIndex];
			
			ThemeData tempPlayedThemeData = GetThemeDataByOwnedStageId(tempClearStageData.stageId);
			ThemeData nextThemeData = tempPlayedThemeData;
			
			// Consumes consecutive results from the same theme. Results without a new record are
			// passed over but still consumed. The loop stops on the first result from another
			// theme, which the outer loop then picks up.
			for(;listIndex < stageDataList.Count; ++listIndex) {
				
				tempClearStageData = stageDataList[listIndex];
				nextThemeData = GetThemeDataByOwnedStageId(tempClearStageData.stageId);
				
				if(tempPlayedThemeData != nextThemeData)
				{
					break;
				}
				else
				{
					if(stageDataList[listIndex].IsNewRecord() == false)
					{					
						continue;
					}
					
					_clearStageDataList.Add(tempClearStageData);		
				}
				
			}
			
			int thisThemeStar = 0;
			for(int i = 0; i < _clearStageDataList.Count; ++i) {
				thisThemeStar += _clearStageDataList[i].clearRecordNew - _clearStageDataList[i].clearRecord;
			}
			Singleton<PlayDataManager>.Instance.UserData.scenarioStarCount += thisThemeStar;

			if(isFirstTheme)
			{				
				AppearBookImmediately(tempPlayedThemeData.id);
			}

			isFirstTheme = false;
			
			Singleton<PlayDataManager>.Instance.SetCurrentTheme(tempPlayedThemeData.id);							
			
			Invoke ("StageFullClearEffect", bookCompleteEffectDelay);
			
			yield return new WaitForSeconds(_bookOpenTime); //책 여는시간

            if (listIndex < stageDataList.Count &&
				tempPlayedThemeData.IsLastStage (tempClearStageData.stageId)) {
				yield break;
			}
            
            // ThemeNext moves the shelf and marks this notice finished, which ends the wait below.
            Singleton<NoticeFlowManager>.Instance.AddNotice(NoticeType.NextTheme, ThemeNext);
            while(Singleton<NoticeFlowManager>.Instance.IsNoticeTypePlayEnd(NoticeType.NextTheme) == false)
            {
                yield return null;
            }
		}
		

		if (null != tempUI) {
			tempUI.UpdateStarCount ();
		}

		_clearStageDataList.Clear();
		Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList.Clear();
		
		_phase = Phase.Normal;
	}
	
	/// <summary>
	/// forceChange skips the FastPlayBookSlide check. The notice is marked finished even when
	/// OnThemeNext refuses a locked theme.
	/// </summary>
	void ThemeNext()
	{
		OnThemeNext (true);

		Singleton<NoticeFlowManager>.Instance.NoticeFinished(NoticeType.NextTheme);
	}
	
	/// <summary>
	/// 별을 따는 시점의 인덱스를 찾아서 리턴해줌
	/// </summary>
	/// <returns>The star effect start index.</returns>
	int FindStarEffectStartIndex()
	{
		List<MultipleClearStageData> stageDataList = Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList;

		for(int i = 0; i < stageDataList.Count; ++i)
		{
			MultipleClearStageData clearStageData = stageDataList[i];

			if(clearStageData.IsNewRecord())
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// True only when the theme of ScenarioBeginStageId now has 3 stars on every stage and
	/// PlayDataManager.ThemeStarCount is below that total. For example, 5 stages give 15 stars; a
	/// stored 13 yields true and a stored 15 yields false.
	/// </summary>
	bool IsShowFullClearEffect()
	{
		ThemeData themeData = Singleton<PlayDataManager>.Instance.GetThemeDataByOwnedStageId(Singleton<PlayDataManager>.Instance.ScenarioBeginStageId);

		int starCount = 0;
		int validStageCount = 0;

		for(int i = 0; i < themeData.stageArray.Length; ++i)
		{
			if(themeData.stageArray[i] == 0)
				continue;		

			starCount += Singleton<PlayDataManager>.Instance.UserData.GetClearGrade(themeData.stageArray[i]);
			validStageCount++;
		}

		return (Singleton<PlayDataManager>.Instance.ThemeStarCount < starCount && starCount == (validStageCount * 3));
	}

	/// <summary>
	/// After the full-clear check passes, it updates the stored theme star count and plays the
	/// effect on the small book that holds the current theme: the left book when reversed,
	/// otherwise the right. This matches where UpdateThemeBooks put that theme.
	/// </summary>
	void StageFullClearEffect() {
		
		if(Singleton<PlayDataManager>.Instance.ScenarioBeginStageId != 0) {
			
			if(IsShowFullClearEffect()) {
				
				Singleton<PlayDataManager>.Instance.UpdateThemeStarCount(Singleton<PlayDataManager>.Instance.ScenarioBeginStageId);

				_phase = Phase.StarFullEffect;
				
				if(_isAnimReverse) {
					book1CompleteFx.SetActive(true);
					book2CompleteFx.SetActive(false);
					Invoke("ShowCompleteMark1", showCompleteMarkDelay	);
				} else {
					book1CompleteFx.SetActive(false);
					book2CompleteFx.SetActive(true);
					Invoke("ShowCompleteMark2", showCompleteMarkDelay);
				}
				
			}
		}
	}

	public float showCompleteMarkDelay = 0f;

	/// <summary>
	/// Shows the mark, turns input back on through Phase.Normal, then runs the completion handling.
	/// </summary>
	void ShowCompleteMark1() {		
		_bookTheme1Complete.gameObject.SetActive(true);
		_phase = Phase.Normal;
		ShowBookCompleteEffect();
	}
	void ShowCompleteMark2() {
		_bookTheme2Complete.gameObject.SetActive(true);
		_phase = Phase.Normal;
		ShowBookCompleteEffect();
	}
	
	void ShowBookCompleteEffect()
	{
		OnScenarioRewardMessageClose();
	}
	
	/// <summary>
	/// Waits until every notice and the lobby star effect are done, then recreates the BookComplete
	/// and ScenarioRewardMessage UIs, with the message's close event wired to
	/// OnScenarioRewardMessageClose.
	/// </summary>
	IEnumerator showBookCompleteEffectCoroutine()
	{				
		
		var refScenarioLobby = Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby>();

		while(CheckNoticePlay() || refScenarioLobby.isStarEffectPlay())
		{
			yield return null;
		}
				
		Singleton<UIManager>.Instance.DestroyUI( "BookComplete" );
		Singleton<UIManager>.Instance.DestroyUI( "ScenarioRewardMessage" );

		Singleton<UIManager>.Instance.CreateUI("BookComplete", true, true); // 켜고

		UI_ScenarioRewardMessage msg = Singleton<UIManager>.Instance.CreateUI<UI_ScenarioRewardMessage>("ScenarioRewardMessage", true);
		msg.Init(Singleton<PlayDataManager>.Instance.GetThemeDataByOwnedStageId(Singleton<PlayDataManager>.Instance.ScenarioBeginStageId));
		msg.OnCloseEvent += OnScenarioRewardMessageClose;
	}
	
	/// <summary>
	/// Removes the BookComplete UI. If an unlock move is reserved, it starts after half of
	/// _themeUnlockDelay, which is 0.5 s by default.
	/// </summary>
	void OnScenarioRewardMessageClose()
	{
		HideBookCompleteEffect ();
		
		if(_themeUnlockReserved)
		{					
			Invoke("UnlockTheme", _themeUnlockDelay / 2);
		}
	}
	
	/// <summary>
	/// Clears the reservation and focus-moves to the stored FinalThemeId, which defaults to 1.
	/// </summary>
	void UnlockTheme()
	{
		_themeUnlockReserved = false;
		FocusOnMove(GetThemeIndexByID(PlayerPrefs.GetInt("FinalThemeId", 1)));
	}
	
	void HideBookCompleteEffect()
	{
		Singleton<UIManager>.Instance.DestroyUI( "BookComplete" );			
	}
	
	
	
	/// <summary>
	/// True while any notice is still pending; the overload checks one notice type.
	/// </summary>
	public bool CheckNoticePlay()
	{
		return !Singleton<NoticeFlowManager>.Instance.IsNoticeAllTypeDone();	
	}
	
	public bool CheckNoticePlay(NoticeType notyceType)
	{		
		return !Singleton<NoticeFlowManager>.Instance.IsNoticeTypePlayEnd (notyceType);
	}


	private int _lastUnlockedThemeIndex = -1;
	
	/// <summary>
	/// Recomputes the cap as the owning theme's id minus 1. Unlike Start, it expects
	/// LatestUnlockedStage to be set.
	/// </summary>
	public void Refresh()
	{
		ThemeData clearedThemeData = GetThemeDataByOwnedStageId (Singleton<PlayDataManager>.Instance.LatestUnlockedStage.stageGuid);  
		_lastUnlockedThemeIndex = clearedThemeData.id - 1;
	}


	public float compeleteEffectHideDelay = 2f;
	public float checkBookAppearTime = 0.65f;

	
	/// <summary>
	/// While a slide is already playing, it speeds it up in its direction and returns true, so
	/// OnThemePrev and OnThemeNext drop the request instead of starting another slide.
	/// </summary>
	public bool FastPlayBookSlide()
	{
		if (bookAnimation.IsPlaying("AnimBookSlide"))
		{
			if (_isAnimReverse)
			{
				bookAnimation["AnimBookSlide"].speed = -fastBookAnimRatio;
			}
			else
			{
				bookAnimation["AnimBookSlide"].speed = fastBookAnimRatio;
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// _themeIndex is lowered before ThemeChanged, so its UpdateThemeAppearance shows the new
	/// theme. The slide plays backwards from the clip's end, and the big book reopens after 0.5 s.
	/// </summary>
	public bool OnThemePrev(bool forceChange)
	{
		if (!forceChange && FastPlayBookSlide()) return false;

		if (_themeIndex <= 0 || _themeDataArray == null)
			return false;

		if (null != _bookMap) {
			_bookMap.HideRoads ();
		}
		
		_themeIndex--;
		Singleton<PlayDataManager>.Instance.SetCurrentTheme(_themeDataArray[_themeIndex].id);
		

		CancelInvoke ("AppearBigBook");
		_isAnimReverse = true;
		bookAnimation["AnimBookSlide"].speed = -1f;
		bookAnimation["AnimBookSlide"].time = bookAnimation["AnimBookSlide"].length;
		bookAnimation.Play("AnimBookSlide");
		
		ThemeChanged (.5f);	//becourse move to prev theme close will large zoom effect must be mixed
		return true;
	}
	
	/// <summary>
	/// Also refuses a locked next theme unless allowUnlockedTheme is true, and drops pending
	/// GainedStarMultiple notices before sliding forward.
	/// </summary>
	public bool OnThemeNext(bool forceChange, bool allowUnlockedTheme = false)
	{
		if (!forceChange && FastPlayBookSlide()) return false;

		if (_themeIndex >= _themeDataArray.Length - 1 || _themeDataArray == null)
			return false;

        if (allowUnlockedTheme == false && Singleton<PlayDataManager>.Instance.IsThemeUnlocked(_themeDataArray[_themeIndex + 1].id) == false)
            return false;
        
		if (null != _bookMap) {
			_bookMap.HideRoads ();
		}
		
		
		_themeIndex++;	
		Singleton<PlayDataManager>.Instance.SetCurrentTheme(_themeDataArray[_themeIndex].id);
		Singleton<NoticeFlowManager>.Instance.RemoveNoticeFlow(NoticeType.GainedStarMultiple);

		CancelInvoke ("AppearBigBook");
		_isAnimReverse = false;
		bookAnimation["AnimBookSlide"].speed = 1f;
		bookAnimation["AnimBookSlide"].time = 0;
		bookAnimation.Play("AnimBookSlide");

		ThemeChanged (.5f);

		return true;
	}
	
	/// <summary>
	/// Each frame it scrubs toward _focusThemeIndex through DragAcc at a speed based on the
	/// remaining distance. On arrival it hands the slide to UpdateThemeBookPlay, calls the listener
	/// and then clears the focus state; the listener runs before FocusMoveEnd sets it to null.
	/// </summary>
	void FocusOnMoveUpdate() {
		if(false == _focusOnMove) {
			return;
		}
		
		var delta = Mathf.Abs(this._themeIndex - this._focusThemeIndex);
		var speed = delta / focusMoveLength * focusMovePower + 1f;
		var realSpeed = Mathf.Clamp(speed, focusMoveSpeedLimit.x, focusMoveSpeedLimit.y);
		
		if(_themeIndex != _focusThemeIndex) {
			DragAcc(realSpeed);
		} else {
			UpdateThemeBookPlay();
			
			if(null != this._focuseMoveFinishListener) {
				this._focuseMoveFinishListener();
			}
			this.FocusMoveEnd();
		}
	}
	
	/// <summary>
	/// Touch input is ignored while NGUI reports a picked UI, during the star effect, or when
	/// _touchEnable is false. A frame handles down, then up, otherwise move.
	/// </summary>
	private void UpdateInput() {
		if (Singleton<UIManager>.Instance.IsPickingUI()) {
			return;
		}
		if(_phase == Phase.StarFullEffect) {
			return;
		}
		
		if ( _touchEnable == false)
			return;
		
		if(TouchUtil.IsTouchDown) {
			ProcessTouchDown();
		}
		else if(TouchUtil.IsTouchUp) {
			ProcessTouchUp();
		}
		else{
			ProcessTouchMove();
		}
	}
	
	/// <summary>
	/// Resets all samples to the down point. Casts a 1000-unit ray from the stage 3D camera; a drag
	/// is allowed only if some hit collider is tagged "DragView".
	/// </summary>
	private void ProcessTouchDown() {
		_TouchDownPos = TouchUtil.TouchPosition;
		_TouchDownTime = Time.realtimeSinceStartup;
		_TouchCurrPos = _TouchDownPos;
		_TouchCurrTime = _TouchDownTime;
		_TouchPrevPos = _TouchDownPos;
		_TouchPrevTime = _TouchDownTime;
		
		_TouchPress = true;
		
		_dragEnable = false;
		_elapseTime = 0f;

		var ray =  Singleton<UIManager>.Instance.uiSelectStage3dCamera.GetComponent<Camera>().ScreenPointToRay(_TouchDownPos);
		RaycastHit[] hits = Physics.RaycastAll(ray, 1000f);
		for(var i=0; i<hits.Length; ++i)
		{
			if(hits[i].collider.CompareTag("DragView"))
			{
				_dragEnable = true;
				break;
			}
		}		
	}
	
	/// <summary>
	/// A release after dragging ends the drag. Otherwise a short press within validClickRange
	/// counts as a click.
	/// </summary>
	private void ProcessTouchUp() {
		_TouchPress = false;
		
		
		if(_isDragging == true) {
			DragEnd();
		}
		else if( _TouchTotalDelta.magnitude <= validClickRange ){ //아이템 쪽에서 잡히지 않았다면 화면 전체에사 잡히니 여기선 드래그 판단만..
			ProcessTouchClick();
		}
	}
	
	/// <summary>
	/// Starts a drag once the finger has moved past validDragRange. It also starts at once while a
	/// focus move or swipe is running, so a touch catches the moving shelf.
	/// </summary>
	private void ProcessTouchMove() {
		if( !_TouchPress ) {
			return;
		}

		_elapseTime += Time.unscaledDeltaTime;
		if(_elapseTime >= touchDeltaUpdateTime) {
			_TouchPrevPos = _TouchCurrPos;
			_TouchPrevTime = _TouchCurrTime;
			_elapseTime = 0f;
		}
	
		_TouchCurrPos = TouchUtil.TouchPosition;
		_TouchCurrTime = Time.realtimeSinceStartup;
		
		_TouchDelta = _TouchCurrPos - _TouchPrevPos;
		_TouchTotalDelta = _TouchDownPos - _TouchCurrPos;
		
		
		if(_dragEnable == true){
			if(_isDragging == false) {
				if(_focusOnMove == true || _isSwiping == true || _TouchTotalDelta.sqrMagnitude >= _sqrDragValidRange) { //드래그 관련 이벤트 아니면 DragStart 타지 않음
					DragStart();
				}
			}
			else{//drag가 진행중이면 계속 적으로 갱신 해줌.
				DragUpdate();
			}

		}
	}
	
	private void ProcessTouchClick() {
	}
	
	/// <summary>
	/// Swipe inertia runs after Update, so it follows any input handled in this frame.
	/// </summary>
	void LateUpdate() {
		UpdateSwping();
	}
	
	/// <summary>
	/// Only a fresh drag reads its start point from the animation. Catching a swipe or focus move
	/// keeps the current scrub position. Stopping the Animation hands the pose to manual sampling
	/// in DragAcc.
	/// </summary>
	public void DragStart() {
		if(_isDragging == true) {
			return;
		}
		
		if(_isSwiping == false && _focusOnMove == false) {
			DragInit();
		}
		
		FocusMoveEnd();
		
		bookAnimation.Stop();

		_isDragging = true;
		_isSwiping = false;
	}
	
	/// <summary>
	/// If the slide clip is still enabled mid-play, its time is taken over and the theme has
	/// already switched, so _UpdateThemeFlag is cleared. Otherwise the scrub starts at 0 for a
	/// leftward finger (forward) or at the clip length for a rightward one (backward).
	/// </summary>
	private void DragInit() {
		_bookSlideAniTime = 0f;
		
		_UpdateThemeFlag = true;


		if (_AnimBookSlideState.enabled) {
			_bookSlideAniTime = _AnimBookSlideState.time;
			
			_AnimBookSlideState.enabled = false;
			_UpdateThemeFlag = false;
			_AnimBookSlideComplete = false;
		}
		else {
			_bookSlideAniTime = _TouchDelta.normalized.x < 0f? 0f : _AnimBookSlideLength;
		}
	}
	
	/// <summary>
	/// A leftward finger move (negative x) means Right, toward the next theme.
	/// </summary>
	private void DragUpdate() {
		if(Vector3.zero == this._TouchDelta) {
			return;
		}
		
		if(_TouchDelta.normalized.x < 0f) {
			SetDragDir(EBookShelfDragDir.Right);
		} else {
			SetDragDir(EBookShelfDragDir.Left);
		}
		
		var speed = Mathf.Clamp(this._TouchDelta.magnitude / 3f, dragSpeedLimit.x, dragSpeedLimit.y);
		
		DragAcc(speed);
	}
	
	/// <summary>
	/// A change of direction sets _UpdateThemeFlag, so the next DragAcc step commits the theme on
	/// the new side.
	/// </summary>
	public void SetDragDir(EBookShelfDragDir value) {
		if(this._bookShelfDragDir == value) {
			return;
		}
		
		this._bookShelfDragDir = value;
		
		_UpdateThemeFlag = true;
	}
	
	/// <summary>
	/// Advances the scrub by length * deltaTime seconds; at speed 2.7 and a 0.016 s frame that is
	/// about 0.043 s. Forward: commit the next theme if flagged, restarting from 0 after a finished
	/// slide, then scrub toward the clip length. On reaching it, mark the slide complete and flag
	/// the next theme. Backward mirrors this toward 0. At the shelf ends it stops once the slide is
	/// complete.
	/// </summary>
	public void DragAcc(float length) {
	
		
		float sec = length * Time.deltaTime;
		if(_bookShelfDragDir == EBookShelfDragDir.Right) {
			if(_themeIndex >= _themeDataArray.Length - 1 && _AnimBookSlideComplete) {
				return;
			}
			
			if(_UpdateThemeFlag) {
				_UpdateThemeFlag = false;
				_isAnimReverse = false;
				if(_bookSlideAniTime >= _AnimBookSlideLength) {
					_bookSlideAniTime =0;
				}
				UpdateTheme(_themeIndex + 1);
			}
			if(length > 0) {
				_AnimBookSlideComplete = false;
				_bookSlideAniTime = Util.ClampMax(_bookSlideAniTime + sec, _AnimBookSlideLength);

				_AnimBookSlideClip.SampleAnimation(bookAnimation.gameObject, _bookSlideAniTime);
							
				if(_bookSlideAniTime >= _AnimBookSlideLength) {
					_bookSlideAniTime = 0f;
					_UpdateThemeFlag = true;
					_AnimBookSlideComplete = true;
				}
			}
		}
		else {
			if(_themeIndex <= 0 && _AnimBookSlideComplete) {
				return;
			}
			
			if(_UpdateThemeFlag) {
				_UpdateThemeFlag = false;
				_isAnimReverse = true;
				if(_bookSlideAniTime <= 0f) {
					_bookSlideAniTime = _AnimBookSlideLength;
				}
				UpdateTheme(_themeIndex - 1);
			}
			if(length > 0) {
				_AnimBookSlideComplete = false;
				_bookSlideAniTime = Util.Clamp(_bookSlideAniTime - sec, 0f);

				_AnimBookSlideClip.SampleAnimation(bookAnimation.gameObject, _bookSlideAniTime);
				
				if(_bookSlideAniTime <= 0f) {
					_bookSlideAniTime =  _AnimBookSlideLength ;
					_UpdateThemeFlag = true;
					_AnimBookSlideComplete = true;
				}
			}
			
		}
	}
	
	/// <summary>
	/// Rejects indices outside the array. Unless told to skip, it folds the open big book before
	/// switching, then refreshes every book for the new index.
	/// </summary>
	private bool UpdateTheme(int newThemeIndex, bool themeFoldSkip = false) {
		if(0 > newThemeIndex || newThemeIndex > this._themeDataArray.Length-1) {
			return false;
		}
		
		if(!themeFoldSkip) {
			ThemeFold();
		}
		
		_themeIndex = newThemeIndex;	
				
		int prevThemeIndex;
		int nextThemeIndex;
		int index = _themeIndex % ArrayCount;
		
		UpdateThemeBooks(out prevThemeIndex, out nextThemeIndex, index);
		UpdateThemeCompleteRatio(prevThemeIndex, nextThemeIndex);
		
		SetThemeUI (_imageNumFontBigBookThemeNum);



		return true;
	}
	
	/// <summary>
	/// A last delta of at least swipeSpeed pixels starts inertia; otherwise the slide plays out
	/// from where the finger left it.
	/// </summary>
	public void DragEnd() {
		if(_isDragging == false) {
			return;
		}

		float sec = _TouchCurrTime - _TouchPrevTime;
		
		if(_TouchDelta.magnitude >= swipeSpeed) {
			StartSwpingTheme();			
		}
		else {
			UpdateThemeBookPlay();
			_UpdateThemeFlag = false;
		}

		_isDragging = false;
	}
	
	/// <summary>
	/// The velocity is delta * sensitivity / sample time; 300 px over 0.05 s at 0.01 gives 60. No
	/// swipe starts at the shelf end once the slide is complete.
	/// </summary>
	private void StartSwpingTheme() {
		float sec = _TouchCurrTime - _TouchPrevTime;
		_swipeVelocity = this._TouchDelta * swipeSensitivity /sec;
		if(_swipeVelocity.normalized.x > 0f) {
			if(_themeIndex >= _themeDataArray.Length - 1 && _AnimBookSlideComplete) {
				return;
			}
		}
		else {
			if(_themeIndex <= 0 && _AnimBookSlideComplete) {
				return;
			}
		}
		
		_isSwiping = true;
	}
	
	/// <summary>
	/// Damps the velocity each frame with NGUI's spring. It stops at the first or last theme or
	/// below 0.1; otherwise it keeps scrubbing in the last drag direction at the clamped speed.
	/// </summary>
	private void UpdateSwping() {
		if(_TouchPress || !_isSwiping) {
			return;
		}

		NGUIMath.SpringDampen(ref _swipeVelocity, swipeSpringStrength, Time.deltaTime);
		
		if(IsFirstOrLastTheme() || _swipeVelocity.magnitude < 0.1f){
			EndSwpingTheme();
		}
		else {
			float add = Mathf.Clamp(_swipeVelocity.magnitude, this.swipeSpeedLimit.x, this.swipeSpeedLimit.y);
			DragAcc(add);
		}
	}
	
	private bool IsFirstOrLastTheme() {
		if(this._themeIndex == 0 || this._themeIndex == this._themeDataArray.Length - 1) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// UpdateThemeBookPlay runs before _isSwiping is cleared because it reads that flag to choose
	/// the playback speed.
	/// </summary>
	private void EndSwpingTheme() {
		if(!_isSwiping) {
			return;
		}

		UpdateThemeBookPlay();
		
		_isSwiping = false;
		_UpdateThemeFlag = false;
	}
	
	/// <summary>
	/// Hands the scrubbed pose back to normal playback at speed 1, or at the clamped swipe speed. A
	/// finished scrub is stored at the opposite end, so it is mapped to the clip's end for the play
	/// direction. If the big book is hidden, it reopens after (1 - speed) * 0.7 s when speed is
	/// below 1; for example, speed 0.5 gives 0.35 s.
	/// </summary>
	private void UpdateThemeBookPlay() {
		Singleton<PlayDataManager>.Instance.SetCurrentTheme(_themeDataArray[_themeIndex].id);

		CancelInvoke("AppearBigBook");
		
		var speed = 1f;
		if(!IsFirstOrLastTheme() || !_AnimBookSlideComplete) {
			if(this._isSwiping) {
				speed = Mathf.Clamp(_swipeVelocity.magnitude, this.swipeSpeedLimit.x, this.swipeSpeedLimit.y);
			}
			
			bookAnimation["AnimBookSlide"].speed = _isAnimReverse? -speed : speed;
			
			if(_isAnimReverse) {
				if(_bookSlideAniTime >= _AnimBookSlideLength) {
					bookAnimation["AnimBookSlide"].time = 0;
				}
				else {
					bookAnimation["AnimBookSlide"].time = this._bookSlideAniTime;
				}
			}
			else {
				if(_bookSlideAniTime <= 0) {
					bookAnimation["AnimBookSlide"].time = _AnimBookSlideLength;
				}
				else {
					bookAnimation["AnimBookSlide"].time = this._bookSlideAniTime;
				}
			}
			bookAnimation.Play("AnimBookSlide");
		}
		
		if(!bookBigAnimator.gameObject.activeSelf) {
			var changeDelay = speed >= 1f ? 0f : 1f - speed;
			ThemeChanged(changeDelay * .7f);
		}
	}
	
	private int _finalOpenedStageIndex;
	public void ThemeFold() {//작은책을 드래그로 스크롤해서 넘어가면.. 하는 역
		
        // Tells listeners, cancels pending icons and closes the big book with a fold copy.
        if (!isAppearBigBook) {//이미 작은책상태일때는, 이벤트 패스.
            return;
        }

		if(themeFoldListener != null) {
			themeFoldListener();
		}

		CancelGenerateMapIcon();
		
		CloseBigBook();
	}

	/// <summary>
	/// Schedules the big book to reappear after the delay. The variant depends on whether stage
	/// results are queued. If the big book is visible, a copy plays the fold as in CloseBigBook,
	/// but without the early-Appear shortcut. The real book and map are then hidden and the small
	/// books refreshed.
	/// </summary>
	public void ThemeChanged(float delay = 0.5f) {
		CancelGenerateMapIcon();

		CancelInvoke("AppearBigBook");
		if(Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList.Count == 0)
		{
			Invoke("AppearBigBook", delay);
		}
		else
		{
			Invoke("AppearBigBookMultiple", delay);
		}

		if(NGUITools.GetActive(bookBigAnimator)) {
			Animator tempObj = Instantiate(bookBigAnimator) as Animator;

			tempObj.transform.parent = transform;
			tempObj.transform.localPosition = Vector3.zero;

			tempObj.gameObject.AddComponent<UIPanel>();
            GameObjectDestroy gameObjectDestroy = tempObj.gameObject.AddComponent<GameObjectDestroy>();
			gameObjectDestroy.durationTime = foldBookDestroyTime;

			if(_isAnimReverse) {
				tempObj.SetTrigger(_trigger_CloseR);
			}
			else {
				tempObj.SetTrigger(_trigger_CloseL);
			}

			Collider[] col = tempObj.gameObject.GetComponentsInChildren<Collider>();
			foreach(Collider c in col)
			{
				c.enabled = false;
			}

			resetBigBookColor(tempObj.gameObject);

			if(null != _bookMap) {
				if(_isAnimReverse) {
					_bookMap.CloneBookMap(tempObj.transform, false);
				}
				else {
					_bookMap.CloneBookMap(tempObj.transform, true);
				}
			}
		}
		
		
		NGUITools.SetActive(bookBigAnimator.gameObject, false);
		
		if(null != _bookMap) {
			_bookMap.Hide();
		}

		UpdateThemeAppearance();
	}

	/// <summary>
	/// Returns false when already on the target or already moving to it. Otherwise it cancels any
	/// drag or swipe, stops the clip, picks up the scrub point with DragInit and sets the
	/// direction. FocusOnMoveUpdate then moves the shelf each frame.
	/// </summary>
	public bool FocusOnMove(int focusTheme, System.Action finishListener = null) {
		if(_themeIndex == focusTheme || _focusThemeIndex == focusTheme) {
			return false;
		}
		
		this._focusOnMove = true;
		this._focusThemeIndex = focusTheme;
		this._focuseMoveFinishListener = finishListener;
		this._isDragging = false;
		this._isSwiping = false;
		
		bookAnimation.Stop();
		DragInit();
		
		if(this._themeIndex > this._focusThemeIndex) {
			SetDragDir(EBookShelfDragDir.Left);
		} else if(this._themeIndex < this._focusThemeIndex) {
			SetDragDir(EBookShelfDragDir.Right);
		}
		return true;
	}
	
	public void FocusMoveEnd() {
		this._focusOnMove =  false;
		this._focusThemeIndex = -1;
		this._focuseMoveFinishListener = null;
	}

	/// <summary>
	/// Opens the big book at once if it is hidden, and drops any scheduled opening.
	/// </summary>
	private void CheckBigBookAppear()
	{
		if(NGUITools.GetActive (bookBigAnimator) == false)
		{
			CancelInvoke("AppearBigBook");
			AppearBigBook();
		}
	}

	/// <summary>
	/// Returns null for indices outside the current map's dummy array.
	/// </summary>
	public Transform GetDummyIconTransform(int index) {
		if(index < 0 || index >= _bookMap.dummyArray.Length) {
			return null;
		}

		return _bookMap.dummyArray[index];
	}

	public void OnStageEnter() {
		if(OnStageEnterListener != null) {
			OnStageEnterListener();
		}
	}

	/// <summary>
	/// Debug text of the drag and slide state; the theme index is shown starting from 1.
	/// </summary>
	public string ToString_Dev() {
		var builder = new System.Text.StringBuilder(512);

		builder.AppendFormat("ThemeIndex: {0}\n", (_themeIndex+1));
		builder.AppendFormat("Direction: {0}\n", this._bookShelfDragDir.ToString());
		builder.AppendFormat("Anim Time: {0}\n", this._bookSlideAniTime.ToString());
		builder.AppendFormat("BookAnimComplete: {0}\n", this._AnimBookSlideComplete.ToString());
		builder.AppendFormat("UpdateThemeFlag: {0}\n", this._UpdateThemeFlag.ToString());
		builder.AppendFormat("Press: {0}\n", this._TouchPress.ToString());
		builder.AppendFormat("_isDragging: {0}\n", this._isDragging.ToString());
		builder.AppendFormat("Swiping: {0}\n", this._isSwiping.ToString());
		builder.AppendFormat("\n");
		
		builder.AppendFormat("Click Delta: {0} {1} {2}\n", 
		                     this._TouchTotalDelta.x.ToString(),
		                     this._TouchTotalDelta.y.ToString(),
		                     this._TouchTotalDelta.z.ToString());
		builder.AppendFormat("Click Power: {0}\n", this._TouchTotalDelta.magnitude.ToString());
		
		builder.AppendFormat("Delta: {0} {1} {2}\n",
		                     this._TouchDelta.x.ToString(),
		                     this._TouchDelta.y.ToString(),
		                     this._TouchDelta.z.ToString());
		builder.AppendFormat("Delta Power: {0}\n", this._TouchDelta.magnitude.ToString());
		builder.AppendFormat("Delta Time: {0}\n", (this._TouchCurrTime - this._TouchPrevTime).ToString());
		
		builder.AppendFormat("Anim PlayTime: {0}\n", _AnimBookSlideState.time.ToString());
		
		Vector3 touchPos = TouchUtil.TouchPosition;
		builder.AppendFormat("TouchPos: {0} {1} {2}\n", touchPos.x.ToString(), touchPos.y.ToString(), touchPos.z.ToString());
		
		return builder.ToString();
	}

	/// <summary>
	/// Puts the shelf in reverse orientation and refreshes it without folding, then plays the
	/// disappear clip. CancelInvoke with no arguments stops every pending call on this component,
	/// and StopAllCoroutines ends the result and reservation coroutines. Queued results are
	/// discarded and the big book closes with AppearReverse.
	/// </summary>
	public void CloseBookShelf() {
		_isAnimReverse = true;
		
		_themeUnlockReserved = false;
		
		UpdateTheme (_themeIndex, true);
		
		bookAnimation.Stop();
		bookAnimation.Play("AnimBookDisappear");
		
		StopAllCoroutines();
		CancelInvoke();
		
		Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList.Clear();
		
		_clearStageDataList.Clear();
		
		CloseBigBook(true);
	}

	/// <summary>
	/// Setting this to false makes Update run CheckAppearBook again.
	/// </summary>
	public void SetBookAppeared(bool Appeared) {
		_isBookAppeared = Appeared;
	}

	/// <summary>
	/// Returns false when the current map has no spot for the stage.
	/// </summary>
	public bool SelectPin(int stageID)
	{
		UI_MapSpot mapSpot = _bookMap.findMapSpot (stageID);

		if (null == mapSpot) {
			return false;
		}

		mapSpot.OnSelectPin();

		return true;
	}

	/// <summary>
	/// Book colours are applied only in the ScenarioLobby mode and reversed in every other mode.
	/// </summary>
	private void OnModeChange(GameModeLobby.LobbyMode newMode) {
		ApplyBookColors (GameModeLobby.LobbyMode.ScenarioLobby == newMode);
	}

	/// <summary>
	/// Unsubscribes only if the framework still exists and the game mode is the lobby, the same
	/// condition under which Start subscribed.
	/// </summary>
	void OnDestroy()
	{
		if (!Singleton<GameFramework>.IsExistInstance ())
			return;
		var gmlobby = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
		if (null == gmlobby) {
			return;
		}

		gmlobby.OnEnterLobbyEventListener -= OnModeChange;
	}

	/// <summary>
	/// Dispose destroys each listed object, deactivates each object in the disable list, then runs
	/// _action if it is set.
	/// </summary>
	private class CoroutineDispose : System.IDisposable
	{
		public IEnumerator _coroutine;
		public System.Action _action;
		public List<GameObject> _destroyObjectList = new List<GameObject>();
		public List<GameObject> _disableObjectList = new List<GameObject>();

		public void Dispose()
		{
			foreach(GameObject destroyObject in _destroyObjectList)
			{
				Destroy(destroyObject);
			}

			foreach(GameObject disableObject in _disableObjectList)
			{
				disableObject.SetActive(false);
			}

			if(_action != null)
			{
				_action();
			}
		}
	}
}
