/*
 * Drives the in-stage launcher panel: a three-digit rolling soldier counter, an MP gauge with a
 * trailing shadow and sliding lights, two animated gears, and a rapid-fire special shot that costs
 * MP per launched soldier. Init must run first; it caches the scene's SoldierLauncher, subscribes
 * to its count-changed event and super-shot check, and fills MP. Each launch goes through
 * OnSoldierLaunched, which charges MP while _isBegan is set, refreshes the digits, gauge and
 * gears, and ends the shot when MP or soldiers run out. BeginSpecialShot and EndSpecialShot switch
 * the gears between per-launch tweens and per-frame fast rotation using delayed Invoke calls.
 */
using UnityEngine;
using System.Collections.Generic;
using ProjectA;

public class UI_SoldierLauncher : UIBase {
	// constant values
	private const int NotUsableSpecialShot = 10000;

	// public variables
	public float soldierCountRotateSpeed = 240.0f;
	/// <summary>
	/// Multiplier for the counter wheels' centering speed during a special shot and in castle
	/// defense stages; with the defaults, 240 * 5 gives 1200.
	/// </summary>
	public float rotateFastSpeedRatio = 5.0f;

	public float gearRotateSpeed = 100.0f;
	/// <summary>
	/// Init overwrites this inspector value with largeGearSawCount / smallGearSawCount. The small
	/// gear therefore turns by the tooth ratio (48 / 16 = 3 times the large gear's angle) in the
	/// opposite direction.
	/// </summary>
	public float smallGearSpeedRatio = 1.5f;

	/// <summary>
	/// A negative speed fades the gear shadow out; the alpha processor's duration is its
	/// reciprocal, about 0.33 s for -3.
	/// </summary>
	public float largeGearHideSpeed = -3.0f;

	public int largeGearSawCount = 48;
	public int smallGearSawCount = 16;

	public UISprite spriteStart;
	public UISprite spriteSpecialPowerLight;
	public UISprite spriteSpecialButtonUseable;

	public UISprite spriteGearLarge;
	public UISprite spriteGearSmall;
	public UISprite spriteGearLargeShadhow;
	public UITexture spriteHeatedLargeGear;
	public UITexture spriteHeatedSmallGear;

	/// <summary>
	/// Maximum MP. Init resets it to 1000 and scales it by the achievement multiplier; it is then
	/// the denominator of every gauge ratio.
	/// </summary>
	public int tmpMp = 1000;
	/// <summary>
	/// Shot delay given to the launcher and to both gear tweens while a special shot runs.
	/// </summary>
	public float tmpShotDelay = 0.1f;

	public UISprite spriteMpGauge;
	public UISprite spriteMpGaugeShadow;
	public UISprite spriteGaugeLight;
	public UISprite spriteAssistantLight;
	public UISprite spriteReflectRight;

	public float gaugeLightStartHidingX;
	public float gaugeLightCompleteHideX;
	public float assistLightStartHidingX;
	public float reflectLightStartHidingX;

	// strings values
	public string spriteNameStartPushed;

	// outer UIs
	public UIDragView[] dragViewSoldierCountArray;

	// test variables
	public bool test = false;

	// drag
	public UITexture[] soldierCountBgArray;
	public float soldierCountBgScrollRatio = 1.5f;

	// private variables
	private TweenRotation _tweenGearLarge;
	private TweenRotation _tweenGearSmall;

	/// <summary>
	/// Tween durations captured in Init, so EndSpecialShot can restore them after BeginSpecialShot
	/// shortens them to tmpShotDelay.
	/// </summary>
	private float _gearLargeSrcDuration = 0.3f;
	private float _gearSmallSrcDuration = 0.3f;

	/// <summary>
	/// Current MP, kept between 0 and tmpMp; it is charged per launched soldier while the special
	/// shot is active.
	/// </summary>
	private int _remainMp = 0;

	/// <summary>
	/// True while a special shot runs. CheckSpecialShot returns it to the launcher, and it also
	/// holds the shadow gauge still.
	/// </summary>
	private bool _isBegan = false;
	/// <summary>
	/// Set when the special button is enabled; HeatDownGear clears it so the button is hidden only
	/// once after MP runs out.
	/// </summary>
	private bool _specialSoldierEnabled = false;

	private SoldierLauncher _soldierLauncher;

	// for accumulating scroll drags
	private float[] _accumMovedRatio = new float[3];

	/// <summary>
	/// Resting x positions of the three gauge lights, read in Init; UpdateGaugeLight offsets each
	/// light from its own value.
	/// </summary>
	private float _gaugeLightX = 0.0f;
	private float _gaugeAssistLightX = 0.0f;
	private float _gaugeReflectLightX = 0.0f;

	// delegates
	public delegate void NormalEvent ();
	public NormalEvent PushStartButtonListener;

	// resources
	public AudioClip soundStart;
	public AudioClip soundSpecialBegin;
	public AudioClip soundSpecialEnd;
	public string soldierCountFx;

	private FxBehaviour _soldierCountFxBehaviour;

	public UIPanel Panel { get; private set; }

	// variables for Def
	private UI_CastleDefenseInGameLauncher _DefLauncher = null;

	/// <summary>
	/// Returns the hero launcher's buff icon manager, or null when no castle defense or boss
	/// launcher exists.
	/// </summary>
	public UI_BuffIconManager BuffIconManager
	{
		get { 
			if (_DefLauncher == null) {
				return null;
			}
			return _DefLauncher._BuffIconManager;
		}
	}

