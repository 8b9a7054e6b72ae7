/*
 * Drives one stage pin on the scenario map: Init reads the stage from the theme's arrangement,
 * sets the pin's sprites through SetPinType, shows any hero the stage unlocks and a
 * Boss/Bonus/Hard label, and queues notices on NoticeFlowManager. NoticeFlowManager later calls
 * back into this object to play the gained-star effect, show mode-opening messages or SNS and
 * store-review prompts, and each path ends by reporting NoticeFinished. The star effect reveals
 * new stars one by one and hands each to the scenario lobby. It counts effects started against
 * effects ended to know when the notice is done, and Finished then stores the best clear and fires
 * the reserved listeners. Friend portraits for the stage rotate on a timer, and the pin rescales
 * by camera distance once stage entry begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProjectA;

/// <summary>
/// Init must run once after the pin is created, before SetPinType, OnSelectPin or OnShowHeroInfo,
/// because they read _stageData and _themeData.
/// </summary>
public class UI_MapSpot : MonoBehaviour {

	#region Serialize

	public UISprite spriteIconNew;
	public UISprite spriteIconLock;
	public UISprite spriteIconClosed;
	public GameObject spriteStarBg;
	public GameObject heroObject;
	public UISprite[] spriteStarArray;
	public UISprite spriteLeftSignImage;
	public UISprite spriteRightSignImage;
	public UISprite spriteAreaNameBg;
	public UILabel labelStageType;
	public UITexture textureHero;
	public UILabel labelAreaName;

	/// <summary>
	/// Seconds before the first friend-portrait swap and between later swaps; used only when more
	/// than one friend reached the stage.
	/// </summary>
	public float portraitRotateTime = 1f;

	public AudioClip touchSe;

	/// <summary>
	/// Speed passed to UIAlphaProcessor when the new icon fades from alpha 0 to 1.
	/// </summary>
	public float newIconAlphaSpeed = 1.5f;
	public float enableButtonDelay = 0.3f;
	public float sealFallingDelay = 1f;
	/// <summary>
	/// Wait before the gained-star effect begins; starFallingInterval is the wait before each
	/// single star is revealed.
	/// </summary>
	public float starEffectDelay = 1f;
	public float starFallingInterval = 0.1f;

	/// <summary>
	/// Delay handed to LTweenMotionPlayer.DelayedPlay on the debug stage-enter path.
	/// </summary>
	public float testDelay = 1f;

	public UITexture texturePortrait;
	public GameObject texturePortraitParent;

	public GameObject fxHeroRare;
	public GameObject fxHeroLegend;

	#endregion

	public delegate void StageClearEffectFinished();
	public delegate void StageSelected(UI_MapSpot spot);

	public StageSelected OnStageSelectedEvent;
	/// <summary>
	/// Multicast: each ReserveNewClearedEffect or ReserveNewRecordEffect call adds its listener, so
	/// reserving twice with the same listener makes Finished invoke it twice.
	/// </summary>
	public StageClearEffectFinished OnStageClearEffectFinishEvent;
	public int StageID { get; private set; }

	private MapPinType _pinType;
 
	private int _themeID;
	private bool _stageUnlockEffect;
	/// <summary>
	/// Stays false until OnStageEnter. Before that the scale is set only once in Start; after it,
	/// Update rescales every frame.
	/// </summary>
	private bool _needUpdatePosition = false;
	private UIButton _button;

	private StageData _stageData;
	private ThemeData _themeData;
	private int _clearGradeOld;
	private int _clearGradeNew;
	/// <summary>
	/// Index shared by themeData.stageArray and themeData.sealLeftArray, which are read in
	/// parallel.
	/// </summary>
	private int _stageIndexInArrangeData;

	/// <summary>
	/// Same length and order as _friendList; OnPortraitLoaded relies on that to replace an entry by
	/// index.
	/// </summary>
	private Texture2D[] _friendPortraitArray;
	private int _friendPortraitIndex;
	private List<cFacebookFriendInfo> _friendList;

	private MultipleClearStageData _multipleClearStageData;

	private bool isNewCleared;
	private bool isNewRecord;

	/// <summary>
	/// Set in SetPinType; when true, Init queues the gained-star notice.
	/// </summary>
	private bool IsGainedStar;
	/// <summary>
	/// Star effects handed to the lobby versus effects it has reported done; the gained-star notice
	/// finishes when the two are equal.
	/// </summary>
	private int _starEffectStart;
	private int _starEffectEnd;

	/// <summary>
	/// Index of the next star to reveal; it starts at the previous best clear grade, so only newly
	/// earned stars animate.
	/// </summary>
	private int _starIndex;

	#region debug

	/// <summary>
	/// Static, so it is shared by every pin: it holds the camera's local position saved before a
	/// debug zoom and restored on cancel.
	/// </summary>
	private static Vector3 _debugPos;

	#endregion

	/// <summary>
	/// Every pin subscribes to the bookshelf's stage-enter event, so all pins receive OnStageEnter,
	/// not just the selected one.
	/// </summary>
	void Start() {
		UI_BookShelf.Instance.OnStageEnterListener += OnStageEnter;
		UpdatePosition();
	}

	//--------------------------------------

	public void Init(ThemeData themeData, int stageIndexInArrangeData, MapPinType pinType, MultipleClearStageData multipleClearStageData) {
		StageID = themeData.stageArray[stageIndexInArrangeData];
		// May return null; the label, hero and stage-type steps below check for this.
		_stageData = GameDataManager.Instance.StageTable.GetStageData(StageID);
		_themeData = themeData;
		_stageIndexInArrangeData = stageIndexInArrangeData;
		_themeID = themeData.id;
		_multipleClearStageData = multipleClearStageData;

		// Only a NewStageUnlocked pin starts with the new icon visible.
		NGUITools.SetActive(spriteIconNew.gameObject, pinType == MapPinType.NewStageUnlocked);

		if (_stageData != null) {
			labelAreaName.text = _stageData.orderId.ToString();
		}
			
		// Must come before the isNewRecord and IsGainedStar checks, because SetPinType is what
		// computes IsGainedStar and _clearGradeNew.
		SetPinType(pinType);

		if (isNewRecord)
		{
			NewRecordEffect();
		}
		// The hero is shown only for pins not yet cleared (Disabled, Enabled, NewStageUnlocked).
		// The first unlocked item's typeVal2Array[0] is used as the unit ID. heroObject is
		// activated even when the item or unit lookup then fails.
		if (_stageData != null && _stageData.newHeroOpenArray.Length > 0)
		{
			if (pinType == MapPinType.Disabled || pinType == MapPinType.Enabled || pinType == MapPinType.NewStageUnlocked)
			{
				heroObject.SetActive(true);
				ItemData itemData = GameDataManager.Instance.itemDataHandler.GetData(_stageData.newHeroOpenArray[0]);
				if (itemData != null)
				{
					DefUnitData defUnitData = GameDataManager.Instance.DefUnitDataHandler.GetData(itemData.typeVal2Array[0]);

					if (defUnitData != null)
					{
						textureHero.gameObject.SetActive(true);
						textureHero.mainTexture = CastleDefenseUtil.LoadHeroPortrait(defUnitData);
						UdpateGradeFx(defUnitData.unitGrade);
					}
				}
			}
			else
			{
				textureHero.gameObject.SetActive(false);
			}
		}
		else
		{
			textureHero.gameObject.SetActive(false);
		}

		if (_stageData != null)
		{
			// The stage type number indexes stageTypeColorArray directly, so that array needs an
			// entry at each Boss, Bonus and Hard value.
			switch ((StageType)_stageData.stageType)
			{
				case StageType.Boss:
					labelStageType.gameObject.SetActive(true);
					labelStageType.text = Util.GetStageTypeText(StageType.Boss);
					labelStageType.color = UIManager.Instance.ShareProperty.stageTypeColorArray[_stageData.stageType];
					break;
				case StageType.Bonus:
					labelStageType.gameObject.SetActive(true);
					labelStageType.text = Util.GetStageTypeText(StageType.Bonus);
					labelStageType.color = UIManager.Instance.ShareProperty.stageTypeColorArray[_stageData.stageType];
					break;
				case StageType.Hard:
					labelStageType.gameObject.SetActive(true);
					labelStageType.text = Util.GetStageTypeText(StageType.Hard);
					labelStageType.color = UIManager.Instance.ShareProperty.stageTypeColorArray[_stageData.stageType];
					break;
				default:
					labelStageType.gameObject.SetActive(false);
					break;
			}
		}
		else
		{
			labelStageType.gameObject.SetActive(false);
		}

		// A single clear is queued with AddNotice; a multiple clear is queued with
		// AddNoticeWithoutUpdate plus the stage and theme IDs. Both call back GainedStarEffect,
		// and notifyStarEffectEnd later finishes the notice with the matching type.
		if (IsGainedStar) {
			if (_multipleClearStageData == null) {
				NoticeFlowManager.Instance.AddNotice(NoticeType.GainedStar, GainedStarEffect);
			}
			else {
				NoticeFlowManager.Instance.AddNoticeWithoutUpdate(NoticeType.GainedStarMultiple, GainedStarEffect, StageID, _themeID);
			}
		}

		// These notices are queued only on a first clear and in this order. Each compares the
		// stage's orderId with a configured constant, so usually at most a few match.
		if(pinType == MapPinType.FirstClear)
		{
			// ------ 防衛戦解禁 ------
			if (isOpenCastleDefenseMode(StageID))
				NoticeFlowManager.Instance.AddNotice(NoticeType.OpenCastleDefense, showOpenCastleDefense);

			if (IsOpenedBossMode(StageID))
				NoticeFlowManager.Instance.AddNotice(NoticeType.OpenBossChallenge, ShowOpenBossChallenge);

			if (IsOpenedGambleMode(StageID))
				NoticeFlowManager.Instance.AddNotice(NoticeType.OpenScoreChallenge, ShowOpenScoreChallenge);

			// SNS連携促す
			if (isRequestSnsStage(pinType,StageID))
				NoticeFlowManager.Instance.AddNotice(NoticeType.RequestSnsConnect, requestSnsConnect);
			// ストアレビュー促す
			if (isRequestStoreReview(pinType,StageID))
				NoticeFlowManager.Instance.AddNotice(NoticeType.RequestStoreReview, requestStoreReview);
		}

		InitFriendInfo();
	}

	/// <summary>
	/// Rare and Legend each turn on exactly one effect object; any other grade hides both.
	/// </summary>
	public void UdpateGradeFx(DefUnitGradeType gradeType)
	{
		switch (gradeType)
		{
			case DefUnitGradeType.Rare:
				fxHeroRare.SetActive(true);
				fxHeroLegend.SetActive(false);
				break;
			case DefUnitGradeType.Legend:
				fxHeroRare.SetActive(false);
				fxHeroLegend.SetActive(true);
				break;
			default:
				fxHeroRare.SetActive(false);
				fxHeroLegend.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// ストアレビュー促すメッセージ
	/// </summary>
	void requestStoreReview()
	{
		UI_StoreReviewGuideMessage requestStoreReviewMessage = UIManager.Instance.CreateUI<UI_StoreReviewGuideMessage>("StoreReviewGuideMessage", false, true);
	}

	public static void DoneNoticeLastStage()
	{
		// Static, so it can be called without a pin: it logs, then resets every notice through
		// SetAllNoticeInit.
		FileLogManager.Instance.WriteLog(FileLogName.NoticeFlow.ToString(),"MapSpot.DoneNoticeLastStage");
		NoticeFlowManager.Instance.SetAllNoticeInit();

	}

	/// <summary>
	/// 最後のステージかどうか
	/// </summary>
	/// <returns></returns>
	bool isLastStage()
	{
		// Scans from the end and skips zero entries, so the first non-zero entry alone decides.
		// Example: stageArray {11, 12, 0, 0} returns true for StageID 12; StageID 11 returns false
		// once i reaches 1.
		for (int i = _themeData.stageArray.Length - 1; i >= 0 ; i--)
		{
			if (_themeData.stageArray[i] == 0)
				continue;

			if (_themeData.stageArray[i] == StageID)
				return true;

			return false;
		}
		
		return false;
	}

	/// <summary>
	/// SNS連携促す
	/// </summary>
	void requestSnsConnect()
	{
		// With the flag set, the RequestSnsConnect UI is shown and its close action finishes the
		// notice. Otherwise a message box is shown; the two method names passed to Init match
		// SnsConnect and SnsNotConnect below, which take the message box as argument.
		if(PlayDataManager.Instance.UserData.hasLinkedToFacebook)
		{
			UI_RequestSnsConnect requestSnsConnectUI =
				UIManager.Instance.CreateUI<UI_RequestSnsConnect>("RequestSnsConnect", false, true);
			requestSnsConnectUI.OnCloseAction = onRequestSnsUIClose;
		}else
		{
			UI_MessageBox msgBox = UIManager.Instance.CreateUI<UI_MessageBox>("RewardMessageBox", true);
			msgBox.Init(
				GameDataManager.Instance.textDataHandler.GetText(14015), gameObject, "SnsConnect", "SnsNotConnect", false);
			msgBox.Show();
		}
	}

	void SnsConnect(UI_MessageBox msgBox)
	{
		// ログインはできないがベンゼンにSNSリンクの情報あり
		if (!BenzeneManager.Instance.IsBenzeneFaceBookConnected())
		{
			BenzeneManager.Instance.BenzeneFaceBookSnsDisConnect();
			SnsConnectManager.Instance.SnsConnect(null); // null:do nothing onSucceed callback
		}
		else
		{
			SnsConnectManager.Instance.ReqFriendList();
		}

		onRequestSnsUIClose(true);
	}
	void SnsNotConnect(UI_MessageBox msgBox)
	{
		onRequestSnsUIClose(false);
	}

	/// <summary>
	/// The flag is ignored; both answers only finish the RequestSnsConnect notice.
	/// </summary>
	void onRequestSnsUIClose(bool snsConnect)
	{
		NoticeFlowManager.Instance.NoticeFinished(NoticeType.RequestSnsConnect);
	}
	/// <summary>
	/// ストアレビューを促すステージかどうか
	/// </summary>
	/// <returns></returns>
	bool isRequestStoreReview(MapPinType pinType, int stageID)
	{
		// FirstClearでなければなにもしない
		if (pinType != MapPinType.FirstClear)
			return false;

		StageData stageData = GameDataManager.Instance.StageTable.GetStageData(stageID);
		if (stageData == null)
			return false;
		// indexがスケナリオクリアステージでないなら　処理しない
		if (stageData.orderId != GameDataManager.Instance.ClientConstant.constantData.Scenario.RequestStoreReviewStageOrderID)
			return false;


		return true;
	}

	/// <summary>
	/// 最終ステージをクリアした時に 
	/// すでにログインしてれば出さない
	/// </summary>
	/// <returns></returns>
	bool isRequestSnsStage(MapPinType pinType, int stageID)
	{
		// An existing Benzene SNS link is checked first, so linked players are never prompted,
		// whatever the stage.
		if (BenzeneManager.Instance.IsBenzeneFaceBookConnected())
			return false;

		// FirstClearでなければなにもしない
		if (pinType != MapPinType.FirstClear)
			return false;

		StageData stageData = GameDataManager.Instance.StageTable.GetStageData(stageID);
		if (stageData == null)
			return false;
		// indexがスケナリオクリアステージでないなら　処理しない
		if (stageData.orderId != GameDataManager.Instance.ClientConstant.constantData.Scenario.RequestFaceBookConnectStageOderID)
			return false;

		return true;
	}

	/// <summary>
	/// 防衛戦解禁のステージ
	/// </summary>
	/// <returns></returns>
	bool isOpenCastleDefenseMode(int stageID)
	{
		StageData stageData = GameDataManager.Instance.StageTable.GetStageData(stageID);
		if(stageData == null)
			return false;

		if (stageData.orderId == GameDataManager.Instance.GameConstant.constantData.CastleDefense.DefActivationStageOrderNumber)
			return true;
		
		return false;

	}

	/// <summary>
	/// ボスチャレンジ解禁のステージ
	/// </summary>
	/// <param name="stageID"></param>
	/// <returns></returns>
	bool IsOpenedBossMode(int stageID)
	{
		StageData stageData = GameDataManager.Instance.StageTable.GetStageData(stageID);
		if (stageData == null)
			return false;

		if (stageData.orderId == GameDataManager.Instance.GameConstant.constantData.Boss.ActivationStageOrderNumber)
			return true;

		return false;
	}

	/// <summary>
	/// スコアチャレンジ解禁のステージ
	/// </summary>
	/// <param name="stageID"></param>
	/// <returns></returns>
	bool IsOpenedGambleMode(int stageID)
	{
		StageData stageData = GameDataManager.Instance.StageTable.GetStageData(stageID);
		if (stageData == null)
			return false;

		if (stageData.orderId == GameDataManager.Instance.GameConstant.constantData.ScoreChallenge.ActivationStageOrderNumber)
			return true;

		return false;
	}


	void showDefRequestMoveLobby()
	{
	}

	void showOpenCastleDefense()
	{
		StartCoroutine( ShowNoticeModeUI(NoticeType.OpenCastleDefense ));
	}

	void ShowOpenBossChallenge()
	{
		StartCoroutine(ShowNoticeModeUI(NoticeType.OpenBossChallenge));
	}

	void ShowOpenScoreChallenge()
	{
		StartCoroutine(ShowNoticeModeUI(NoticeType.OpenScoreChallenge));
	}

	/// <summary>
	/// Creates NotifyOpenMode, fills its first child label with the mode's text, polls every frame
	/// until the UI is gone, then reports the notice finished. A notice type not in the switch
	/// leaves textId at 0.
	/// </summary>
	IEnumerator ShowNoticeModeUI(NoticeType noticeType)
	{
		// The one-frame wait moves UI creation out of the notice callback that started this
		// coroutine.
		yield return null;

		int textId = 0;

		UIBase ui = UIManager.Instance.CreateUI("NotifyOpenMode", false, true);
		UILabel label = ui.GetComponentInChildren<UILabel>();
		if(null != label)
		{
			switch (noticeType)
			{
				case NoticeType.OpenCastleDefense:
					textId = GameDataManager.Instance.ClientConstant.constantData.CastleDefense.ModeOpenTextId;
					break;
				case NoticeType.OpenBossChallenge:
					textId = GameDataManager.Instance.ClientConstant.constantData.BossChallenge.ModeOpenTextId;
					break;
				case NoticeType.OpenScoreChallenge:
					textId = GameDataManager.Instance.ClientConstant.constantData.ScoreChallenge.ModeOpenTextId;
					break;
			}

			label.text = GameDataManager.Instance.textDataHandler.GetText(textId);
		}

		// If creation gave no UI, the wait is skipped and the notice finishes at once.
		if (null != ui)
		{
			while (UIManager.Instance.GetUI("NotifyOpenMode") != null)
			{
				yield return null;
			}
		}

		NoticeFlowManager.Instance.NoticeFinished(noticeType);
	}

	IEnumerator showOpenCastleDefenseCoroutine()
	{
		yield return null;

		UI_CastleDefenseOpenMessage script =
			UIManager.Instance.CreateUI<UI_CastleDefenseOpenMessage>("CastleDefenseOpenMessage", false, true);
		// A Unity Object counts as false once it is null or destroyed, so this loop ends when the
		// message is closed.
		while(UIManager.Instance.GetUI<UI_CastleDefenseOpenMessage>())
			yield return null;

		NoticeFlowManager.Instance.NoticeFinished(NoticeType.OpenCastleDefense);
	}

	/// <summary>
	/// Same wait-until-closed pattern as ShowNoticeModeUI, for any UI name, with no label setup.
	/// </summary>
	IEnumerator showNoticeFlowUI(string uiName,NoticeType noticeType)
	{
		yield return null;

		UIBase ui = UIManager.Instance.CreateUI(uiName, false, true);
		if (ui != null)
		{
			while (UIManager.Instance.GetUI(uiName) != null)
			{
				yield return null;
			}
		}

		NoticeFlowManager.Instance.NoticeFinished(noticeType);
	}

	void InitFriendInfo() {

		// Friends are looked up by the stage's order ID, not by its stage ID.
		int stageOrder = GameDataManager.Instance.StageTable.GetStageOrderID(StageID);
		_friendList = NetDataManager.Instance.Friend.GetStageArrivedFriends(stageOrder);
		if (_friendList == null || _friendList.Count == 0) {
			texturePortrait.gameObject.SetActive(false);
			texturePortraitParent.gameObject.SetActive(false);
			return;
		}

		var count = _friendList.Count;
		_friendPortraitArray = new Texture2D[count];
		for (int i = 0; i < count; ++i) {
			cFacebookFriendInfo info = _friendList[i];
			// Each friend first gets a portrait from their portrait GUID, which is then replaced
			// by the cached profile picture when AddPortrait returns an entry. After the loop, the
			// visible texture is the last friend's.
			texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(info.userPortraitGuid);
			_friendPortraitArray[i] = (Texture2D)texturePortrait.mainTexture;

			PortraitCacheData cacheData = NetDataManager.Instance.AddPortrait(info.userIdx, info.profilePicture);
			if (cacheData != null) {
				// Pictures that finish loading later are written back into _friendPortraitArray
				// through OnPortraitLoaded.
				cacheData.onLoadingComplete = OnPortraitLoaded;
				_friendPortraitArray[i] = cacheData.texture;
				texturePortrait.mainTexture = cacheData.texture;
			}
		}

		if (count > 1) {
			InvokeRepeating("RotatePortrait", portraitRotateTime, portraitRotateTime);
		}
	}

	void RotatePortrait() {

		// Shows the current entry, then advances and wraps. With three friends the ticks show 0,
		// 1, 2, 0 and so on, the first after portraitRotateTime.
		texturePortrait.mainTexture = _friendPortraitArray[_friendPortraitIndex];
		if (++_friendPortraitIndex >= _friendPortraitArray.Length) {
			_friendPortraitIndex = 0;
		}

	}

	/// <summary>
	/// Replaces only the first friend with a matching userIdx. With one friend no rotation runs, so
	/// the visible texture is updated directly.
	/// </summary>
	void OnPortraitLoaded(PortraitCacheData cacheData) {
		var count = _friendList.Count;
		for (int i = 0; i < count; ++i) {
			cFacebookFriendInfo info = _friendList[i];
			if (info.userIdx == cacheData.userIdx) {
				_friendPortraitArray[i] = cacheData.texture;
				if (_friendList.Count == 1) {
					texturePortrait.mainTexture = cacheData.texture;
				}
				break;
			}
		}
	}

	void StageUnlockEffect()
	{
		NGUITools.SetActive(spriteIconNew.gameObject, true);

		// The icon fades in while EnableButton is scheduled enableButtonDelay seconds later.
		UIAlphaProcessor.Instance.AddUI(spriteIconNew, 0f, 1f, newIconAlphaSpeed, null);
		Invoke("EnableButton", enableButtonDelay);
	}

	/// <summary>
	/// Listeners added here run from Finished after the star effect. isNewRecord is read in Init,
	/// so ReserveNewRecordEffect needs to come before Init to have effect.
	/// </summary>
	public void ReserveNewClearedEffect(StageClearEffectFinished clearEffectFinishEventListener) {
		isNewCleared = true;
		OnStageClearEffectFinishEvent += clearEffectFinishEventListener;
	}

	public void ReserveNewRecordEffect(StageClearEffectFinished clearEffectFinishEventListener) {
		isNewRecord = true;
		OnStageClearEffectFinishEvent += clearEffectFinishEventListener;
	}

	void EnableButton()
	{
		_button.isEnabled = false;
	}

	void NewRecordEffect()
	{
	}

	void GainedStarEffect()
	{

		// Resets the start and end counters so each run of the effect is counted on its own.
		_starEffectEnd = _starEffectStart = 0;

		StartCoroutine(gainedStarEffect());
	}

	IEnumerator gainedStarEffect() {

		yield return new WaitForSeconds(starEffectDelay);

		NGUITools.SetActive(spriteStarBg, true);

		// The previous best is ScenarioBeginStageBestClear for a single clear, or the
		// multiple-clear record; it is the point where new stars begin.
		int clearRecordOld = PlayDataManager.Instance.ScenarioBeginStageBestClear;
		int clearRecordNew = 0;

		if (_multipleClearStageData != null) {
			clearRecordNew = _multipleClearStageData.clearRecordNew;
			clearRecordOld = _multipleClearStageData.clearRecord;
		}
		else {
			clearRecordNew = _clearGradeNew;
		}

		// With no cleared grade, every star is hidden and the early exit below follows.
		if (_clearGradeNew == 0) {
			for (int i = 0; i < spriteStarArray.Length; ++i) {
				spriteStarArray[i].gameObject.SetActive(false);
			}
		}
		else {
			// Before animating, only the stars already held are shown: the smaller of the new and
			// old grades. Example: new 3, old 1 shows only star 0.
			int clearGrade = _clearGradeNew;
			if (_multipleClearStageData == null) {
				if (clearGrade > clearRecordOld) {
					clearGrade = clearRecordOld;
				}
			} 
			else {
				if (clearGrade > _multipleClearStageData.clearRecord) {
					clearGrade = _multipleClearStageData.clearRecord;
				}
			}

			for (int i = 0; i < spriteStarArray.Length; ++i) {
				NGUITools.SetActive(spriteStarArray[i].gameObject, i < clearGrade, false);
			}
		}
		_starIndex = PlayDataManager.Instance.ScenarioBeginStageBestClear;
		if (_multipleClearStageData != null) {
			_starIndex = _multipleClearStageData.clearRecord;
		}
		// Returning here skips Finished, so the reserved listeners are not invoked for this run.
		if (_starIndex >= _clearGradeNew || _starIndex < 0 || spriteStarArray.Length <= _starIndex) {
			yield break;
		}


		// Number of newly earned stars. Example: new grade 3 from old 1 gives 2 drop boxes.
		var starCount = _clearGradeNew - _starIndex;

		UI_DropItem.Refresh();
		UI_DropItem.SetTotalBoxCount(starCount);

		while (true) {
			yield return new WaitForSeconds(starFallingInterval);

			var star = spriteStarArray[_starIndex];
			NGUITools.SetActive(star.gameObject, true);
			
			Animation anim = star.GetComponent<Animation>();
			if (anim) {
				anim.Play();
			}


			// Only stars handed to the lobby raise _starEffectStart, and the lobby calls
			// notifyStarEffectEnd when each one's effect ends.
			if (UIManager.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby") != null) {
				if (_multipleClearStageData != null) {
					UIManager.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby").ReserveGainedStarEffectMultiple(star.gameObject, notifyStarEffectEnd, StageID, _themeID);
				}
				else {
					UIManager.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby").ReserveGainedStarEffect(star.gameObject, notifyStarEffectEnd);
				}
				++_starEffectStart;
			}

			++_starIndex;
			// Without a server result, the loop runs until the new grade is reached. With a
			// result, it stops when _starIndex equals clearRecordNew, which is _clearGradeNew for
			// a single clear or the multiple-clear value.
			if ( NetDataManager.Instance.Scenario.scenarioFinishStageRes == null ) {
				// scenario resultはまだ取れていない状況なので、このループで全部のアニメを再生する
				if ( _clearGradeNew <= _starIndex ) {
					break;
				}
			} else {
				// scenario resultが取れていたら、1個づつアニメーションして 途中でアニメを切りたい。
				if ( _starIndex == clearRecordNew ) {
					break;
				}
			}
		}
		Finished();
	}


	/// <summary>
	/// Finishes the notice with the same type Init used to queue it, once every started effect has
	/// ended.
	/// </summary>
	void notifyStarEffectEnd(UnityEngine.GameObject obj) {
		++_starEffectEnd;
		FileLogManager.Instance.WriteLog(FileLogName.NoticeFlow.ToString(),"=== notifyStarEffectEnd, _starEffectStart: " + _starEffectStart + " _starEffectEnd: " + _starEffectEnd);
		if (_starEffectStart == _starEffectEnd) {
			FileLogManager.Instance.WriteLog(FileLogName.NoticeFlow.ToString(),"NoticeFinished(NoticeType.GainedStar) By ---------------- notifyStarEffectEnd");
			NoticeFlowManager.Instance.NoticeFinished(_multipleClearStageData == null ? NoticeType.GainedStar : NoticeType.GainedStarMultiple);
		}
	}

	void Update()
	{
		if (_needUpdatePosition)
			UpdatePosition();
	}

	/// <summary>
	/// Scales the pin by camera distance. The ratio is 1 + clamp(distance − 2, 0, 1), and the
	/// result is capped at 1.25 × 0.00125. Example: distance 2 or less gives 0.00125; distance 2.5
	/// gives 0.001875, capped to 0.0015625. Any distance past 2.25 hits the cap.
	/// </summary>
	public void UpdatePosition()
	{
		Camera cam = UIManager.Instance.uiSelectStage2dCamera.cachedCamera;
		
		if(null == cam)
		{
			// With no camera, a fixed non-uniform scale is used, with z already at the cap.
			gameObject.transform.localScale = new Vector3(0.00125f, 0.00125f, 0.0015625f);
			return;
		}
		
		float distance = Vector3.Distance(cam.transform.position, gameObject.transform.position);
		float scaleRatio = 1f + Mathf.Clamp(distance - 2f, 0f, 1f);
		float scale = Mathf.Clamp(0.00125f * scaleRatio,  0.00125f, 0.0015625f);
		gameObject.transform.localScale = new Vector3(scale, scale, scale);
	}

	public MapPinType GetMapPinType()
	{
		return _pinType;
	}

	void Finished() {
		if ( NetDataManager.Instance.Scenario.scenarioFinishStageRes != null ) {
			// Stores the server's clearingType as the new best, so the next star effect starts
			// counting from it.
			PlayDataManager.Instance.ScenarioBeginStageBestClear = NetDataManager.Instance.Scenario.scenarioFinishStageRes.clearingType;
		}

		if ( this.OnStageClearEffectFinishEvent != null )
			this.OnStageClearEffectFinishEvent();
	}

	public void SetPinType(MapPinType pinType) {
		_pinType = pinType;

		// Stored grades come from PlayDataManager. Multiple-clear data overrides them, and then
		// clearGradeOld becomes that data's previous record.
		IsGainedStar = Util.IsGainedStar(_stageData.id);
		_clearGradeNew = PlayDataManager.Instance.GetStageClearedGrade (_stageData.id);
		int clearGradeOld = _clearGradeNew;
		if (_multipleClearStageData != null) {
			IsGainedStar = _multipleClearStageData.IsNewRecord();
			_clearGradeNew = _multipleClearStageData.clearRecordNew;
			clearGradeOld = _multipleClearStageData.clearRecord;
		}

		switch(pinType) {
		case MapPinType.Cleared:
		case MapPinType.FirstClear:
			// Exactly one seal sprite is shown: left when sealLeftArray holds true at this index,
			// right otherwise.
			spriteLeftSignImage.gameObject.SetActive(_themeData.sealLeftArray[_stageIndexInArrangeData]);
			spriteRightSignImage.gameObject.SetActive(!_themeData.sealLeftArray[_stageIndexInArrangeData]);
			spriteStarBg.SetActive(true);

			spriteIconClosed.gameObject.SetActive(false);
			spriteIconLock.gameObject.SetActive(false);

			for(int i = 0 ; i < spriteStarArray.Length ; i++) {
				if(pinType == MapPinType.FirstClear)
				{
					// A first clear starts with every star hidden, so the gained-star effect can
					// reveal them.
					spriteStarArray[i].gameObject.SetActive(false);
				}else
				{
					spriteStarArray[i].gameObject.SetActive(i < clearGradeOld);
				}
			}
			break;
		case MapPinType.Enabled:
			spriteLeftSignImage.gameObject.SetActive(false);
			spriteRightSignImage.gameObject.SetActive(false);
			spriteLeftSignImage.gameObject.SetActive(false);
			spriteAreaNameBg.gameObject.SetActive(true);
			spriteStarBg.SetActive(false);

			spriteIconLock.gameObject.SetActive(false);
			spriteIconClosed.gameObject.SetActive(false);
			break;
		case MapPinType.Disabled:
			spriteLeftSignImage.gameObject.SetActive(false);
			spriteRightSignImage.gameObject.SetActive(false);
			spriteStarBg.SetActive(false);
			spriteAreaNameBg.gameObject.SetActive(true);

			spriteIconLock.gameObject.SetActive(true);
			spriteIconClosed.gameObject.SetActive(false);
			break;
		case MapPinType.NewStageUnlocked:
			spriteLeftSignImage.gameObject.SetActive(false);
			spriteRightSignImage.gameObject.SetActive(false);
			spriteAreaNameBg.gameObject.SetActive(true);
			spriteStarBg.SetActive(false);

			spriteIconLock.gameObject.SetActive(false);
			spriteIconClosed.gameObject.SetActive(false);
			spriteIconNew.gameObject.SetActive(true);
			break;
		case MapPinType.Closed:
			spriteLeftSignImage.gameObject.SetActive(_themeData.sealLeftArray[_stageIndexInArrangeData]);
			spriteRightSignImage.gameObject.SetActive(!_themeData.sealLeftArray[_stageIndexInArrangeData]);

			// Recomputes the same grades as above before showing the stars already held.
			_clearGradeNew = PlayDataManager.Instance.GetStageClearedGrade (_stageData.id);
			if (_multipleClearStageData != null) {
				IsGainedStar = _multipleClearStageData.IsNewRecord();
				_clearGradeNew = _multipleClearStageData.clearRecordNew;
			}
			spriteIconLock.gameObject.SetActive(false);
			for(int i = 0 ; i < spriteStarArray.Length ; i++) {
				spriteStarArray[i].gameObject.SetActive(i < clearGradeOld);
			}
			spriteAreaNameBg.gameObject.SetActive(true);
			spriteIconLock.gameObject.SetActive(false);
			spriteIconClosed.gameObject.SetActive(true);
			break;
		// NewRecord changes only the stars, showing those up to ScenarioBeginStageBestClear; the
		// other sprites keep their state.
		case MapPinType.NewRecord:
			for(int i = 0 ; i < spriteStarArray.Length ; i++) {
				spriteStarArray[i].gameObject.SetActive(i < PlayDataManager.Instance.ScenarioBeginStageBestClear);
			}
			break;
		}
	}
	
	public void OnSelectPin() {
		// Selection is ignored while the map is not selectable or when the pin is Disabled or
		// Closed.
		if(!ScenarioLobbyManager.Instance.MapSelectable)
			return;
		if(_pinType == MapPinType.Disabled || _pinType == MapPinType.Closed)
			return;
			
		if ( this.OnStageSelectedEvent != null )
			this.OnStageSelectedEvent(this);
		if(!DevCommand_Cheat.StageEnterDebug)
		{
			// The pin's world position becomes the StageEnter camera target and is also stored in
			// PlayDataManager.
			UIManager.Instance.CreateStageEnter(_stageData, StageEnterOpenType.Lobby);
			UIManager.Instance.GetUI<UI_StageEnter>("StageEnter").cameraTargetPos = transform.position;
			PlayDataManager.Instance.stageEnterCameraTargetPos = transform.position;
		}else
		{
			// The debug path toggles on the Zoom_01 animator bool. Zooming in saves the camera's
			// local position into the static _debugPos, and zooming out restores it.
			bool isZoomIn = UIManager.Instance.selectStageCameraAnim.GetBool("Zoom_01");
			if(!isZoomIn)
			{
				UIManager.Instance.selectStageCameraAnim.SetBool("Zoom_01", true);
				_debugPos = UIManager.Instance.selectStageCameraAnim.transform.localPosition;
				LTweenMotionPlayer player = UIManager.Instance.selectStageCameraAnim.GetComponent<LTweenMotionPlayer>();
				Vector3 src = new Vector3(-0.2904954f, -0.003468573f, -8.793514f);
				Vector3 target1 = UIManager.Instance.selectStageCameraSrcPos;
				float distance = Vector3.Distance(target1, src);
				float to = Vector3.Distance(target1, transform.position);

				// The target is the pin position plus the zoom offset, scaled by the UIManager's x
				// scale.
				player.targetPos = transform.position + UIManager.Instance.selectStageZoomRelativePos*UIManager.Instance.transform.localScale.x;
				player.DelayedPlay(testDelay);

				if(null != UI_BookMap.Instance)
				{
					UI_BookMap.Instance.OnStageEnter();
				}
			}else
			{
				UIManager.Instance.selectStageCameraAnim.SetBool("Zoom_01", false);
				UIManager.Instance.selectStageCameraAnim.transform.localPosition = _debugPos;	
				if(null != UI_BookMap.Instance)
				{
					UI_BookMap.Instance.OnDebugCancelStageEnter();
				}
			}
		}
	}
	public void OnStageEnter()
	{
		// Turns on per-frame rescaling, since the stage-enter animation moves the pin relative to
		// the camera.
		_needUpdatePosition = true;
		Animator anim = GetComponent<Animator>();
		anim.SetBool("StageEnter", true);
	}
	
	/// <summary>
	/// Uses the same lookup chain as Init's hero portrait and returns silently when any step finds
	/// nothing.
	/// </summary>
	public void OnShowHeroInfo()
	{
		if(_stageData.newHeroOpenArray == null || _stageData.newHeroOpenArray.Length == 0)
		{
			return;
		}

		ItemData itemData = GameDataManager.Instance.itemDataHandler.GetData(_stageData.newHeroOpenArray[0]);
		if (itemData == null)
		{
			return;
		}

		DefUnitData defUnitData = GameDataManager.Instance.DefUnitDataHandler.GetData(itemData.typeVal2Array[0]);
		if (defUnitData == null)
		{
			return;
		}

		UI_UnitInfo unitInfoUI = UIManager.Instance.CreateUI<UI_UnitInfo>("UnitInfo", false, true);
		if (null == unitInfoUI)
		{
			return;
		}

		unitInfoUI.Init(defUnitData, false);
	}

	public void OnDebugCancelStageEnter()
	{
		Animator anim = GetComponent<Animator>();
		anim.SetBool("StageEnter", false);
		UIPanel panel = GetComponent<UIPanel>();
		if (null != panel)
		{
			// Resets the panel to fully opaque, since the stage-enter animation may leave it
			// faded.
			panel.alpha = 1f;
		}
		UIManager.Instance.selectStageCameraAnim.SetBool("Zoom_01", false);
		UIManager.Instance.selectStageCameraAnim.transform.localPosition = _debugPos;	
	}

	void OnDestroy() {
		// The listener is removed only while a bookshelf instance still exists.
		if ( UI_BookShelf.IsExistInstance() ) {
			UI_BookShelf.Instance.OnStageEnterListener -= OnStageEnter;
		}
		
	}
}
