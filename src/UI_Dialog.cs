/*
 * Plays a scenario scene as an NGUI dialog overlay. Show resets the per-scene state, loads the
 * background and music, and starts the first frame. After that, Update drives the current
 * FrameData every frame and moves to the next one whenever the current one reports it is no longer
 * valid. Touches are split into taps and holds by a 0.25 second real-time threshold and forwarded
 * to the current frame. When the last frame ends, the dialog waits for every cinematic started
 * through PlayCinematic; CloseDialog then restores the pause button and in-game UI and fades the
 * scenario panel out, and FinishedHideDialog releases time scale, music, textures and the dialog.
 * Background and character blur are eased each frame by two UITextureBlur helpers configured
 * through InitBlur.
 */
using UnityEngine;
using ProjectA;
using System.Collections.Generic;

public class UI_Dialog : UIBase
{
	/// <summary>
	/// Inspector-set layout for one side of the dialog: the pivot of the name label and the
	/// positions of the character image and name.
	/// </summary>
	[System.Serializable]
	public class DialogPosition
	{
		public UIWidget.Pivot pivotCharacterName;
		public Vector2 characterImagePos;
		public Vector2 characterNamePos;
	}

	/// <summary>
	/// Groups the three stacked textures of one portrait (body, expression, eye-blink layer) so
	/// they can be toggled and copied as a unit.
	/// </summary>
	[System.Serializable]
	public class UITextureCharacter
	{
		/// <summary>
		/// 캐릭터 일러스트
		/// </summary>
		public UITexture character;
		/// <summary>
		/// 표정
		/// </summary>
		public UITexture expression;
		/// <summary>
		/// 눈 깜박이 효과
		/// </summary>
		public UITexture expressionEye;

		public void SetActive(bool active)
		{
			character.gameObject.SetActive(active);
			expression.gameObject.SetActive(active);
			expressionEye.gameObject.SetActive(active);
		}

		/// <summary>
		/// Copies every setting, depth included, from the source portrait, then lowers the depths
		/// by 3, 2 and 1. For example, source depths 10/11/12 become 7/9/11, so each copied layer
		/// sits below its source layer and the character &lt; expression &lt; eye order is kept.
		/// </summary>
		public void SetFrom(UITextureCharacter uiTextureCharacter)
		{
			SetTextureFrom(character, uiTextureCharacter.character);
			SetTextureFrom(expression, uiTextureCharacter.expression);
			SetTextureFrom(expressionEye, uiTextureCharacter.expressionEye);

			character.depth -= 3;
			expression.depth -= 2;
			expressionEye.depth -= 1;
		}

		/// <summary>
		/// MakePixelPerfect runs before width, height and scale are overwritten, so the final size
		/// is the source widget's size, not the texture's native size.
		/// </summary>
		private void SetTextureFrom(UITexture dest, UITexture from)
		{
			dest.mainTexture = from.mainTexture;
			dest.MakePixelPerfect();

			dest.transform.localScale = from.transform.localScale;
			dest.transform.localPosition = from.transform.localPosition;

			dest.flip = from.flip;

			dest.alpha = from.alpha;
			dest.width = from.width;
			dest.height = from.height;
			dest.textureName = from.textureName;
			dest.material = from.material;
			dest.finalAlpha = from.finalAlpha;
			dest.depth = from.depth;
		}
	}

	public bool UseCurrentImageDissolve = false;

	//====================================
	// 캐릭터
	//====================================
	public DialogPosition leftDialogPosition;
	public DialogPosition rightDialogPosition;
	public GameObject bottomGroupObject;

	public float TalkNextCharTime = 0.05f;
	public float autoClickTime = 0.5f;
	public const float FastSpeedRate = 2.4f;// cannot be modify

	public float cutSceneAlphaSpeed = 1.2f;
	public float fastCutSceneAlphaSpeed = 3.3f;

	public float showIngameAlphaSpeed = 3.0f;

	public float basicCharacterPosY = 710.0f;

	public float eyeOpenTime = 5.5f;
	public float eyeCloseTime = 0.1f;

	public float characterScale = 1.0f;

	/// <summary>
	/// textureCharacter is the current speaker; texturePrevCharacter only receives copies of it
	/// through SetPrevCharacter.
	/// </summary>
	public UITextureCharacter textureCharacter;
	public UITextureCharacter texturePrevCharacter;
	public UITexture textureCutScene;
	public UITexture textureBg;
	public UILabel labelCharacterName;
	public UILabel labelTalk;
	public UILabel labelStageName;
	public GameObject objectSkip;
	public UISprite spriteDialogBg;
	public UISprite spriteStageNameBg;

	public AudioClip audioClipTap;

	public bool isRemoveSpaceDelay = true;
	public bool enableCharacterTranslate = true;

	public bool tutorialMode;
	/// <summary>
	/// When set, Update ends the last talk frame as soon as its text is complete and calls
	/// ProcessLastFrameData instead of marking the scene complete, so the dialog is not closed
	/// automatically.
	/// </summary>
	public bool triggerCloseDialog;

	/// <summary>
	/// Fired at the start of Show, before any state is reset.
	/// </summary>
	public System.Action dialogShowListener;
	/// <summary>
	/// Fired from CloseDialog after the scenario is recorded as played and before the camera, pause
	/// button and in-game UI are restored.
	/// </summary>
	public System.Action dialogBeforeEndListener;
	/// <summary>
	/// Invoked at most once: FinishedHideDialog and OnDestroy each clear it after calling it.
	/// </summary>
	public System.Action dialogEndListener;
	/// <summary>
	/// Receives the id of each frame right after its FrameBegin.
	/// </summary>
	public System.Action<int> dialogChangeFrameEvent;
	public System.Action dialogLastFrameEvent;