	/// <summary>
	/// Must be called before the first launch. Tween durations are saved before any special shot
	/// changes them, and MP is set before the counter and gauge are first drawn.
	/// </summary>
	public void Init () {
		Panel = GetComponent<UIPanel>();

		_tweenGearLarge = spriteGearLarge.GetComponent<TweenRotation>();
		_tweenGearSmall = spriteGearSmall.GetComponent<TweenRotation>();

		_gearLargeSrcDuration = _tweenGearLarge.duration;
		_gearSmallSrcDuration = _tweenGearSmall.duration;

		// Finds the launcher by its scene path. Both events it raises are routed back here and
		// removed again in OnDestroy.
		_soldierLauncher = GameObject.Find("Stage/StageDeviceRoot/PF_SoldierLauncher").GetComponent<SoldierLauncher>();
		_soldierLauncher.checkSuperShot += CheckSpecialShot;
		_soldierLauncher.soldierCountChangedEvent += OnSoldierLaunched;

		smallGearSpeedRatio = (float)largeGearSawCount / (float)smallGearSawCount;

		_gaugeLightX = spriteGaugeLight.transform.localPosition.x;
		_gaugeAssistLightX = spriteAssistantLight.transform.localPosition.x;
		_gaugeReflectLightX = spriteReflectRight.transform.localPosition.x;

		// Achievement scaling is skipped in Unity test runs, which leaves the maximum at 1000; a
		// calcMp of 1.2 makes it 1200. _remainMp then starts full.
		tmpMp = 1000;
		if( !Singleton<PlayDataManager>.Instance.startUnityTest )
		{
			AchievementStatusMult achiveMent = Singleton<PlayDataManager>.Instance.achivementSystem.GetAchievementStatusMult();
			if(achiveMent != null)
			{
				tmpMp = (int)(tmpMp * achiveMent.calcMp);
			}
		}
		_remainMp = tmpMp;

		InitSoldierCount();
		InitSoldierCountBg();


		// Removing the handler before adding it keeps a single subscription if Init runs again.
		Singleton<StageManager>.Instance.OnNextDefHeroListener -= updateDefHeroInfo;
		Singleton<StageManager>.Instance.OnNextDefHeroListener += updateDefHeroInfo;

		// Castle defense and boss stages get their hero launcher at once instead of waiting for a
		// hero change.
		if(  Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense 
				|| Singleton<StageManager>.Instance.stageMode == StageMode.Boss
		)
		{
			CreateDefLauncher(); // 캐슬 디펜스의 경우 처음 시작될 때 바로 트리거함.

		}
	}

	/// <summary>
	/// Replaces any existing hero launcher with a fresh one created through UIManager and keeps it
	/// as _DefLauncher.
	/// </summary>
	private void CreateDefLauncher()
	{
		if( _DefLauncher != null ) {
			Destroy(_DefLauncher);
		}

		var launcher = Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseInGameLauncher>(
			"CastleDefenseInGameLauncher", true, true, null, true);

		_DefLauncher = launcher;
	}

	/// <summary>
	/// Clears the reference first so later calls return early. The UI destroy is skipped when
	/// UIManager no longer exists, as during teardown.
	/// </summary>
	private void DestroyDefLauncher()
	{
		if (_DefLauncher == null)
		{
			return;
		}
		_DefLauncher = null;

		if (Singleton<UIManager>.IsExistInstance ())
		{
			Singleton<UIManager>.Instance.DestroyUI ("CastleDefenseInGameLauncher");
		}
	}

	// Methods
	public void RefillMp (float val) {
		// val is a fraction of maximum MP: with tmpMp 1000 and val 0.25, MP rises by 250, capped
		// at 1000. Nothing happens in stages whose per-soldier cost is at or above the sentinel.
		if (NotUsableSpecialShot <= Singleton<StageManager>.Instance.currentStageData.scenarioRushMpPerSoldier) {
			return;
		}

		_remainMp += (int)(tmpMp * val);

		if (_remainMp > tmpMp) {
			_remainMp = tmpMp;
		}

		// Any positive MP re-arms the special button and schedules its fade-in.
		if (_remainMp > 0) {
			EnableSpecialSoldier();
		}
	}

	public float GetCurrentMPRate()
	{
		// Returns a percentage, not a fraction: 250 of 1000 gives 25.
		float mpRate = ((float)_remainMp/(float)tmpMp)*100.0f;
		return mpRate;
	}

	public int GetRemainMP()
	{
		return _remainMp;
	}

	/// <summary>
	/// Fills each counter wheel with ten digit items and centers it on 0. It then sets the wheel's
	/// speed and rolls it to the launcher's current count.
	/// </summary>
	private void InitSoldierCount () {
		for (int i = 0; i < dragViewSoldierCountArray.Length; ++i) {
			for (int j = 0; j < 10; ++j) {
				dragViewSoldierCountArray[i].AddItem();
			}
		} 

		for (int i = 0; i < dragViewSoldierCountArray.Length; ++i) {
			dragViewSoldierCountArray[i].SetCenter(0);
			// Castle defense wheels spin at the fast rate from the start; other modes use the base
			// speed until a special shot.
			dragViewSoldierCountArray[i].centerSmoothSpeed = (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense ? soldierCountRotateSpeed * rotateFastSpeedRatio : soldierCountRotateSpeed);
			dragViewSoldierCountArray[i].ApplySpeed();
		}

		string s = "";
		// Counts of 1000 or more wrap to their last three digits, and smaller counts are zero
		// padded, so 1234 shows 2, 3, 4 and 7 shows 0, 0, 7. Each wheel takes the digit at its own
		// index, so there can be at most three wheels.
		s = string.Format("{0:000}", _soldierLauncher.SoldierCount < 1000 ? _soldierLauncher.SoldierCount : (_soldierLauncher.SoldierCount % 1000));
		int length = s.Length;
		for (int i = 0; i < dragViewSoldierCountArray.Length; ++i) {
			int value = s[i] - '0';
			dragViewSoldierCountArray[i].SetCenterSmooth(value);
		}
	}

	/// <summary>
	/// Hooks one drag handler to each of the three fixed wheel indices. Each accumulated offset
	/// starts from the background texture's current vertical UV, so the first drag continues from
	/// there.
	/// </summary>
	private void InitSoldierCountBg () {
		dragViewSoldierCountArray[0].DragEventListener += DragEvent1;
		dragViewSoldierCountArray[1].DragEventListener += DragEvent2;
		dragViewSoldierCountArray[2].DragEventListener += DragEvent3;	

		for (int i = 0; i < soldierCountBgArray.Length; ++i) {
			_accumMovedRatio[i] = soldierCountBgArray[i].uvRect.y;
		}
	}

	private void DragEvent1 (float dragAmount) {
		// Converts the drag to UV units: a 20-pixel drag on a 60-pixel-high background with ratio
		// 1.5 moves 0.5. The offset is subtracted and snaps back to 0 once it leaves -1 to 1, so
		// the background scrolls with the wheel.
		var moveAmt = dragAmount * soldierCountBgScrollRatio / soldierCountBgArray[0].localSize.y;
		_accumMovedRatio[0] -= moveAmt;
		if (1.0f < _accumMovedRatio[0] || -1.0f > _accumMovedRatio[0]) {
			_accumMovedRatio[0] = 0.0f;
		}
		soldierCountBgArray[0].uvRect = new Rect(0, _accumMovedRatio[0], 1.0f, 1.0f);
	}

	private void DragEvent2 (float dragAmount) {
		// Same conversion as DragEvent1, applied to the second wheel's background.
		var moveAmt = dragAmount * soldierCountBgScrollRatio / soldierCountBgArray[1].localSize.y;
		_accumMovedRatio[1] -= moveAmt;
		if (1.0f < _accumMovedRatio[1] || -1.0f > _accumMovedRatio[1]) {
			_accumMovedRatio[1] = 0.0f;
		}
		soldierCountBgArray[1].uvRect = new Rect(0, _accumMovedRatio[1], 1.0f, 1.0f);
	}

	private void DragEvent3 (float dragAmount) {
		// Same conversion as DragEvent1, applied to the third wheel's background.
		var moveAmt = dragAmount * soldierCountBgScrollRatio / soldierCountBgArray[2].localSize.y;
		_accumMovedRatio[2] -= moveAmt;
		if (1.0f < _accumMovedRatio[2] || -1.0f > _accumMovedRatio[2]) {
			_accumMovedRatio[2] = 0.0f;
		}
		soldierCountBgArray[2].uvRect = new Rect(0, _accumMovedRatio[2], 1.0f, 1.0f);
	}

	/// <summary>
	/// Toggles the start button's collider. The color is reset to white only on enable, so
	/// disabling leaves the current tint.
	/// </summary>
	public void EnableStartButton(bool isEnable) {
		spriteStart.GetComponent<Collider>().enabled = isEnable;
		if (isEnable == true) {
			spriteStart.color = Color.white;
		}
	}

	/// <summary>
	/// The shadow gauge and fast gears animate every frame; the main gauge and tweened gears change
	/// only on launch.
	/// </summary>
	private void Update () {
		UpdateMpGaugeRatio();
		UpdateFastGear();
	}

	/// <summary>
	/// Runs only in fast-gear mode. While speeding up, the current speed grows by
	/// fastGearAcceleration per second up to fastGearSpeed, and each frame also adds a fixed
	/// gearRotateSpeed * fastGearSpeedRatio step (100 * 4 = 400 degrees with the defaults). After
	/// NormalGear sets _slowDownFastGear, only the decaying speed turns the gears. Once that speed
	/// drops below zero, fast mode ends and the rotation tweens are enabled again.
	/// </summary>
	private void UpdateFastGear () {
		if (_fastGear == false) {
			return;
		}

		if (_slowDownFastGear == false) {
			if (_fastGearCurrentSpeed < fastGearSpeed) {
				_fastGearCurrentSpeed += fastGearAcceleration * TimeManager.GetDeltaTime();
				if (_fastGearCurrentSpeedRatio > fastGearSpeedRatio) {
					_fastGearCurrentSpeedRatio = fastGearSpeedRatio;
				}
			} 

			_gearLargeAngle += gearRotateSpeed * fastGearSpeedRatio;
			_gearSmallAngle -= gearRotateSpeed * smallGearSpeedRatio * fastGearSpeedRatio;
		} else {
			if (_fastGearCurrentSpeed > 0.0f) {
				_fastGearCurrentSpeed -= fastGearDeceleration * TimeManager.GetDeltaTime();
				if (_fastGearCurrentSpeed < 0.0f) {
					_fastGearCurrentSpeed = 0.0f;

					_fastGear = false;
					_slowDownFastGear = false;

					_tweenGearLarge.enabled = true;
					_tweenGearSmall.enabled = true;
				}
			}
		}

		// The speed-based rotation applies in both phases; the small gear turns the other way,
		// scaled by the tooth ratio.
		_gearLargeAngle += _fastGearCurrentSpeed * TimeManager.GetDeltaTime();
		_gearSmallAngle -= _fastGearCurrentSpeed * smallGearSpeedRatio * TimeManager.GetDeltaTime();

		// Only the z angle is written, which keeps the sprite's x and y angles.
		spriteGearLarge.transform.localEulerAngles = new Vector3(spriteGearLarge.transform.localEulerAngles.x, spriteGearLarge.transform.localEulerAngles.y, _gearLargeAngle);
		spriteGearSmall.transform.localEulerAngles = new Vector3(spriteGearSmall.transform.localEulerAngles.x, spriteGearSmall.transform.localEulerAngles.y, _gearSmallAngle);
	}

	/// <summary>
	/// Per-launch gear step. The target angles move by gearRotateSpeed for the large gear and by
	/// three times that backwards for the small gear with the default teeth, and the tweens animate
	/// from the previous angles to the new ones. Returns at once in fast-gear mode, where
	/// UpdateFastGear owns the rotation.
	/// </summary>
	private void UpdateGear () {
		if (_fastGear == true) {
			return;
		}

		float prevLargeAngle = _gearLargeAngle;
		float prevSmallAngle = _gearSmallAngle;
		
		_gearLargeAngle += gearRotateSpeed;
		_gearSmallAngle -= gearRotateSpeed * smallGearSpeedRatio;

		spriteGearLarge.transform.localEulerAngles = new Vector3(spriteGearLarge.transform.localEulerAngles.x, spriteGearLarge.transform.localEulerAngles.y, _gearLargeAngle);
		spriteGearSmall.transform.localEulerAngles = new Vector3(spriteGearSmall.transform.localEulerAngles.x, spriteGearSmall.transform.localEulerAngles.y, _gearSmallAngle);

		// Resetting before changing from and to restarts the tween even if the previous step has
		// not finished.
		_tweenGearLarge.ResetToBeginning();
		_tweenGearSmall.ResetToBeginning();

		_tweenGearLarge.from = new Vector3(0.0f, 0.0f, prevLargeAngle);
		_tweenGearSmall.from = new Vector3(0.0f, 0.0f, prevSmallAngle);
		_tweenGearLarge.to = new Vector3(0.0f, 0.0f, _gearLargeAngle);
		_tweenGearSmall.to = new Vector3(0.0f, 0.0f, _gearSmallAngle);

		_tweenGearLarge.PlayForward();
		_tweenGearSmall.PlayForward();
	}