	float _alpha;
	float _cutSceneAlpha;
	bool _isUpdateInGameAlpha;

	SceneData _sceneData;
	FrameData _currentFrameData;

	/// <summary>
	/// _fullTalk and _talkIndex hold the typewriter state used by TalkNext and TalkEnd: the whole
	/// line and how many characters are shown.
	/// </summary>
	bool _isTalkComplete;
	int _nextFrameIndex;
	int _currentFrameIndex;
	int _beginFrameIndex;

	string _fullTalk;
	int _talkIndex;

	bool _isSkipping;

	/// <summary>
	/// True once a press has lasted 0.25 seconds and was reported to the frame as a hold.
	/// </summary>
	bool _isTouching;

	bool _isTouchBegan;

	/// <summary>
	/// Real time of the last press, compared in Update and OnTouchEnd to tell a hold from a tap.
	/// </summary>
	float _touchBeginTime;

	string _stageBgmName;

	bool _isAppearingCutScene;
	bool _isDisappearingCutScene;
	bool _isNeedConfirmCutScene;
	bool _isShowInGameUIAtEnd;

	/// <summary>
	/// These flags are indexed by frame index and sized to the frame count in Show.
	/// </summary>
	bool[] _cutSceneAppearEndArray;
	bool[] _cutSceneConfirmArray;
	bool[] _cutSceneDisappearmArray;

	bool _isClosing;
	/// <summary>
	/// True while a stay-time talk frame is in its stay period; during that time a press never
	/// turns into a hold.
	/// </summary>
	bool _isExistUseStayTime;

	bool _isClosed;

	/// <summary>
	/// Set by Update when the last frame ends without triggerCloseDialog; from then on Update
	/// checks the cinematics each frame and calls CloseDialog.
	/// </summary>
	bool _isAllFrameDataComplete;

	/// <summary>
	/// Arguments kept by ShowWithDelay until ShowInvoked runs.
	/// </summary>
	SceneData _reservedSceneData;
	string _reservedStageBgmName;
	bool _reservedIsShowIngameUIAtEnd;

	/// <summary>
	/// Remembers whether Show hid the pause button, so that CloseDialog re-shows it only in that
	/// case.
	/// </summary>
	bool _wasVisiblePauseButton;

	[HideInInspector]
	public bool firstTimeBlur = true;

	public float dialogueSpeedRate = 1.0f;

	/// <summary>
	/// Once OnSkip sets this, FinishedHideDialog does not mark the scenario play as complete.
	/// </summary>
	bool _skipped;

	public float blurMax = 2.5f;
	public string prevCharacterName = string.Empty;

	public float BlurBg
	{
		get;
		set;
	}

	public float BlurCharacter
	{
		get;
		set;
	}

	/// <summary>
	/// Handle returned by TimeManager.SetTimeScale; it is released before a new one is taken and
	/// again in FinishedHideDialog.
	/// </summary>
	int _timeKey = TimeManager.None_TimeKey;
	/// <summary>
	/// Multiplies the close fade speed: 0.4 * -3 * 1 gives -1.2 normally, and after a skip 0.4 * -3
	/// * 3.3333333 gives about -4.0.
	/// </summary>
	float _skipFadeSpeedRatio = 1.0f;
	float _alphaSpeed = 0.4f;

	/// <summary>
	/// Names started through PlayCinematic; the dialog closes only after the player reports each of
	/// them finished.
	/// </summary>
	List<string> _playCinematicList = new List<string>();
	UITextureBlur _textureBlurBg = new UITextureBlur();
	UITextureBlur _textureBlurCharacter = new UITextureBlur();

	/// <summary>
	/// Frames that have already run, in order, kept so they can be terminated by id or all together
	/// on close.
	/// </summary>
	List<FrameData> _processedFrameDataList = new List<FrameData>();

	UIPanel _ingamePanel;
	UIPanel _scenarioPanel;

	CinematicPlayer _cinematicPlayer;
	[SerializeField]
	public UI_TouchToStart touchMark;

	[SerializeField]
	public TranslateSpeedData translateSpeedData;

	public bool PlayByScenarioPlayer
	{
		get;
		set;
	}

	[System.Serializable]
	public class TranslateSpeedData
	{
		public float enterSpeed;
		public float enterAccel;
		public float outSpeed;
		public float outAccel;
	}

	/// <summary>
	/// Caches the two panels, takes the dialogue speed from the current language, and gives the
	/// background and character textures their own material copies, so changes made through these
	/// materials stay local to these two widgets.
	/// </summary>
	private void Awake()
	{
		_scenarioPanel = UIManager.Instance.topScenarioUI;
		_ingamePanel = UIManager.Instance.topStageUI;

		touchMark.doNotUseInvoke = true;

		//배속
		LanguageData langData = Singleton<LocalizeManager>.Instance.languageDataHandler.GetLanguageData(Singleton<LocalizeManager>.Instance.CurrentLanguage);
		dialogueSpeedRate = langData.dialogueSpeedRate;

		// 머터리얼 인스턴싱
		textureBg.material = new Material(textureBg.material);
		textureCharacter.character.material = new Material(textureCharacter.character.material);

		BlurBg = 0.0f;
		BlurCharacter = 0.0f;

		_textureBlurBg.texture = textureBg;
		_textureBlurCharacter.texture = textureCharacter.character;

		_textureBlurBg.SetInitialBlur(0.0f);
		_textureBlurCharacter.SetInitialBlur(0.0f);
	}