	/// <summary>
	/// Rolls the wheels to the launcher's count with the same three-digit wrap as InitSoldierCount,
	/// then manages the low-count effect in castle defense.
	/// </summary>
	private void UpdateSoldierCount () {
		string s = "";
		s = string.Format("{0:000}", _soldierLauncher.SoldierCount < 1000 ? _soldierLauncher.SoldierCount : (_soldierLauncher.SoldierCount % 1000));
		int length = s.Length;
		for (int i = 0; i < dragViewSoldierCountArray.Length; ++i) {
			int value = s[i] - '0';
			dragViewSoldierCountArray[i].SetCenterSmooth(value);
		}

		if (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense) {

			// True only when the current defense hero is the last one, that is, when index + 1
			// reaches the total.
			bool bEnable = (Singleton<StageManager>.Instance.GetCurrentDefHeroIndex() + 1) >= (Singleton<StageManager>.Instance.GetTotalDefHeroCount());

			// With no effect running, one is spawned under this panel when the count is between 1
			// and 100 and the last hero is up. It is stopped and dropped once the count leaves
			// that range, the wave gate dies, or a later hero remains.
			if (_soldierCountFxBehaviour == null) {
				if (_soldierLauncher.SoldierCount > 0 && 100 >= _soldierLauncher.SoldierCount && true == bEnable) {
					var stringPrefabPath = string.Format ("{0}/{1}", "11.FX/1.Prefabs/4.UI", soldierCountFx);
					var prefab = Util.ResourceLoad<GameObject>(Singleton<GameFramework>.Instance.GetResourceType(), stringPrefabPath);
					var fx = Object.Instantiate(prefab) as GameObject;
					fx.transform.parent = transform;
					fx.transform.localPosition = Vector3.zero;
					fx.transform.localScale = Vector3.one;
					_soldierCountFxBehaviour = fx.GetComponent<FxBehaviour>();
					_soldierCountFxBehaviour.StartFx();
				}
			}
			else {
				if (_soldierLauncher.SoldierCount > 100 || 0 >= _soldierLauncher.SoldierCount || Singleton<StageManager>.Instance.IsWaveGateDead() || false == bEnable ) {
					_soldierCountFxBehaviour.FxComplete();
					_soldierCountFxBehaviour = null;
				}
				else if( _soldierLauncher.SoldierCount == 0 ) {
					bool bAllStop = false;
					for( int i = 0 ; i < dragViewSoldierCountArray.Length ; ++i ) {
						if( dragViewSoldierCountArray[i].IsStopped() == false ) {
							bAllStop = true;
							break;
						}
					}

					if( bAllStop == false ) {
						_soldierCountFxBehaviour.FxComplete();
					}
				}
			}
		}
	}

	/// <summary>
	/// Handler for the launcher's count-changed event. MP is charged only while a special shot
	/// runs, but the digits, gauge and gears are refreshed on every change.
	/// </summary>
	private void OnSoldierLaunched() {
		if (_isBegan) {
			float superShotBuffVal = 0;

			Player player = _soldierLauncher.GetLaunchedSuperShotSoldier();
			if (player != null) {
				UnitBuffList unitBuffList = player.GetUnitBuffList();
				if (unitBuffList != null)
				{
					unitBuffList.UpdateDirty(); // !! 강제 갱신 !!
					BuffTypeResult[] resultBuff = unitBuffList.GetFinalBuffTypeResult();
					// The buff value is scaled by 0.0001, so a value of 2000 becomes 0.2, a 20
					// percent cut in cost.
					superShotBuffVal = resultBuff[(int)BuffType.SuperShotReduceConsumptionMagic].buffVal[0] * 0.01f * 0.01f;
				}
			}

			// With a per-soldier cost of 50 and a 0.2 reduction, 50 - 10 = 40 MP is taken; the int
			// cast truncates any fraction.
			_remainMp -= (int)(Singleton<StageManager>.Instance.currentStageData.scenarioRushMpPerSoldier - Singleton<StageManager>.Instance.currentStageData.scenarioRushMpPerSoldier*superShotBuffVal);
			// Running dry ends the shot, fades the gauge lights out, and clamps MP at 0 so the
			// gauge fill never goes negative.
			if (_remainMp <= 0) {
				EndSpecialShot();
				HideGaugeLights();
				_remainMp = 0;
			}
		}				

		UpdateSoldierCount();
		UpdateMpGauge();
		UpdateGear();

		// disable the special shot once no soldiers are left and no further hero follows
		if (_soldierLauncher.SoldierCount == 0) {
			bool bEnable = false;

			if(Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense
					|| Singleton<StageManager>.Instance.stageMode == StageMode.Boss)
			{
				if (Singleton<StageManager>.Instance.GetCurrentDefHeroIndex () + 1 >= Singleton<StageManager>.Instance.GetTotalDefHeroCount()) {
					bEnable = true;
				}

			}else
			{
				bEnable = true;
			}

			if (bEnable == true) {
				// Disabling the collider blocks new special shots. EndSpecialShot runs here even
				// if no shot was active, which resets the heat-down and slow-down timers.
				spriteSpecialButtonUseable.GetComponent<Collider>().enabled = false;
				EndSpecialShot();
			}
		}
	}

	/// <summary>
	/// Fades all three gauge lights from opaque to transparent over about 0.5 s (speed -2).
	/// </summary>
	private void HideGaugeLights() {
		Singleton<UIAlphaProcessor>.Instance.AddUI(spriteGaugeLight, 1.0f, 0.0f, -2.0f, null);
		Singleton<UIAlphaProcessor>.Instance.AddUI(spriteAssistantLight, 1.0f, 0.0f, -2.0f, null);
		Singleton<UIAlphaProcessor>.Instance.AddUI(spriteReflectRight, 1.0f, 0.0f, -2.0f, null);
	}

	// for calibrating ratio
	private float _targetRatio = 1.0f;
	/// <summary>
	/// _currentRatio is the shadow gauge's fill, which trails _targetRatio; the shadow alpha step
	/// runs only when _prevRatio is non-zero.
	/// </summary>
	private float _currentRatio = 1.0f;
	private float _prevRatio = 0.0f;
	private bool _stopShadow = false;