	/// <summary>
	/// Hides everything at once and shows the stored scene after the delay. Show calls
	/// CancelInvoke, so a direct Show before the delay elapses cancels this pending show.
	/// </summary>
	public void ShowWithDelay(SceneData sceneData, float delay, string stageBgmName = "", bool isShowInGameUIAtEnd = true)
	{
		_reservedSceneData = sceneData;
		_reservedStageBgmName = stageBgmName;
		_reservedIsShowIngameUIAtEnd = isShowInGameUIAtEnd;

		HideAll();

		Invoke("ShowInvoked", delay);
	}

	private void ShowInvoked()
	{
		Show(_reservedSceneData, _reservedStageBgmName, _reservedIsShowIngameUIAtEnd);
	}

	/// <summary>
	/// Resolves the chapter from the scene id; if no scene is found, nothing is shown and no
	/// listener fires.
	/// </summary>
	public void Show(int sceneId, string stageBgmName = "", bool isShowInGameUIAtEnd = true)
	{
		int chapterID = ScenarioDataManager.Instance.GetChapterIdBySceneId(sceneId);
		SceneData scene = ScenarioDataManager.Instance.GetSceneDataByID(chapterID, sceneId);

		if (scene == null)
		{
			return;
		}
		
		Show(scene, stageBgmName, isShowInGameUIAtEnd);
	}

	public void Show(SceneData sceneData, bool isShowInGameUIAtEnd = true)
	{
		Show(sceneData, string.Empty, isShowInGameUIAtEnd);
	}

	/// <summary>
	/// Requires the scenario panel cached in Awake; without it the call does nothing.
	/// </summary>
	public void Show(SceneData sceneData, string stageBgmName, bool isShowInGameUIAtEnd = true)
	{
		if (null == _scenarioPanel)
		{
			return;
		}

		if (dialogShowListener != null)
		{
			dialogShowListener();
		}

		_wasVisiblePauseButton = false;

		if(null != UIManager.Instance.GetUI("PauseButton"))
		{
			if(NGUITools.GetActive(UIManager.Instance.GetUI("PauseButton").gameObject))
			{
				_wasVisiblePauseButton = true;

				NGUITools.SetActive(UIManager.Instance.GetUI("PauseButton").gameObject, false);
			}
		}

		NGUITools.SetActive(UIManager.Instance.topScenarioUI.gameObject, true);

		// Also drops pending delayed BGM, SE or ShowInvoked calls left from a previous scene.
		CancelInvoke();

		_isExistUseStayTime = false;
		// Only the first talk frame with useStayTime gets the stay-time handlers, because the loop
		// stops there.
		for(int i = 0; i < sceneData.frameDataList.Count; ++i)
		{
			if(sceneData.frameDataList[i] is FrameDataTalk)
			{
				FrameDataTalk frame = sceneData.frameDataList[i] as FrameDataTalk;
				if(frame.useStayTime)
				{
					frame.OnBeginUseStayTime += OnBeginStayTime;
					frame.OnEndUseStayTime += OnEndStayTime;
					break;
				}
			}
		}

		_stageBgmName = stageBgmName;
		_sceneData = sceneData;

		_nextFrameIndex = 0;
		_currentFrameIndex = 0;

		_alpha = 1.0f;

		_isTalkComplete = false;

		_isTouching = false;
		_isTouchBegan = false;

		_isAppearingCutScene = false;
		_isNeedConfirmCutScene = false;

		_isUpdateInGameAlpha = false;
		_isSkipping = false;
		_isClosing = false;

		_currentFrameData = null;

		_isShowInGameUIAtEnd = isShowInGameUIAtEnd;

		_scenarioPanel.alpha = _alpha;

		_isAllFrameDataComplete = false;

		_cinematicPlayer = null;

		// FindObjectsOfTypeAll also returns inactive objects, so a disabled CinematicPlayer whose
		// name matches cinematicSceneName can be found and switched on. If none matches, the
		// player stays null and the cinematic calls do nothing.
		Object[] players = Resources.FindObjectsOfTypeAll(typeof(CinematicPlayer));
		for (int i = 0; i < players.Length; i++)
		{
			CinematicPlayer player = (CinematicPlayer)players[i];
			if (string.Compare(player.name, sceneData.cinematicSceneName) == 0)
			{
				player.gameObject.SetActive(true);
				_cinematicPlayer = player;
				break;
			}
		}

		_playCinematicList.Clear();

		_cutSceneAppearEndArray = new bool[sceneData.frameDataList.Count];
		_cutSceneConfirmArray = new bool[sceneData.frameDataList.Count];
		_cutSceneDisappearmArray = new bool[sceneData.frameDataList.Count];

		for (int i = 0; i < sceneData.frameDataList.Count; i++)
		{
			FrameData frameData = sceneData.frameDataList[i];
			_cutSceneAppearEndArray[i] = _cutSceneConfirmArray[i];
			_cutSceneDisappearmArray[i] = _cutSceneConfirmArray[i];
		}

		textureCutScene.gameObject.SetActive(false);

		HideTouchMark();

		// ApplySceneData sets the background and music, then DoSceneStartEffect starts frame 0
		// through DoNext; the frame list must not be empty.
		ApplySceneData();

		DoSceneStartEffect();

		// The stage name is hidden when the name is empty, a single space, or showSceneName is
		// false.
		if (string.IsNullOrEmpty(_sceneData.name) || " " == _sceneData.name || !_sceneData.showSceneName)
		{
			labelStageName.gameObject.SetActive(false);
		}
		else
		{
			labelStageName.gameObject.SetActive(true);
			labelStageName.text = _sceneData.name;
		}

		// Fades the scenario panel from 0 to 1, although its alpha was set to 1 above.
		Singleton<UIAlphaProcessor>.Instance.AddUI(_scenarioPanel, 0.0f, 1.0f, showIngameAlphaSpeed, null);

		// Update reads this flag to hold time at zero in tutorial mode and in stages with orderId
		// 1 to 3; FinishedHideDialog clears it.
		PlayDataManager.Instance.FreezeTimeScale = true;

		if(_sceneData.enableBlur == false)
		{
			BlurBg = 0.0f;
			BlurCharacter = 0.0f;

			_textureBlurBg.SetInitialBlur(0.0f);
			_textureBlurCharacter.SetInitialBlur(0.0f);
		}
	}

	private void OnBeginStayTime()
	{
		_isExistUseStayTime = true;
	}

	private void OnEndStayTime()
	{
		_isExistUseStayTime = false;
	}

	/// <summary>
	/// Both URLs must be at least four characters long, because their last four characters (a dot
	/// plus a three-letter extension) are cut off before loading.
	/// </summary>
	private void ApplySceneData()
	{
		if (_sceneData.bgImageUrl.Length != 0)
		{
			SetBgImage(_sceneData.bgImageUrl, _sceneData.bgImageXPosition);
		}
		else
		{
			SetBgImage(string.Empty, 0.0f);
		}

		if (_sceneData.bgmUrl.Length != 0)
		{
			PlayBgm(
				ProjectA.Util.ResourceLoad<AudioClip>(GameFramework.Instance.GetResourceType(), _sceneData.bgmUrl.Substring(0, _sceneData.bgmUrl.Length - 4)),
				_sceneData.bgmDelay);
		}
		else
		{
			if (Singleton<StageManager>.Instance.currentStageData != null && Singleton<StageManager>.Instance.currentStageData.stageType == 4)
			{
			}
		}
	}

	private void DoSceneStartEffect()
	{
		DoNext();
	}

	/// <summary>
	/// An empty name or a failed load hides the background. Otherwise the widget takes the image's
	/// original size (plus 2 pixels of width) and is shifted so that x = imageWidth/2 - 722/2 +
	/// offset; for example, a 1444-pixel image with offset 0 gets x = 722 - 361 = 361.
	/// </summary>
	private void SetBgImage(string textureName, float bgImageXPosition)
	{
		if (string.IsNullOrEmpty(textureName))
		{
			textureBg.gameObject.SetActive(false);
			return;
		}

		textureBg.mainTexture = Singleton<TextureManager>.Instance.Load(textureName.Substring(0, textureName.Length - 4), textureBg.mainTexture);	
		UIRoot uiRoot = UIManager.Instance.gameObject.GetComponent<UIRoot>();

		if (null != textureBg.mainTexture)
		{
			if (!NGUITools.GetActive(textureBg))
			{
				NGUITools.SetActive(textureBg.gameObject, true);
			}

			textureBg.MakePixelPerfect();

			float width = 722f;

			UITextureSetting.SizeData sizeData = Singleton<UITextureSetting>.Instance.GetSizeData(textureBg.mainTexture as Texture2D);
			textureBg.transform.localScale = Vector3.one;
			textureBg.width = (int)sizeData.originalSize.x + 2;
			textureBg.height = (int)sizeData.originalSize.y;

			Vector3 newPosition = new Vector3(sizeData.originalSize.x / 2f - width / 2f + bgImageXPosition,
				textureBg.transform.localPosition.y, textureBg.transform.localPosition.z);
			
			textureBg.transform.localPosition = newPosition;
		}
		else
		{
			NGUITools.SetActive(textureBg.gameObject, false);
		}
	}

	/// <summary>
	/// Shows the previous-speaker portrait as a copy of the current one, drawn at lowered depths.
	/// </summary>
	public void SetPrevCharacter()
	{
		texturePrevCharacter.SetActive(true);
		texturePrevCharacter.SetFrom(textureCharacter);
	}

	public void HidePrevCharacter()
	{
		texturePrevCharacter.SetActive(false);
	}

	string _reservedBgmName;
	int _reservedSeId;

	/// <summary>
	/// An unknown clip (empty name) does nothing. A zero delay plays at once; otherwise the name is
	/// stored and played by Invoke, so a second call before the invoke fires replaces the pending
	/// name.
	/// </summary>
	private void PlayBgm(AudioClip bgmClip, float delay)
	{
		_reservedBgmName = SoundManager.Instance.GetBgmNameByAudioClip(bgmClip);

		if (_reservedBgmName.Length == 0)
		{
			return;
		}

		if (MathUtil.NearlyEqual(0.0f, delay, float.Epsilon))
		{
			SoundManager.Instance.PlayBGM(_reservedBgmName, 0.0f);
		}
		else
		{
			Invoke("PlayReservedBgm", delay);
		}
	}

	/// <summary>
	/// An id of -1 means the clip is not registered, and nothing is played.
	/// </summary>
	private void PlaySe(AudioClip seClip, float delay)
	{
		_reservedSeId = SoundManager.Instance.GetSeIDByAudioClip(seClip);

		if (_reservedSeId == -1)
		{
			return;
		}

		if (MathUtil.NearlyEqual(0.0f, delay, float.Epsilon))
		{
			SoundManager.Instance.PlaySE(_reservedSeId);
		}
		else
		{
			Invoke("PlayReservedSe", delay);
		}
	}

	private void PlayReservedBgm()
	{
		if (_reservedBgmName.Length == 0)
		{
			return;
		}

		SoundManager.Instance.PlayBGM(_reservedBgmName, 0.0f);
	}

	private void PlayReservedSe()
	{
		SoundManager.Instance.PlaySE(_reservedSeId);
	}