	/// <summary>
	/// Shadow gauge drop rate, in fill per second: 0.2 empties a full gauge in 5 s.
	/// </summary>
	public float gaugeDownSpeed = 0.2f;
	public float _shadowGaugeDelay = 0.5f;
	private float _shadowGaugeRemainTime = 0.0f;

	public float _minPrevRatio = 0.1f;

	/// <summary>
	/// Sets the main gauge straight to the MP ratio. The shadow catch-up also runs here when the
	/// two ratios differ, besides its per-frame call from Update.
	/// </summary>
	private void UpdateMpGauge() {
		_targetRatio = (float)_remainMp / (float)tmpMp;
		spriteMpGauge.fillAmount = _targetRatio;
		if (MathUtil.NearlyEqual(_targetRatio, _currentRatio) == true) {
			return;
		} else {
			UpdateMpGaugeRatio();
		}	
	}

	/// <summary>
	/// The shadow fill drops toward the target at gaugeDownSpeed. It holds while a delay remains or
	/// a special shot runs, so during a shot it stays at the pre-shot level and the spent MP shows
	/// as the gap.
	/// </summary>
	private void UpdateMpGaugeRatio() {
		_stopShadow = false;

		if (0.0f < _shadowGaugeRemainTime) {
			_shadowGaugeRemainTime -= TimeManager.GetDeltaTime();	
			_stopShadow = true;
		}

		if (_isBegan == true) {
			_stopShadow = true;
		}

		if (_stopShadow == false) {
			_currentRatio -= gaugeDownSpeed * TimeManager.GetDeltaTime();
			// Clamping stops the shadow at the target instead of letting it pass below the main
			// fill.
			if (_currentRatio <= _targetRatio) {
				_currentRatio = _targetRatio;
			}
			spriteMpGaugeShadow.fillAmount = _currentRatio;
		} 

		UpdateGaugeLight();

		if (_prevRatio == 0.0f) {
			return;
		}

		if (MathUtil.NearlyEqual(_currentRatio, _prevRatio) == true) {
			spriteMpGaugeShadow.alpha = 0.0f;
		} else {
			// Alpha is the share of the drop still to go plus _minPrevRatio, clamped to 0..1. For
			// example, current 0.6, target 0.4 and previous 0.8 give 0.5 + 0.1 = 0.6.
			float alpha = Mathf.Min(1.0f, (_currentRatio - _targetRatio) / (_prevRatio - _targetRatio) + _minPrevRatio);
			spriteMpGaugeShadow.alpha = Mathf.Max(0.0f, alpha);
		}
	}

	/// <summary>
	/// Each light slides right by the empty part of the gauge width: a 300-wide gauge at ratio 0.25
	/// shifts the lights 225 from their rest x.
	/// </summary>
	private void UpdateGaugeLight() {
		spriteGaugeLight.transform.localPosition = new Vector3(_gaugeLightX + (spriteMpGauge.localSize.x) * (1.0f - _targetRatio), spriteGaugeLight.transform.localPosition.y, spriteGaugeLight.transform.localPosition.z);
		spriteAssistantLight.transform.localPosition = new Vector3(_gaugeAssistLightX + (spriteMpGauge.localSize.x) * (1.0f - _targetRatio), spriteAssistantLight.transform.localPosition.y, spriteAssistantLight.transform.localPosition.z);
		spriteReflectRight.transform.localPosition = new Vector3(_gaugeReflectLightX + (spriteMpGauge.localSize.x) * (1.0f - _targetRatio), spriteReflectRight.transform.localPosition.y, spriteReflectRight.transform.localPosition.z);
	}

	/// <summary>
	/// Start button handler. In test mode it reloads the current scene as a scenario stage and does
	/// nothing else.
	/// </summary>
	public void OnStartGame() {
		if (test == true) {
			Singleton<UIManager>.Instance.DestroyPrevSceneUIs();
			Singleton<SceneManager>.Instance.LoadStageSceneByName(Application.loadedLevelName, Singleton<StageManager>.Instance.stageId, StageMode.Scenario);
			return;
		}

		// Listeners are told of the start before the button hides and the stage begins.
		if (PushStartButtonListener != null) {
			PushStartButtonListener();
		}

		NGUITools.SetActive(spriteStart.gameObject, false);
		// Fades the large gear's shadow out in about 0.33 s; AlphaZeroComplete deactivates it when
		// the fade ends.
		Singleton<UIAlphaProcessor>.Instance.AddUI(spriteGearLargeShadhow, 1.0f, 0.0f, largeGearHideSpeed, AlphaZeroComplete); // duration = speed의 역수

		StartScenarioGame();

		for (int i = 0; i < dragViewSoldierCountArray.Length; ++i) {
			// After the start, the wheels adjust their speed to the distance to the target digit.
			dragViewSoldierCountArray[i].adjustSpeedByTarget = true;
		}

		Singleton<SoundManager>.Instance.PlaySeByAudioClip(soundStart);

		// Shows the first defense hero once the game starts; it returns at once when no hero
		// launcher exists.
		updateDefHeroInfo ();
	}