	/// <summary>
	/// Without the window, the talk text gets a black outline. With the window, an existing outline
	/// is removed unless UseOutline is set.
	/// </summary>
	public void ShowTalkUI(FrameDataTalk frameDataTalk)
	{
		textureCharacter.SetActive(true);
		texturePrevCharacter.SetActive(true);
		labelCharacterName.gameObject.SetActive(true);
		labelTalk.gameObject.SetActive(true);
		spriteDialogBg.gameObject.SetActive(frameDataTalk.visibleWindow);

		if (!frameDataTalk.visibleWindow)
		{
			labelTalk.effectStyle = UILabel.Effect.Outline;
			labelTalk.effectColor = Color.black;
		}
		else if (labelTalk.effectStyle != UILabel.Effect.None && !UseOutline)
		{
			labelTalk.effectStyle = UILabel.Effect.None;
		}
	}

	public bool UseOutline
	{
		get;
		set;
	}

	public void HideTalkUI()
	{
		textureCharacter.SetActive(false);
		labelCharacterName.gameObject.SetActive(false);
		labelTalk.gameObject.SetActive(false);
		spriteDialogBg.gameObject.SetActive(false);
		texturePrevCharacter.SetActive(false);
	}

	private void ShowAll()
	{
		textureBg.gameObject.SetActive(true);
		objectSkip.gameObject.SetActive(true);
		textureCharacter.SetActive(true);
		labelCharacterName.gameObject.SetActive(true);
		labelTalk.gameObject.SetActive(true);
		spriteDialogBg.gameObject.SetActive(true);
		labelStageName.gameObject.SetActive(true);
	}

	private void HideAll()
	{
		textureBg.gameObject.SetActive(false);
		objectSkip.gameObject.SetActive(false);
		textureCharacter.SetActive(false);
		labelCharacterName.gameObject.SetActive(false);
		labelTalk.gameObject.SetActive(false);
		spriteDialogBg.gameObject.SetActive(false);
		textureCutScene.gameObject.SetActive(false);
		labelStageName.gameObject.SetActive(false);
	}

	/// <summary>
	/// The order matters: the completion check comes first, then an early return when no frame is
	/// running, then time-scale freezing, hold detection, the frame update, and finally advancing.
	/// </summary>
	void Update()
	{
		if (_isAllFrameDataComplete)
		{
			if( _cinematicPlayer == null )
			{
				CloseDialog();
			}
			else
			{
				bool isAllFinished = true;
				for (int i = 0; i < _playCinematicList.Count; ++i)
				{
					if (!_cinematicPlayer.IsFinish(_playCinematicList[i]))
					{
						isAllFinished = false;
						break;
					}
				}

				if (isAllFinished)
				{
					CloseDialog();
				}
			}
		}

		// It's not visible
		if (_currentFrameData == null)
		{
			UpdateBlur();
			return;
		}

		bool stopTimeScaling = false;

		if (Singleton<StageManager>.IsExistInstance())
		{
			stopTimeScaling = Singleton<StageManager>.Instance.currentStageData == null ?
				false : Singleton<StageManager>.Instance.currentStageData.orderId == 1 ||
						Singleton<StageManager>.Instance.currentStageData.orderId == 2 ||
						Singleton<StageManager>.Instance.currentStageData.orderId == 3;
		}

		// 말풍선 인식 넘어가지 않게 기능추가.
		if (PlayDataManager.Instance.IsTutorialMode || stopTimeScaling)
		{
			// When time is not already stopped, the old key is released and a new zero-scale key
			// is taken.
			if (PlayDataManager.Instance.FreezeTimeScale && Time.timeScale != 0.0f)
			{
				Singleton<TimeManager>.Instance.ReleaseTimeScale(_timeKey);
				_timeKey = Singleton<TimeManager>.Instance.SetTimeScale(0.0f);
			}
		}

		// realtimeSinceStartup keeps running while timeScale is 0, so a hold is still detected
		// after the 0.25 seconds even though the game is frozen.
		if (_isTouchBegan && !_isTouching && Time.realtimeSinceStartup - _touchBeginTime >= 0.25f)
		{
			_isTouching = true;
			_currentFrameData.IsTouching = true;
			_currentFrameData.BeginTouch();
		}

		bool isEquip = false;

		if (triggerCloseDialog && _nextFrameIndex == _sceneData.frameDataList.Count && _currentFrameData.type == FrameDataType.Talk)
		{
			isEquip = (_currentFrameData as FrameDataTalk).IsTalkComplete();
		}

		bool valid = _currentFrameData.Update();

		UpdateBlur();

		if (!valid || isEquip)
		{
			// NextFrameData post-increments the index, so equality with the count means the
			// current frame is the last one; with 3 frames, running frame 2 leaves _nextFrameIndex
			// at 3.
			if (_nextFrameIndex == _sceneData.frameDataList.Count)
			{
				if (_currentFrameData.type == FrameDataType.Fade)
				{
					FrameDataFade fadeData = (FrameDataFade)_currentFrameData;
					// CloseDialog and FinishedHideDialog read this to decide whether to run a
					// camera fade-in or remove the CameraFade.
					isLastFrameDataFadeOut = (fadeData.fadeType == FrameDataFadeType.FadeOut);
				}

				_currentFrameData = null;

				if (triggerCloseDialog == false)
				{
					_isAllFrameDataComplete = true;
				}
				else
				{
					ProcessLastFrameData();
				}
			}
			else
			{
				NextFrameData();
			}
		}
	}