	/// <summary>
	/// Also runs on StageManager's next-hero event, and both branches need a current hero. Castle
	/// defense fills the portrait, race frame and three skill icons from the Deck atlas and
	/// refreshes the hero deck. Boss mode hides the skill object and buff group and uses the
	/// BossDeck atlas. Both spawn the hero-change effect on the portrait, and the appear voice
	/// plays only while soldiers remain.
	/// </summary>
	private void updateDefHeroInfo()
	{
		if (_DefLauncher == null) {
			return;
		}

		// The hero data lookup is skipped when there is no current hero; the branches below
		// check currentUnitInfo as well.
		DefUnitInfo currentUnitInfo = Singleton<StageManager>.Instance.GetCurrentDefHeroInfo();
		DefUnitData defUnitData = currentUnitInfo != null ? Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(currentUnitInfo.defUnitLevelData.defUnitId) : null;
		
		if (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense && currentUnitInfo != null) {

			_DefLauncher._SpriteUnitPortrait.gameObject.SetActive(true);
			_DefLauncher._SpriteRaceFrame.gameObject.SetActive(true);
			_DefLauncher._SkillObj.gameObject.SetActive(true);

			var atlas = Singleton<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasName.Deck);
			_DefLauncher._SpriteUnitPortrait.atlas = atlas;
			_DefLauncher._SpriteUnitPortrait.spriteName = defUnitData.icon;

			_DefLauncher._SpriteRaceFrame.atlas = atlas;
			_DefLauncher._SpriteRaceFrame.spriteName = CastleDefenseUtil.GetRaceFrameTextureName(currentUnitInfo.defUnitLevelData.unitData);

			// Skill slots 0 to 2 pair with buffData1 to buffData3 and their enableBuff flags.
			_DefLauncher._BuffIconManager.SetHeroSkillIcon(currentUnitInfo.defUnitLevelData.buffData1, 0, currentUnitInfo.enableBuff[0]);
			_DefLauncher._BuffIconManager.SetHeroSkillIcon(currentUnitInfo.defUnitLevelData.buffData2, 1, currentUnitInfo.enableBuff[1]);
			_DefLauncher._BuffIconManager.SetHeroSkillIcon(currentUnitInfo.defUnitLevelData.buffData3, 2, currentUnitInfo.enableBuff[2]);

			var stringPrefabPath = string.Format("{0}/{1}", "11.FX/1.Prefabs/4.UI", _DefLauncher._HeroChangeFX);
			var prefab = Util.ResourceLoad<GameObject>(Singleton<GameFramework>.Instance.GetResourceType(), stringPrefabPath);
			// The effect is parented to the portrait so it follows it.
			var fx = Object.Instantiate(prefab) as GameObject;
			fx.transform.parent = _DefLauncher._SpriteUnitPortrait.transform;
			fx.transform.localPosition = Vector3.zero;

			FxBehaviour fxBehaviour = fx.GetComponent<FxBehaviour>();
			fxBehaviour.StartFx();

			var uiHeroDeck = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseInGameDeck>();
			if (uiHeroDeck != null) {
				uiHeroDeck.UpdateHeroSlot ();
			}

			if (Singleton<StageManager>.Instance.GetSoldierCount () > 0) {
				DefHeroAppearVoicePlay (currentUnitInfo);
			}
		} else if (Singleton<StageManager>.Instance.stageMode == StageMode.Boss && currentUnitInfo != null) {
			_DefLauncher._SpriteUnitPortrait.gameObject.SetActive(true);
			_DefLauncher._SpriteRaceFrame.gameObject.SetActive(true);
			
			_DefLauncher._SkillObj.gameObject.SetActive(false);
			_DefLauncher.GroupStageBuffImage.SetActive(false);
			
			var atlas = Singleton<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasName.BossDeck);
			_DefLauncher._SpriteUnitPortrait.atlas = atlas;
			_DefLauncher._SpriteUnitPortrait.spriteName = defUnitData.icon;
			
			_DefLauncher._SpriteRaceFrame.atlas = atlas;
			_DefLauncher._SpriteRaceFrame.spriteName = CastleDefenseUtil.GetRaceFrameTextureName(currentUnitInfo.defUnitLevelData.unitData);
			
			var stringPrefabPath = string.Format("{0}/{1}", "11.FX/1.Prefabs/4.UI", _DefLauncher._HeroChangeFX);
			var prefab = Util.ResourceLoad<GameObject>(Singleton<GameFramework>.Instance.GetResourceType(), stringPrefabPath);
			var fx = Object.Instantiate(prefab) as GameObject;
			fx.transform.parent = _DefLauncher._SpriteUnitPortrait.transform;
			fx.transform.localPosition = Vector3.zero;
			
			FxBehaviour fxBehaviour = fx.GetComponent<FxBehaviour>();
			fxBehaviour.StartFx();

			if (Singleton<StageManager>.Instance.GetSoldierCount () > 0) {
				DefHeroAppearVoicePlay (currentUnitInfo);
			}
		}
	}

	/// <summary>
	/// Picks a random appear voice. Random.Range with int arguments excludes the upper bound, so
	/// any index of the array can be chosen; units with no voices stay silent.
	/// </summary>
	private void DefHeroAppearVoicePlay(DefUnitInfo unitInfo)
	{
		DefUnitData defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(unitInfo.defUnitLevelData.defUnitId);

		if (defUnitData.voiceAppearFileNameArray.IsNullOrEmpty ()) {
			return;
		}

		int rand = UnityEngine.Random.Range (0, defUnitData.voiceAppearFileNameArray.Length);
		Singleton<SoundManager>.Instance.PlaySE (defUnitData.voiceAppearFileNameArray [rand], 1f);
	}

	public void CloseHero() {
		Singleton<UIManager>.Instance.DestroyUI("CastleDefenseInGameLauncher");
	}

	/// <summary>
	/// Collects the before-battle items allowed in this stage, arms the special button when the
	/// stage allows special shots, then starts play.
	/// </summary>
	private void StartScenarioGame() {
		ItemDataHandler itemDataHandler = Singleton<GameDataManager>.Instance.itemDataHandler;
		List<BuffData> tempDataList = new List<BuffData>();

		if (Singleton<NetDataManager>.Instance.Scenario.playStartItemList != null) {
			for (int i = 0; i < Singleton<NetDataManager>.Instance.Scenario.playStartItemList.Length; ++i) {
				ItemData itemData = itemDataHandler.GetItemData(i);
				if (itemData == null) {
					continue;
				}

				// An item is skipped when every bit of its disableKey is set in the stage mask.
				// For example, key 0b0100 with mask 0b0110 gives 0b0100, which equals the key, so
				// the item is dropped.
				if (Singleton<StageManager>.Instance.currentStageData != null && (itemData.disableKey & Singleton<StageManager>.Instance.currentStageData.disableScenarioItem) == itemData.disableKey) {
					continue; // The item is unusable in this stage.
				}

				if (itemData.method == ItemMethodType.BeforeBattle) {
					tempDataList.Add((BuffData)itemData);
				}
			}
		}

		// A cost equal to the sentinel marks a stage without special shots.
		if (Singleton<StageManager>.Instance.currentStageData.scenarioRushMpPerSoldier != NotUsableSpecialShot) {
			EnableSpecialSoldier();
		}

		Singleton<StageManager>.Instance.PlayStart();
	}

	/// <summary>
	/// Activates the button and light at zero alpha with the collider on. They fade in after 1 /
	/// largeGearHideSpeed + 1 seconds, about 0.67 s with the default -3.
	/// </summary>
	public void EnableSpecialSoldier() {
		NGUITools.SetActive(spriteSpecialButtonUseable.gameObject, true);
		NGUITools.SetActive(spriteSpecialPowerLight.gameObject, true);
		spriteSpecialButtonUseable.alpha = 0.0f;
		spriteSpecialPowerLight.alpha = 0.0f;
		_specialSoldierEnabled = true;
		spriteSpecialButtonUseable.GetComponent<Collider>().enabled = true;

		Invoke ("ShowSpeicialButton", 1.0f / largeGearHideSpeed + 1.0f);
	}

	/// <summary>
	/// Turns the button and light off at once, with no fade.
	/// </summary>
	public void DisableSpecialSoldier() {
		NGUITools.SetActive(spriteSpecialButtonUseable.gameObject, false);
		NGUITools.SetActive(spriteSpecialPowerLight.gameObject, false);
		spriteSpecialButtonUseable.GetComponent<Collider>().enabled = false;
		_specialSoldierEnabled = false;
	}
		
	/// <summary>
	/// The button fades in over 0.5 s and the light over about 0.42 s (speed 2.4).
	/// </summary>
	private void ShowSpeicialButton() {
		Singleton<UIAlphaProcessor>.Instance.AddUI(spriteSpecialButtonUseable, 0.0f, 1.0f, 2.0f, null);
		Singleton<UIAlphaProcessor>.Instance.AddUI(spriteSpecialPowerLight, 0.0f, 1.0f, 2.0f + 0.4f, null);
	}

	/// <summary>
	/// The reverse fade; the extra -0.4 makes the light vanish slightly faster than the button.
	/// </summary>
	private void HideSpeicialButton() {
		Singleton<UIAlphaProcessor>.Instance.AddUI(spriteSpecialButtonUseable, 1.0f, 0.0f, -2.0f, null);
		Singleton<UIAlphaProcessor>.Instance.AddUI(spriteSpecialPowerLight, 1.0f, 0.0f, -2.0f - 0.4f, null);
	}

	public void OnTestNextNumber() {
		dragViewSoldierCountArray[2].NextSmoothCenter();
	}

	/// <summary>
	/// Given to the launcher as its super-shot check; it returns true while a special shot is
	/// running.
	/// </summary>
	public bool CheckSpecialShot() {
		return _isBegan;
	}

	/// <summary>
	/// Fast-gear tuning: top speed in degrees per second, a per-frame step multiplier, and
	/// acceleration and deceleration in speed per second. At 2.5 per second, the 180 cap takes 72 s
	/// to reach.
	/// </summary>
	public float fastGearSpeed = 180.0f;
	public float fastGearSpeedRatio = 4.0f;
	public float fastGearAcceleration = 2.5f;
	public float fastGearDeceleration = 2.5f;

	/// <summary>
	/// Appear speeds are positive and disappear speeds negative; each duration is the reciprocal,
	/// so 0.8 gives 1.25 s.
	/// </summary>
	public float specialPowerLightAppearSpeed = 0.5f;
	public float specialPowerLightDisappearSpeed = -0.8f;
	public float heatedLargeGearAppearSpeed = 0.8f;
	public float heatedLargeGearDisappearSpeed = -0.3f;
	public float heatedSmallGearAppearSpeed = 0.65f;
	public float heatedSmallGearDisappearSpeed = -0.35f;
	public float heatUpGearStartTime = 1.5f;
	public float heatDownGearStartTime = 2.0f;
	public float hideSpecialButtonDelay = 1.0f;

	/// <summary>
	/// _fastGear hands rotation from the tweens to UpdateFastGear; _slowDownFastGear switches it
	/// from speeding up to slowing down.
	/// </summary>
	private bool _fastGear = false;
	private bool _slowDownFastGear = false;

	/// <summary>
	/// Accumulated z angles of both gears, shared by tweened and fast rotation so switching modes
	/// does not make the gears jump.
	/// </summary>
	private float _gearLargeAngle = 0.0f;
	private float _gearSmallAngle = 0.0f;

	private float _fastGearCurrentSpeed = 0.0f;
	private float _fastGearCurrentSpeedRatio = 0.0f;

	/// <summary>
	/// Starts a special shot only with MP left and, in castle defense, only after the first 2 s of
	/// stage time.
	/// </summary>
	public void BeginSpecialShot() {
		if (0 >= _remainMp) {
			return;
		}

		if( Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense
				&& Singleton<StageManager>.Instance.GetStageTime() < 2.0f ) {
			return;
		}

		// While the shot runs, the launcher fires every tmpShotDelay seconds with no random
		// spread.
		_soldierLauncher.shotDealy = tmpShotDelay;
		_soldierLauncher.shotDealyRandom = 0.0f;
		_fastGearCurrentSpeedRatio = 0.0f;

		_isBegan = true;
		_fastGear = true;
		_slowDownFastGear = false;

		for (int i = 0; i < dragViewSoldierCountArray.Length; ++i) {
			dragViewSoldierCountArray[i].centerSmoothSpeed = soldierCountRotateSpeed * rotateFastSpeedRatio;
			dragViewSoldierCountArray[i].ApplySpeed();
		}

		_tweenGearLarge.duration = tmpShotDelay;
		_tweenGearSmall.duration = tmpShotDelay;

		// Disabling the tweens keeps them from overriding the rotation that UpdateFastGear writes
		// each frame.
		_tweenGearLarge.enabled = false;
		_tweenGearSmall.enabled = false;

		// Cancelling a pending heat-down keeps the heated overlay on when a new shot starts within
		// heatDownGearStartTime of the last one ending.
		CancelInvoke("HeatDownGear");
		Invoke("HeatUpGear", heatUpGearStartTime);

		Animator animator = GetComponent<Animator>();
		animator.SetBool("Spark", false);
		animator.SetBool("SparkLoop", true);

		// The first soldier goes out at once instead of waiting for the shorter delay.
		_soldierLauncher.ShotImmediately();

		Singleton<SoundManager>.Instance.PlaySeByAudioClip(soundSpecialBegin);
	}

	/// <summary>
	/// Shows the heated gear overlays and fades them to opaque after removing any running fade. A
	/// partly faded overlay resumes from its current alpha, while one already near 1 restarts from
	/// 0. At speed 0.8 the fade takes about 1.25 s.
	/// </summary>
	private void HeatUpGear() {	
		NGUITools.SetActive(spriteHeatedLargeGear.gameObject, true);
		NGUITools.SetActive(spriteHeatedSmallGear.gameObject, true);

		Singleton<UIAlphaProcessor>.Instance.Remove(spriteHeatedLargeGear.gameObject);
		Singleton<UIAlphaProcessor>.Instance.Remove(spriteHeatedSmallGear.gameObject);

		float largeAlpha = 0.0f;
		float smallAlpha = 0.0f;
		if (MathUtil.NearlyEqual(spriteHeatedLargeGear.alpha, 1.0f) == false) {
			largeAlpha = spriteHeatedLargeGear.alpha;
		}
		if (MathUtil.NearlyEqual(spriteHeatedSmallGear.alpha, 1.0f) == false) {
			smallAlpha = spriteHeatedSmallGear.alpha;
		}

		Singleton<UIAlphaProcessor>.Instance.AddUI(spriteHeatedLargeGear, largeAlpha, 1.0f, heatedLargeGearAppearSpeed, null); //duration = speed의 역수
		Singleton<UIAlphaProcessor>.Instance.AddUI(spriteHeatedSmallGear, smallAlpha, 1.0f, heatedSmallGearAppearSpeed, null);
	}

	/// <summary>
	/// Fades the overlays from their current alpha to 0 and deactivates them at zero. If MP is
	/// spent, the special button is hidden after hideSpecialButtonDelay, and only once.
	/// </summary>
	private void HeatDownGear() {
		Singleton<UIAlphaProcessor>.Instance.Remove(spriteHeatedLargeGear.gameObject);
		Singleton<UIAlphaProcessor>.Instance.Remove(spriteHeatedSmallGear.gameObject);

		Singleton<UIAlphaProcessor>.Instance.AddUI(spriteHeatedLargeGear, spriteHeatedLargeGear.alpha, 0.0f, heatedLargeGearDisappearSpeed, AlphaZeroComplete); // duration = speed의 역수
		Singleton<UIAlphaProcessor>.Instance.AddUI(spriteHeatedSmallGear, spriteHeatedSmallGear.alpha, 0.0f, heatedSmallGearDisappearSpeed, AlphaZeroComplete);

		if (_specialSoldierEnabled == true && _remainMp <= 0) {
			Invoke ("HideSpeicialButton", hideSpecialButtonDelay);
			_specialSoldierEnabled = false;
		}
	}

	public float normalGearTime = 2.0f;

	/// <summary>
	/// Cancels both pending timers, then schedules heat-down after heatDownGearStartTime and the
	/// gear slow-down after normalGearTime. The tween durations, the launcher delay and the wheels'
	/// mode speed are restored, and clearing _isBegan stops the MP charges.
	/// </summary>
	public void EndSpecialShot() {
		CancelInvoke("NormalGear");
		CancelInvoke("HeatUpGear");
		Invoke("HeatDownGear", heatDownGearStartTime);
		Invoke("NormalGear", normalGearTime);

		_tweenGearLarge.duration = _gearLargeSrcDuration;
		_tweenGearSmall.duration = _gearSmallSrcDuration;

		Singleton<StageManager>.Instance.RevoverShotDelay();

		for (int i = 0; i < dragViewSoldierCountArray.Length; ++i) {
			dragViewSoldierCountArray[i].centerSmoothSpeed = (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense ? soldierCountRotateSpeed * rotateFastSpeedRatio : soldierCountRotateSpeed);
			dragViewSoldierCountArray[i].ApplySpeed();
		}

		Animator animator = GetComponent<Animator>();
		animator.SetBool("Idle", true);
		animator.SetBool("Spark", true);
		animator.SetBool("SparkLoop", false);

		_isBegan = false;

		Singleton<SoundManager>.Instance.PlaySeByAudioClip(soundSpecialEnd);
	}

	/// <summary>
	/// Starts the fast-gear deceleration in UpdateFastGear, which re-enables the tweens when the
	/// speed reaches zero.
	/// </summary>
	private void NormalGear() {
		_slowDownFastGear = true;
	}

	/// <summary>
	/// Alpha-processor callback that deactivates a sprite once its fade reaches zero.
	/// </summary>
	private void AlphaZeroComplete(UIRect ui, float alpha) {
		NGUITools.SetActive(ui.gameObject, false);
	}

	private void HideSpecialPowerLight(UIRect ui, float alpha) {
	}

	public void OnStageFinished() {
		EndSpecialShot();
	}

	/// <summary>
	/// Removes pending fades on all five sprites so the alpha processor stops changing them, drops
	/// the hero listener, and destroys the hero launcher.
	/// </summary>
	public void Release () {
		Singleton<UIAlphaProcessor>.Instance.Remove(spriteGearLargeShadhow.gameObject);
		Singleton<UIAlphaProcessor>.Instance.Remove(spriteSpecialButtonUseable.gameObject);
		Singleton<UIAlphaProcessor>.Instance.Remove(spriteSpecialPowerLight.gameObject);
		Singleton<UIAlphaProcessor>.Instance.Remove(spriteHeatedLargeGear.gameObject);
		Singleton<UIAlphaProcessor>.Instance.Remove(spriteHeatedSmallGear.gameObject);

		Singleton<StageManager>.Instance.OnNextDefHeroListener -= updateDefHeroInfo;

		DestroyDefLauncher();
	}

	/// <summary>
	/// Pausing the application during a special shot ends it, with the same delayed heat-down and
	/// slow-down timers as a normal end.
	/// </summary>
	private void OnApplicationPause (bool isPaused) {
		if( isPaused ) {
			if( _isBegan ) {
				EndSpecialShot();
			}
		}
	}

	/// <summary>
	/// Looks the launcher up again through StageManager, only when that manager still exists, to
	/// remove both event handlers. The hero launcher is destroyed in either case.
	/// </summary>
	protected override void OnDestroy () {
		base.OnDestroy ();	

		if( Singleton<StageManager>.IsExistInstance() ) {
			_soldierLauncher = Singleton<StageManager>.Instance.GetSoldierLauncher();

			if (null != _soldierLauncher) {
				_soldierLauncher.checkSuperShot -= CheckSpecialShot;
				_soldierLauncher.soldierCountChangedEvent -= OnSoldierLaunched;
			}

			Singleton<StageManager>.Instance.OnNextDefHeroListener -= updateDefHeroInfo;
		}

		DestroyDefLauncher ();
	}
}