	/// <summary>
	/// Does nothing when no scene is loaded or blur is disabled; otherwise each helper moves its
	/// stored value one step toward its target.
	/// </summary>
	private void UpdateBlur()
	{
		if(_sceneData == null)
		{
			return;
		}
		
		if(_sceneData.enableBlur == false)
		{
			return;
		}

		BlurBg = _textureBlurBg.Update(BlurBg);
		BlurCharacter = _textureBlurCharacter.Update(BlurCharacter);
	}

	/// <summary>
	/// Requires a BoxCollider on this object; disabling it stops the dialog from receiving further
	/// touches while the last frame is handed to the listener.
	/// </summary>
	public void ProcessLastFrameData()
	{
		HideTouchMark();

		BoxCollider myCollider = GetComponent<BoxCollider>();
		myCollider.enabled = false;

		if (dialogLastFrameEvent != null)
		{
			dialogLastFrameEvent();
		}
	}

	/// <summary>
	/// Requests are ignored once closing has begun.
	/// </summary>
	public void ShowTouchMark()
	{
		if (_isClosing)
		{
			return;
		}
		
		touchMark.Show();
		
	}

	public void HideTouchMark()
	{
		touchMark.Hide();
	}

	/// <summary>
	/// Shows the whole line at once; repeated calls do nothing. The cut scene appears only if a
	/// texture is set, it has not already appeared for this frame index, and it is not currently
	/// appearing or awaiting confirmation.
	/// </summary>
	private void TalkEnd()
	{
		if (_isTalkComplete)
		{
			return;
		}

		_isTalkComplete = true;
		_talkIndex = _fullTalk.Length;
		labelTalk.text = _fullTalk;

		if (!_cutSceneAppearEndArray[_currentFrameIndex] && null != textureCutScene.mainTexture && !_isAppearingCutScene && !_isNeedConfirmCutScene)
		{
			textureCutScene.gameObject.SetActive(true);
			_isAppearingCutScene = true;
		}
	}

	/// <summary>
	/// During a stay period, the press time is still recorded, so releasing can still be reported
	/// as a tap even though no hold can start.
	/// </summary>
	public void OnTouchBegin()
	{
		if (_currentFrameData == null)
		{
			return;
		}

		if (!_isExistUseStayTime)
		{
			_isTouchBegan = true;
		}

		_isTouching = false;
		_touchBeginTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// A release under 0.25 seconds after the press counts as a tap (for example at 0.1 s); a
	/// longer one ends the hold the frame was told about.
	/// </summary>
	public void OnTouchEnd()
	{
		if (_currentFrameData == null)
		{
			return;
		}

		_isTouchBegan = false;
		_isTouching = false;

		if (Time.realtimeSinceStartup - _touchBeginTime < 0.25f)
		{
			_touchBeginTime = 0;
			_currentFrameData.Tap();
		}
		else
		{
			_currentFrameData.IsTouching = false;
			_currentFrameData.EndTouch();
		}
	}

	/// <summary>
	/// Set through FinalCoverNotice; when true, FinishedHideDialog destroys the "ScreenCover" UI.
	/// </summary>
	bool _finalCoverOpenedByFrame = false;

	public void FinalCoverNotice(bool turnOn)
	{
		_finalCoverOpenedByFrame = turnOn;
	}

	/// <summary>
	/// Runs once per show because of _isClosing. With in-game UI enabled, the panel fades from 1 to
	/// 0 and FinishedHideDialog runs as the fade callback; otherwise it runs at once.
	/// </summary>
	private void CloseDialog()
	{
		if (_isClosing)
		{
			return;
		}

		_isClosing = true;

		HideTouchMark();

		SetPlayedScenario();

		if (dialogBeforeEndListener != null)
		{
			dialogBeforeEndListener();
		}

		Camera gameCamera = CameraManager.Instance.GetGameCamera();
		if (gameCamera != null && !gameCamera.enabled)
		{
			gameCamera.enabled = true;
		}

		if (_wasVisiblePauseButton && null != UIManager.Instance.GetUI<UI_PauseButton>("PauseButton"))
		{
			UIManager.Instance.GetUI("PauseButton").gameObject.SetActive(true);
		}
		_wasVisiblePauseButton = false;

		if (_isShowInGameUIAtEnd)
		{
			if (_cinematicPlayer != null)
			{
				_cinematicPlayer.AlphaProcess(1.0f, 0.0f, _alphaSpeed * (-3.0f) * _skipFadeSpeedRatio, false);			
			}

			Singleton<UIAlphaProcessor>.Instance.AddUI(_scenarioPanel, 1.0f, 0.0f, _alphaSpeed * (-3.0f) * _skipFadeSpeedRatio, FinishedHideDialog);
			UIManager.Instance.RestoreTopStageUI();
			UIManager.Instance.topStageUI.gameObject.SetActive(true);
		}
		else
		{
			FinishedHideDialog(_scenarioPanel, 1.0f);
		}

		// If the last frame was a fade-out, a CameraFade is added when missing, the camera fades
		// back in and the scenario UI is hidden immediately.
		if (isLastFrameDataFadeOut)
		{
			CameraFade cameraFade = UIManager.Instance.uiCamera.GetComponent<CameraFade>();

			if(cameraFade == null)
			{
				cameraFade = UIManager.Instance.uiCamera.gameObject.AddComponent<CameraFade>();
			}
			
			cameraFade.FadeIn(1f, 1f, 0f);

			NGUITools.SetActive(UIManager.Instance.topScenarioUI.gameObject, false);
		}

		// A frame still playing, as on a skip, is ended with the finished ones.
		if (_currentFrameData != null)
			_processedFrameDataList.Add(_currentFrameData);

		// FrameDataBgm entries are not terminated here, so their music is left running.
		RemoveProcessedFrameDataAll(true);
	}

	public void ForceCloseDialog()
	{
		CloseDialog();
	}

	/// <summary>
	/// The list is cleared afterwards, including entries skipped as BGM.
	/// </summary>
	private void RemoveProcessedFrameDataAll(bool exceptBgm)
	{
		foreach (FrameData item in _processedFrameDataList)
		{
			if( exceptBgm && item is FrameDataBgm)
			{
				continue;
			}

			item.Terminate();
		}

		_processedFrameDataList.Clear();
	}

	private void UnloadTextures()
	{
		Singleton<TextureManager>.Instance.UnloadAllTextures();

		textureBg.mainTexture = null;
		textureCharacter.character.mainTexture = null;
		textureCutScene.mainTexture = null;
	}

	/// <summary>
	/// Runs after the panel has faded out. It marks the play complete unless skipped, resumes the
	/// stage BGM, releases the frozen time scale, fires and clears the end listener, removes the
	/// cinematic and any leftover camera fade, and unloads textures; DestroyDialog comes last.
	/// </summary>
	private void FinishedHideDialog(UIRect ui, float finalAlpha)
	{
		_isUpdateInGameAlpha = true;
		_fullTalk = null;		

		if(_skipped == false && PlayDataManager.Instance.ScenarioPlayDataType != ScenarioPlayType.None)
		{
			PlayDataManager.Instance.SetScenarioPlayComplete(PlayDataManager.Instance.ScenarioPlayStageNo, PlayDataManager.Instance.ScenarioPlayDataType);
		}

		if (_stageBgmName.Length != 0)
		{
			SoundManager.Instance.PlayBGM(_stageBgmName, true, 0.0f);
		}

		Singleton<TimeManager>.Instance.ReleaseTimeScale(_timeKey);
		PlayDataManager.Instance.FreezeTimeScale = false;
		
		if (dialogEndListener != null)
		{
			dialogEndListener();
			dialogEndListener = null;
		}

		if (_cinematicPlayer != null)
		{
			Object.Destroy(_cinematicPlayer.gameObject);
		}

		if (!isLastFrameDataFadeOut)
		{
			CameraFade cameraFade = UIManager.Instance.uiCamera.GetComponent<CameraFade>();	

			if(cameraFade != null)
			{
				Object.Destroy(cameraFade);
			}

		}

		if (_finalCoverOpenedByFrame)
		{
			UIManager.Instance.DestroyUI("ScreenCover");
		}

		UnloadTextures();

		UIManager.Instance.DestroyDialog();
	}

	/// <summary>
	/// Searches the chapters in order for the scene id; if no chapter contains it, nothing is
	/// recorded.
	/// </summary>
	private void SetPlayedScenario()
	{
		int chapterId = -1;
		var chapterCount = ScenarioDataManager.Instance.GetChapterCount();
		for (int i = 0; i < chapterCount; i++)
		{
			ChapterData data = ScenarioDataManager.Instance.GetChapterData(i);
			if (data.IsHaveScene(_sceneData.id))
			{
				chapterId = data.id;
				break;
			}
		}

		if (chapterId == -1)
		{
			return;
		}

		PlayDataManager.Instance.AddPlayedScenario(chapterId, _sceneData.id);
	}

	/// <summary>
	/// Records the index of the frame about to start, before NextFrameData increments
	/// _nextFrameIndex.
	/// </summary>
	private void DoNext()
	{
		if (!objectSkip.activeSelf)
		{
			objectSkip.gameObject.SetActive(true);
		}

		HideTouchMark();

		_currentFrameIndex = _nextFrameIndex;
		NextFrameData();
	}

	/// <summary>
	/// Only frames already moved past are searched, and only the first frame with that id is
	/// terminated.
	/// </summary>
	public void TerminateFrameData(int frameID)
	{
		foreach (FrameData item in _processedFrameDataList)
		{
			if (frameID == item.id)
			{
				item.Terminate();
				return;
			}
		}
	}

	/// <summary>
	/// Without a player the name is not recorded, so the close does not wait for it.
	/// </summary>
	public void PlayCinematic(string cinematicName)
	{
		if (_cinematicPlayer != null)
		{
			_cinematicPlayer.Play(cinematicName);
			_playCinematicList.Add(cinematicName);
		}
	}

	/// <summary>
	/// The fade speed is 1/time, for example 2 for 0.5 seconds, or 10000 when time is 0. Clearing
	/// the list means the close no longer waits for these cinematics.
	/// </summary>
	public void OffCinematic(float time)
	{
		if( _cinematicPlayer != null )
		{
			float speed = 10000.0f;

			if( time != 0.0f )
			{
				speed = 1.0f / time;
			}

			_playCinematicList.Clear();
			_cinematicPlayer.AlphaProcess(1.0f, 0.0f, speed, false);	
		}
	}

	/// <summary>
	/// Needs at least one frame left at _nextFrameIndex. The previous frame is stored and ended
	/// before the next one begins, and the next one inherits the current hold state.
	/// </summary>
	private void NextFrameData()
	{
		HideTouchMark();

		if (_currentFrameData != null)
		{
			_processedFrameDataList.Add(_currentFrameData);
			_currentFrameData.FrameEnd();
		}

		_currentFrameData = _sceneData.frameDataList[_nextFrameIndex++];

		_currentFrameData.FrameBegin();
		_currentFrameData.IsTouching = _isTouching;

		// Notice event
		if (dialogChangeFrameEvent != null)
		{
			dialogChangeFrameEvent(_currentFrameData.id);
		}
	}

	/// <summary>
	/// Reveals one more character per call; for "Hi!", _talkIndex goes 1, 2, 3, and at 3 the line
	/// is complete and the cut scene appears if a texture is set.
	/// </summary>
	private void TalkNext()
	{
		if (_fullTalk == null)
		{
			return;
		}

		if (_fullTalk.Length == _talkIndex)
		{
			return;
		}

		labelTalk.text = _fullTalk.Substring(0, ++_talkIndex);
		_isTalkComplete = (_talkIndex == _fullTalk.Length);

		if (null != textureCutScene.mainTexture && _isTalkComplete)
		{
			textureCutScene.gameObject.SetActive(true);
			_isAppearingCutScene = true;
		}
	}

	/// <summary>
	/// _skipped is set even on repeated calls. Only the first call speeds up the fade by 3.3333333,
	/// cancels pending invokes and closes.
	/// </summary>
	public void OnSkip()
	{
		_skipped = true;

		if (_isSkipping)
		{
			return;
		}

		_isSkipping = true;
		_skipFadeSpeedRatio = 3.3333333f;

		CancelInvoke();

		CloseDialog();
	}

	public enum TextureBlurTarget
	{
		Bg,
		Character
	}

	/// <summary>
	/// Does nothing when the scene disables blur, and falls back to the default blur data when none
	/// is given. Increase targets ratio * blurMax; for example, ratio 0.5 and blurMax 2.5 give
	/// 1.25, and with a time of 0.5 the speed is 2.5. Decrease targets 0 at that same speed. A zero
	/// time sets speed 0, and at a begin it also resets the blur to 0.
	/// </summary>
	public void InitBlur(FrameDataTalk.EffectState state, TextureBlurTarget target, bool begin, ScenarioDataManager.ScenarioBlurData blurData = null)
	{
		if(_sceneData.enableBlur == false)
		{
			return;
		}

		UITextureBlur textureBlur = null;

		if(blurData == null)
		{
			blurData = ScenarioDataManager.Instance.ScenarioDefaultBlurData;
		}

		ScenarioBlurBaseData blurDataFinal;
		float initialValue = 0.0f;

		switch(target)
		{
			case TextureBlurTarget.Bg:
			{
				textureBlur = _textureBlurBg;
				blurDataFinal = blurData.blurBg;
				initialValue = BlurBg;
			}
			break;
			case TextureBlurTarget.Character:
			{
				textureBlur = _textureBlurCharacter;
				blurDataFinal = blurData.blurCharacter;
				initialValue = BlurCharacter;
			}
			break;

			default:
			{
				textureBlur = _textureBlurCharacter;
				blurDataFinal = blurData.blurCharacter;
				initialValue = BlurCharacter;
			}
			break;
		}

		textureBlur.blurState = state;

		switch(state)
		{
			case FrameDataTalk.EffectState.Increase:
			{
				textureBlur.to = blurDataFinal.ratio * blurMax;

				if((begin ? blurDataFinal.beginTime : blurDataFinal.endTime) == 0.0f)
				{
					textureBlur.speed = 0.0f;

					if(begin == true)
					{
						textureBlur.SetInitialBlur(0.0f);
					}
				}
				else
				{
					textureBlur.speed = textureBlur.to / (begin ? blurDataFinal.beginTime : blurDataFinal.endTime);

					if(begin == true)
					{
						textureBlur.SetInitialBlur(initialValue);
					}
				}
			}
			break;

			case FrameDataTalk.EffectState.Decrease:
			{
				textureBlur.to = 0.0f;

				if((begin ? blurDataFinal.beginTime : blurDataFinal.endTime) == 0.0f)
				{
					textureBlur.speed = 0.0f;

					if(begin == true)
					{
						textureBlur.SetInitialBlur(0.0f);
					}
				}
				else
				{
					textureBlur.speed = blurDataFinal.ratio * blurMax / (begin ? blurDataFinal.beginTime : blurDataFinal.endTime);

					if(begin == true)
					{
						textureBlur.SetInitialBlur(initialValue);
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Uses endTime (begin is false) and does not reset the current value: the background blur
	/// eases down while the character blur eases up. The custom data is used only when
	/// useCustomBlur is set.
	/// </summary>
	public void EndBlur(FrameDataTalk.BlurData blurData)
	{
		InitBlur(FrameDataTalk.EffectState.Decrease, TextureBlurTarget.Bg, false, blurData.useCustomBlur ? blurData : null);
		InitBlur(FrameDataTalk.EffectState.Increase, TextureBlurTarget.Character, false, blurData.useCustomBlur ? blurData : null);
	}

	/// <summary>
	/// Fires the end listener if FinishedHideDialog has not already consumed it.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (dialogEndListener != null)
		{
			dialogEndListener();
			dialogEndListener = null;
		}
	}

	/// <summary>
	/// Always reports the back press as handled. With a tutorial present, it skips if the skip
	/// button is visible and otherwise terminates the app. With the scenario player open, it skips.
	/// Otherwise it opens a message box whose callback is OnSkip on this object.
	/// </summary>
	public override bool AndroidBackButton()
	{
		TutorialObject tutorial = GameObject.FindObjectOfType<TutorialObject>();
		if (null != tutorial)
		{
			if (objectSkip.gameObject.activeSelf)
			{
				OnSkip();
			}
			else
			{
				UIManager.Instance.TerminateApplication();
			}

			return true;
		}

		if(null != UIManager.Instance.GetUI("ScenarioPlayer"))
		{
			OnSkip();
			return true;
		}

		UIManager.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(10312), gameObject, "OnSkip", string.Empty, true);
		return true;
	}

	/// <summary>
	/// Set in Update when the last frame is a fade-out; read by CloseDialog and FinishedHideDialog.
	/// </summary>
	bool isLastFrameDataFadeOut = false;

	public bool offScreenCoverByCinematic = false;
}
