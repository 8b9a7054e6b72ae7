/*
 * Drives a vertical power gauge: while its touch collider is pressed, vertical drag since the last
 * frame moves a 0–1 ratio that maps linearly into the stage's power range and is pushed to the
 * scene's SoldierLauncher and to OnsoldierLauncherChangePower. Init must run first; Update does
 * nothing until it sets _isInitialized, and it caches base positions, the guide-curve table and
 * the launcher. Each frame Update can play a clip-region reveal, then reads touch and advances a
 * press/release phase machine that opens and closes the pointer pieces. It then turns the gears by
 * the ratio change and moves the pointer group along the gauge's curved edge. Pressing asks
 * TimeManager for a 0.1 time scale, which is released when the touch lifts.
 */
using System;
using System.Collections;
using UnityEngine;

public class UI_PowerGauge3 : UIBase
{
	/// <summary>
	/// Pointer animation stages. UpdatePhase steps Released, Open, DivideB2, Moving, Close1,
	/// Close2, Close3 and back to Released. Lifting the touch during Open returns straight to
	/// Released, and lifting during DivideB2 or Moving jumps to Close1.
	/// </summary>
	public enum Phase : int
	{
		Released,
		Open,
		DivideB2,
		Moving,
		Close1,
		Close2,
		Close3,
	}

	/// <summary>
	/// How gauge alpha reacts to touch. Always applies gaugeAlpha once in ShowAlwaysAlpha. Release
	/// shows 1 while open and gaugeAlpha after release. TouchHalf shows 0.5 while open and
	/// gaugeAlpha after release.
	/// </summary>
	public enum TouchAlpha : int
	{
		Always,
		Release,
		TouchHalf,
	}

	/// <summary>
	/// Pool size for gear-4 sparks: the scene instance plus four clones made in Init.
	/// </summary>
	private const int ParticleGear4Count = 5;

	public UnityEngine.Collider colliderGaugeTouchArea;

	public UISprite spriteGaugeRed;

	public UISprite spriteGaugeWhite;

	public UISprite spriteGaugeRedShadow;

	public UISprite spriteGaugeWhiteShadow;

	public UISprite spritePointShadow;

	public UISprite spritePointAUnderFrame;

	public UISprite spritePointA;

	public UISprite spritePointB1;

	public UISprite spritePointB2;

	public UISprite spritePointBUpperShadow;

	public UISprite spritePointC;

	public UISprite spriteGear1;

	public UISprite spriteGear2;

	public UISprite spriteGear3;

	public UISprite spriteGear4;

	public UISprite spriteVerticalGear1;

	public UISprite spriteGameFrame;

	public Transform[] transVerticalGearArray;

	public Transform gear4RotateCenter;

	public Transform launchFxDummy;

	/// <summary>
	/// Tooth counts; Init divides gear1 by gear2 for gear2SpeedRatio, so 48 and 24 make gear 2 turn
	/// twice as far as gear 1.
	/// </summary>
	public int gear1SawCount = 48;

	public int gear2SawCount = 24;

	public FxBehaviour particleGear4;

	public GameObject startEffect;

	public GameObject pointGroupVertical;

	public GameObject pointGroupHorizontal;

	public Texture2D textureGaugeRedGuide;

	public GameObject gearDownParticle;

	public GameObject gearUpParticle;

	public GameObject fxPinIdle;

	public GameObject fxPinOpen;

	public GameObject fxPinClose;

	public Vector2 pinSmallStartPos;

	public Vector2 pinLargeStartPos;

	public Vector2 pinSetStartPos;

	public bool enableSparkMin = true;

	/// <summary>
	/// These power defaults are replaced by InitPowerMinMax during Init.
	/// </summary>
	private float minPower = 730f;

	private float maxPower = 1400f;

	private float _currentPower = 850f;

	private float previousPower = 850f;

	public float powerBarAlphaSpeed = 3f;

	public float guideLineCurrentAdjustY = 2f;

	public float guidePinPrevPositionX = 14f;

	public float guidePinPrevActivePositionX = 14f;

	/// <summary>
	/// Horizontal offset given to the red gauge while the pointer is open.
	/// </summary>
	public float gaugeRedMove = -23f;

	public float gaugeAlpha = 0.23f;

	/// <summary>
	/// Smallest per-frame vertical move of the pointer group that shows gear sparks.
	/// </summary>
	public float sparkMinMove = 5f;

	/// <summary>
	/// Vertical distance the gauge moves per tick of the move sound.
	/// </summary>
	public float gaugeMoveSoundMinMove = 10f;

	private float powerBarAlpha = 1f;

	/// <summary>
	/// Gear 4 swings from gear4From toward gear4To as the vertical gears travel, repeating every 7
	/// units.
	/// </summary>
	public float gear4From = 14f;

	public float gear4To = -6f;

	public AudioClip soundPress;

	public AudioClip soundRelease;

	public AudioClip soundGaugeMove;

	private FxBehaviour[] particleGear4Array;

	/// <summary>
	/// Touch y ratio from the previous frame; -1 means no press is in progress.
	/// </summary>
	private float prevRatio;

	/// <summary>
	/// Gauge fill, kept within 0..1, from which _currentPower is rebuilt.
	/// </summary>
	private float _currentRatio;

	private float powerRange;

	private float lastPowerRatio;

	private float gear2SpeedRatio = 1f;

	/// <summary>
	/// Screen-pixel size used as the divisor for touch y, so a drag this tall changes the ratio by
	/// 1.
	/// </summary>
	private float touchableGaugeHeight;

	/// <summary>
	/// Handle from TimeManager.SetTimeScale; 0 means no slowdown is held.
	/// </summary>
	private int _timeScaleId;

	private bool _isInitialized;

	private bool _isTouching;

	/// <summary>
	/// gear4To minus gear4From; -20 with the defaults.
	/// </summary>
	private float _gear4Range;

	private float _clipSpeed;

	/// <summary>
	/// Running total of vertical gear movement; only its remainder modulo 7 sets gear 4's angle.
	/// </summary>
	private float _verticalGearMoved;

	private UI_PowerGauge3.Phase _phase;

	private Vector3 _pointGroupVerticalBasePos;

	private Vector3 _pointGroupHorizontalBasePos;

	private Vector3 _pointShadowBasePos;

	private Vector3 _pointABasePos;

	private Vector3 _pointAUnderFrameBasePos;

	private Vector3 _pointB2BasePos;

	private Vector3 _pointBUpperShadowBasePos;

	private Vector3 _pointCBasePos;

	private Vector3 _gaugeRedBasePos;

	private Vector3 _gaugeWhiteBasePos;

	private SoldierLauncher _soldierLauncher;

	public Action<float> OnsoldierLauncherChangePower;

	private Transform _transPointGroupVertical;

	private Transform _transPointGroupHorizontal;

	private Transform _transPointShadow;

	private Transform _transPointA;

	private Transform _transPointAUnderFrame;

	private Transform _transPointB1;

	private Transform _transPointB2;

	private Transform _transPointBShadow;

	private Transform _transPointC;

	private Transform _transWhite;

	private Transform _transRed;

	private Vector3 _launchFxDummyBasePos;

	private Vector3 _pointShadowOffset;

	private Vector3 _pointAUnderFrameOffset;

	private Vector3 _pointB2Offset;

	private Vector3 _pointBShadowOffset;

	private Vector3 _pointCOffset;

	private Vector3 _verticalGearOffset;

	public bool usePinSet;

	public UITexture tmpTexture;

	/// <summary>
	/// For each row of textureGaugeRedGuide, the x of the first fully opaque pixel, or -1.
	/// </summary>
	private int[] heightArray;

	/// <summary>
	/// Movement carried toward the next move-sound tick; its sign records the current direction.
	/// </summary>
	private float _gaugeSoundMoved;

	public FxBehaviour soldierLaunchFx;

	private int particleIndex;

	private bool _appearComplete;

	/// <summary>
	/// Live clip region during the reveal; w grows from lightStart to _destClipOffset.w.
	/// </summary>
	private Vector4 _clipOffset;

	private UIPanel _panel;

	private Vector4 _destClipOffset;

	public bool useAppear;

	public float _gearSpeed = 10f;

	public float intervalHeight = 2f;

	public float clipOffsetSpeed = 100f;

	public float firstSpeed = 400f;

	public float endSpeed = 80f;

	/// <summary>
	/// Starting clip height and starting Y offset of the reveal particle.
	/// </summary>
	public float lightStart = 284f;

	public float clippingSizeY = 984f;

	public float appearTime = 2f;

	public float appearPointGroupDelay = 0.3f;

	public float appearParticleHideRatio = 0.95f;

	public bool fastStart = true;

	/// <summary>
	/// Alpha change per second for the reveal particle fade; it must be negative for the fade to
	/// end.
	/// </summary>
	public float appearAlphaDecreaseSpeed = -1f;

	private float _clippingGaugeLength;

	private float _speedLength;

	private float _appearParticleStartX;

	private float _appearParticleStartY;

	private float _particleY;

	private bool _startHideParticle;

	public float OpenPointMoveX = -30f;

	public float pointCMove = -20f;

	public float phaseOpenNextDelay = 0.5f;

	public float phaseClose1NextDelay = 0.1f;

	public float phaseClose2NextDelay = 0.1f;

	private bool _showAlwaysAlpha = true;

	public float redShadowAdd = 0.2f;

	public float redShadowMin = 0.2f;

	private float _phaseOpenNextRemainTime;

	/// <summary>
	/// Horizontal shift of the pointer pieces: -30 while open, 0 after release.
	/// </summary>
	private float _gaugeMove;

	/// <summary>
	/// Guide-curve x offset at the current ratio, relative to row 0.
	/// </summary>
	private float _gaugeCurve;

	private float _phaseClose1NextRemainTime;

	private float _phaseClose2NextRemainTime;

	/// <summary>
	/// Ratio change made by this frame's drag; 0 when not pressed, which stops UpdateGear.
	/// </summary>
	private float _gaugeRatioDelta;

	private UI_PowerGauge3.TouchAlpha _touchAlphaType;

	public UIPanel Panel
	{
		get;
		private set;
	}

	public void Init()
	{
		// InitGuideLine must run before anything indexes heightArray. InitPowerMinMax must run
		// before powerRange is set below, or the range would come from the defaults 730 and 1400.
		this.InitGuideLine();
		this.InitPowerMinMax();
		this.SetPointBasePos();
		this.Panel = base.GetComponent<UIPanel>();
		this.Panel.alpha = 1f;
		this._isInitialized = true;
		this.previousPower = this._currentPower;
		this.powerRange = this.maxPower - this.minPower;
		this.gear2SpeedRatio = (float)this.gear1SawCount / (float)this.gear2SawCount;
		// The y difference between sides 0 and 3 of the red sprite, scaled by Screen.height, gives
		// the screen height that UpdateTouchGauge divides touch y by.
		Vector3[] sides = this.spriteGaugeRed.GetSides(null);
		float num = (sides[0].y - sides[3].y) * (float)Screen.height;
		this.touchableGaugeHeight = num;
		// Needs a launcher at this exact scene path; if Find returns null, the GetComponent call
		// throws.
		this._soldierLauncher = GameObject.Find("Stage/StageDeviceRoot/PF_SoldierLauncher").GetComponent<SoldierLauncher>();
		this._soldierLauncher.shotPower = this._currentPower;
		// Each shot starts soldierLaunchFx through SoldierShot.
		this._soldierLauncher.OnShotSoldierListener += this.SoldierShot;
		this._currentRatio = this.GetPowerRatio();
		this.lastPowerRatio = this._currentRatio;
		this.spriteGaugeRed.fillAmount = this._currentRatio;
		this.spriteGaugeWhite.fillAmount = this.spriteGaugeRed.fillAmount;
		this.powerBarAlpha = 0f;
		// Slot 0 is the scene instance; each clone shares its parent, local position and scale so
		// all sparks appear in the same spot.
		this.particleGear4Array = new FxBehaviour[5];
		this.particleGear4Array[0] = this.particleGear4;
		for (int i = 1; i < 5; i++)
		{
			FxBehaviour fxBehaviour = UnityEngine.Object.Instantiate<FxBehaviour>(this.particleGear4);
			fxBehaviour.transform.parent = this.particleGear4.transform.parent;
			fxBehaviour.transform.localPosition = this.particleGear4.transform.localPosition;
			fxBehaviour.transform.localScale = this.particleGear4.transform.localScale;
			this.particleGear4Array[i] = fxBehaviour;
		}
		this._gear4Range = this.gear4To - this.gear4From;
	}

	/// <summary>
	/// Caches transforms and their starting local positions. The close phases and SetPhaseRelease
	/// restore pieces to these bases, so this must run before anything moves them.
	/// </summary>
	private void SetPointBasePos()
	{
		this._transPointGroupVertical = this.pointGroupVertical.transform;
		this._transPointGroupHorizontal = this.pointGroupHorizontal.transform;
		this._transPointShadow = this.spritePointShadow.transform;
		this._transPointA = this.spritePointA.transform;
		this._transPointAUnderFrame = this.spritePointAUnderFrame.transform;
		this._transPointB2 = this.spritePointB2.transform;
		this._transPointBShadow = this.spritePointBUpperShadow.transform;
		this._transPointC = this.spritePointC.transform;
		this._transRed = this.spriteGaugeRed.transform;
		this._transWhite = this.spriteGaugeWhite.transform;
		this._pointGroupVerticalBasePos = this._transPointGroupVertical.localPosition;
		this._pointGroupHorizontalBasePos = this._transPointGroupHorizontal.localPosition;
		this._pointShadowBasePos = this._transPointShadow.localPosition;
		this._pointABasePos = this._transPointA.localPosition;
		this._pointAUnderFrameBasePos = this._transPointAUnderFrame.localPosition;
		this._pointB2BasePos = this._transPointB2.localPosition;
		this._pointBUpperShadowBasePos = this._transPointBShadow.localPosition;
		this._pointCBasePos = this._transPointC.localPosition;
		this._gaugeRedBasePos = this._transRed.localPosition;
		this._gaugeWhiteBasePos = this._transWhite.localPosition;
		this._launchFxDummyBasePos = this.launchFxDummy.localPosition;
		this._pointShadowOffset = this._pointABasePos - this._pointShadowBasePos;
		this._pointAUnderFrameOffset = this._pointABasePos - this._pointAUnderFrameBasePos;
		this._pointB2Offset = this._pointABasePos - this._pointB2BasePos;
		this._pointBShadowOffset = this._pointABasePos - this._pointBUpperShadowBasePos;
		this._pointCOffset = this._pointABasePos - this._pointCBasePos;
		// Offset from the pointer group to the first vertical gear, used so the gear stack follows
		// the pointer's height.
		this._verticalGearOffset = this._pointGroupVerticalBasePos - this.transVerticalGearArray[0].localPosition;
	}

	/// <summary>
	/// Scans each texture row for the first pixel whose alpha is exactly 1. Differences from row 0
	/// later shift pointer pieces sideways so they trace the curved gauge edge. GetPixel needs the
	/// texture to be readable.
	/// </summary>
	private void InitGuideLine()
	{
		int num = 0;
		this.heightArray = new int[this.textureGaugeRedGuide.height];
		for (int i = 0; i < this.textureGaugeRedGuide.height; i++)
		{
			num = -1;
			for (int j = 0; j < this.textureGaugeRedGuide.width; j++)
			{
				Color pixel = this.textureGaugeRedGuide.GetPixel(j, i);
				// The -1 test keeps the first match; the rest of the row is still scanned.
				if (num == -1 && pixel.a == 1f)
				{
					num = j;
				}
			}
			this.heightArray[i] = num;
		}
		// The white gauge marks the previous level and stays hidden until DivideB2.
		this.spriteGaugeWhite.gameObject.SetActive(false);
	}

	public void InitPowerMinMax()
	{
		// Test runs and stages that are not unlocked use the stage settings as they are.
		if (Singleton<PlayDataManager>.Instance.startUnityTest || !Singleton<PlayDataManager>.Instance.IsUnlockedStage(Singleton<StageManager>.Instance.currentStageId))
		{
			this.minPower = Singleton<StageManager>.Instance.stageSettingVariable.minPower;
			this.maxPower = Singleton<StageManager>.Instance.stageSettingVariable.maxPower;
			this._currentPower = Singleton<StageManager>.Instance.stageSettingVariable.startPower;
		}
		else
		{
			cUnlockedStageInfo unlockedStageInfo = Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(Singleton<StageManager>.Instance.currentStageId);
			// Saved values are divided by 100, so a saved 73000 becomes 730; a saved 0 falls back
			// to the stage setting.
			this.minPower = ((unlockedStageInfo.minPower != 0) ? (unlockedStageInfo.minPower / 100) : Singleton<StageManager>.Instance.stageSettingVariable.minPower);
			this.maxPower = ((unlockedStageInfo.maxPower != 0) ? (unlockedStageInfo.maxPower / 100) : Singleton<StageManager>.Instance.stageSettingVariable.maxPower);
			this._currentPower = ((unlockedStageInfo.startPower != 0) ? (unlockedStageInfo.startPower / 100) : Singleton<StageManager>.Instance.stageSettingVariable.startPower);
		}
	}

	/// <summary>
	/// Stores the raw power but clamps the ratio; the fill sprites and the launcher are not touched
	/// here. On the next idle frame, UpdateTouchGauge rebuilds power from the clamped ratio, so an
	/// out-of-range value is pulled into range then. Example: min 730, range 670, power 1065 gives
	/// ratio 0.5.
	/// </summary>
	public void SetCurrentPower(float currentPower)
	{
		this._currentPower = currentPower;
		this._currentRatio = (this._currentPower - this.minPower) / this.powerRange;
		this._currentRatio = Mathf.Clamp(this._currentRatio, 0f, 1f);
	}

	public int GetGaugeExtendHeight()
	{
		return this.spriteGaugeRed.height;
	}

	private void SetCurrentPowerNoticeBar()
	{
		float num = 0f;
		// Height of the pointer above the gauge base, in sprite units.
		num = this._currentRatio * (float)(this.spriteGaugeRed.height - 1);
		// Picks the guide row at the same height, so the guide texture needs at least as many rows
		// as the sprite is tall. Example: height 500, ratio 0.5 gives row 249.
		this._gaugeCurve = (float)(this.heightArray[(int)((float)(this.spriteGaugeRed.height - 1) * this._currentRatio)] - this.heightArray[0]);
		this._transPointGroupVertical.localPosition = new Vector3(this._pointGroupVerticalBasePos.x, this._pointGroupVerticalBasePos.y + num, 0f);
		this._transPointGroupHorizontal.localPosition = new Vector3(this._pointGroupHorizontalBasePos.x + this._gaugeMove + this._gaugeCurve, this._pointGroupHorizontalBasePos.y, 0f);
		this.launchFxDummy.localPosition = new Vector3(this._launchFxDummyBasePos.x + this._gaugeCurve, this.launchFxDummy.localPosition.y, 0f);
		// num2 is where the first vertical gear must sit; num3 is how far it moves this frame.
		float num2 = this._transPointGroupVertical.localPosition.y - this._verticalGearOffset.y;
		float num3 = num2 - this.transVerticalGearArray[0].localPosition.y;
		this._verticalGearMoved += num3;
		float num4;
		// Brings the previous angle into -180..180 so it can be compared with the signed result
		// below.
		if ((num4 = this.gear4RotateCenter.localEulerAngles.z) >= 180f)
		{
			num4 -= 360f;
		}
		// Example: 10 units moved gives 10 % 7 = 3, times -20/7 ≈ -8.57, so the angle is about
		// 5.43. A negative total keeps its sign under %, so -3 gives about 22.57.
		float num5 = this._verticalGearMoved % 7f * (this._gear4Range / 7f);
		float num6 = this.gear4From + num5;
		this.gear4RotateCenter.localEulerAngles = new Vector3(0f, 0f, num6);
		this.PlayMoveSound(num3);
		// Sparks need at least sparkMinMove (5) units this frame; the direction picks the up or
		// down particle.
		if (this.sparkMinMove <= Mathf.Abs(num3))
		{
			if (0f < num3)
			{
				this.gearDownParticle.SetActive(false);
				this.gearUpParticle.SetActive(true);
				// A spark plays when the angle rose this frame (the remainder wrapped) or the move
				// exceeds -_gear4Range (20 with the defaults).
				if (num6 > num4 || num3 > -this._gear4Range)
				{
					this.PlayParticleGear4();
				}
			}
			else
			{
				this.gearDownParticle.SetActive(true);
				this.gearUpParticle.SetActive(false);
				if (num6 < num4 || num3 < this._gear4Range)
				{
					this.PlayParticleGear4();
				}
			}
		}
		else if (this.enableSparkMin)
		{
			this.gearDownParticle.SetActive(false);
			this.gearUpParticle.SetActive(false);
		}
		// Stacks the vertical gears downward, one sprite height apart, from the pointer's height.
		for (int i = 0; i < this.transVerticalGearArray.Length; i++)
		{
			this.transVerticalGearArray[i].localPosition = new Vector3(this.transVerticalGearArray[i].localPosition.x, num2, 0f);
			num2 -= (float)this.spriteVerticalGear1.height;
		}
	}

	/// <summary>
	/// Plays the move sound only while touching, once per gaugeMoveSoundMinMove units in the
	/// current direction, and once when the direction flips. Example with min 10: from 0, moving 25
	/// plays once and keeps 25. A further 3 gives 28, which loops down to 8 and plays twice.
	/// </summary>
	private void PlayMoveSound(float moved)
	{
		if (!this._isTouching)
		{
			return;
		}
		if (0f < this._gaugeSoundMoved)
		{
			this._gaugeSoundMoved += moved;
			if (this._gaugeSoundMoved > this.gaugeMoveSoundMinMove)
			{
				while (this._gaugeSoundMoved > this.gaugeMoveSoundMinMove)
				{
					this._gaugeSoundMoved -= this.gaugeMoveSoundMinMove;
					Singleton<SoundManager>.Instance.PlayUniqueSE(Singleton<SoundManager>.Instance.GetSeIDByAudioClip(this.soundGaugeMove), 1f);
				}
			}
			else if (0f > this._gaugeSoundMoved)
			{
				Singleton<SoundManager>.Instance.PlayUniqueSE(Singleton<SoundManager>.Instance.GetSeIDByAudioClip(this.soundGaugeMove), 1f);
			}
		}
		else
		{
			this._gaugeSoundMoved += moved;
			if (this._gaugeSoundMoved < -this.gaugeMoveSoundMinMove)
			{
				while (this._gaugeSoundMoved < -this.gaugeMoveSoundMinMove)
				{
					this._gaugeSoundMoved += this.gaugeMoveSoundMinMove;
					Singleton<SoundManager>.Instance.PlayUniqueSE(Singleton<SoundManager>.Instance.GetSeIDByAudioClip(this.soundGaugeMove), 1f);
				}
			}
			else if (0f < this._gaugeSoundMoved)
			{
				Singleton<SoundManager>.Instance.PlayUniqueSE(Singleton<SoundManager>.Instance.GetSeIDByAudioClip(this.soundGaugeMove), 1f);
			}
		}
	}

	private void PlayParticleGear4()
	{
		// Takes the first copy from particleIndex on that is not playing; when all are, the one at
		// particleIndex restarts.
		int index = this.particleIndex;
		for (int i = 0; i < ParticleGear4Count; i++)
		{
			if (!this.particleGear4Array[(this.particleIndex + i) % ParticleGear4Count].IsPlaying())
			{
				index = (this.particleIndex + i) % ParticleGear4Count;
				break;
			}
		}
		// The next search starts after the slot just used, spreading starts over the pool.
		this.particleGear4Array[index].StartFx();
		this.particleIndex = (index + 1) % ParticleGear4Count;
	}

	/// <summary>
	/// Clamped ratio of _currentPower in the range; powerRange must already be set. Example: (850 -
	/// 730) / 670 ≈ 0.179.
	/// </summary>
	private float GetPowerRatio()
	{
		float num = this._currentPower - this.minPower;
		float num2 = num / this.powerRange;
		num2 = Mathf.Clamp(num2, 0f, 1f);
		return num2;
	}

	/// <summary>
	/// The order matters: touch sets _isTouching and the ratio delta, phases react to that, the
	/// gears use the delta, and the pointer is placed last from the final ratio and _gaugeMove.
	/// </summary>
	private void Update()
	{
		if (!this._isInitialized)
		{
			return;
		}
		if (!this.UpdateAppear())
		{
			return;
		}
		this.UpdateTouchGauge();
		this.UpdatePhase();
		this.UpdateGear();
		this.SetCurrentPowerNoticeBar();
	}

	/// <summary>
	/// Returns true once normal updates may run. The first call does one normal update pass so
	/// pieces are placed, then takes the panel's clip region as the target and starts the visible
	/// height at lightStart.
	/// </summary>
	private bool UpdateAppear()
	{
		if (!this.useAppear)
		{
			return true;
		}
		if (this._appearComplete)
		{
			return true;
		}
		if (null == this._panel)
		{
			this.UpdateTouchGauge();
			this.UpdatePhase();
			this.UpdateGear();
			this.SetCurrentPowerNoticeBar();
			this._panel = base.GetComponent<UIPanel>();
			this._clipOffset = this._panel.baseClipRegion;
			this._destClipOffset = this._clipOffset;
			this._clipOffset.w = this.lightStart;
			this._particleY = this.lightStart;
			this._clippingGaugeLength = this.clippingSizeY - this.lightStart;
			this._speedLength = this.firstSpeed - this.endSpeed;
			this._appearParticleStartX = this.startEffect.transform.localPosition.x;
			this._appearParticleStartY = this.startEffect.transform.localPosition.y;
			// Hides the vertical pointer group and zeroes every alpha so AppearPointGroup can fade
			// them in later.
			this.pointGroupVertical.SetActive(false);
			UIRect[] componentsInChildren = this.pointGroupVertical.GetComponentsInChildren<UIRect>();
			foreach (UIRect uirect in componentsInChildren)
			{
				uirect.alpha = 0f;
			}
		}
		// Speed is interpolated on the remaining height. With 984/284 and 400/80, fastStart gives
		// 400 at the start, 240 halfway and 80 at the end; without it the speed goes from 80 up to
		// 400. The length assumes the panel's own height equals clippingSizeY.
		float num = this._destClipOffset.w - this._clipOffset.w;
		if (!this.fastStart)
		{
			this._clipSpeed = (1f - num / this._clippingGaugeLength) * this._speedLength + this.endSpeed;
		}
		else
		{
			this._clipSpeed = num / this._clippingGaugeLength * this._speedLength + this.endSpeed;
		}
		this._clipOffset.w += this._clipSpeed * TimeManager.GetDeltaTime();
		// At appearParticleHideRatio of the target height (95%), the fade coroutine takes over
		// moving the particle, so _particleY stops advancing here.
		if (!this._startHideParticle && this._clipOffset.w >= this._destClipOffset.w * this.appearParticleHideRatio)
		{
			this._startHideParticle = true;
			base.StartCoroutine(this.HideAppearEffect());
			this.pointGroupVertical.SetActive(true);
		}
		else
		{
			this._particleY += this._clipSpeed * TimeManager.GetDeltaTime();
		}
		// On reaching the target, clamps the height, schedules the pointer fade-in and turns
		// clipping off.
		if (this._clipOffset.w >= this._destClipOffset.w)
		{
			this._appearComplete = true;
			this._clipOffset.w = this._destClipOffset.w;
			base.Invoke("AppearPointGroup", this.appearPointGroupDelay);
			this._panel.clipping = UIDrawCall.Clipping.None;
		}
		// Keeps the clip bottom fixed so the region grows upward. Example: target y 0 and w 984
		// with w at 684 gives y -150, and the bottom stays at -492.
		this._clipOffset.y = this._destClipOffset.y - (this._destClipOffset.w - this._clipOffset.w) / 2f;
		this._panel.baseClipRegion = this._clipOffset;
		int num2 = 0;
		if (this._clipOffset.w >= this.lightStart)
		{
			// The particle follows the guide curve at the row equal to the revealed height above
			// lightStart, capped at the last row.
			num2 = this.heightArray[Mathf.Min((int)(this._clipOffset.w - this.lightStart), this.heightArray.Length - 1)] - this.heightArray[0];
		}
		this.startEffect.transform.localPosition = new Vector3(this._appearParticleStartX + (float)num2, this._appearParticleStartY + this._particleY, this.startEffect.transform.localPosition.z);
		// Returns false even on the completing frame, so normal updates begin on the next one.
		return false;
	}

	/// <summary>
	/// Fades the reveal particle through each renderer material's _AlphaFactor while it keeps
	/// rising at the last clip speed. With the default -1 this takes about one second of
	/// TimeManager time. It then destroys the effect and clears the field.
	/// </summary>
	private IEnumerator HideAppearEffect()
	{
		if (null == this.startEffect)
		{
			yield break;
		}
		ParticleSystemRenderer[] particleRenderers = this.startEffect.GetComponentsInChildren<ParticleSystemRenderer>();
		float alpha = 1f;
		while (alpha > 0f)
		{
			alpha += this.appearAlphaDecreaseSpeed * TimeManager.GetDeltaTime();
			this._particleY += this._clipSpeed * TimeManager.GetDeltaTime();
			this.startEffect.transform.localPosition = new Vector3(this.startEffect.transform.localPosition.x, this._appearParticleStartY + this._particleY, this.startEffect.transform.localPosition.z);
			foreach (ParticleSystemRenderer particleSystemRenderer in particleRenderers)
			{
				particleSystemRenderer.material.SetFloat("_AlphaFactor", Mathf.Max(0f, alpha));
			}
			yield return null;
		}
		UnityEngine.Object.Destroy(this.startEffect);
		this.startEffect = null;
		yield break;
	}

	/// <summary>
	/// Called by name through Invoke in UpdateAppear, so renaming it breaks the reveal. Each
	/// element fades from 0 to 1.
	/// </summary>
	private void AppearPointGroup()
	{
		UIRect[] componentsInChildren = this.pointGroupVertical.GetComponentsInChildren<UIRect>();
		foreach (UIRect uirect in componentsInChildren)
		{
			Singleton<UIAlphaProcessor>.Instance.AddUI(uirect, 0f, 1f, 1f, null);
		}
	}

	/// <summary>
	/// Gear 1 turns opposite to gear 2, and gear 3 turns 2.5 times gear 2. Example: delta 0.01,
	/// speed 10, ratio 2 gives +0.2°, -0.1° and -0.5°.
	/// </summary>
	private void UpdateGear()
	{
		if (this._gaugeRatioDelta == 0f)
		{
			return;
		}
		Transform transform = this.spriteGear2.transform;
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z + this._gaugeRatioDelta * this._gearSpeed * this.gear2SpeedRatio);
		Transform transform2 = this.spriteGear1.transform;
		transform2.localEulerAngles = new Vector3(transform2.localEulerAngles.x, transform2.localEulerAngles.y, transform2.localEulerAngles.z - this._gaugeRatioDelta * this._gearSpeed);
		Transform transform3 = this.spriteGear3.transform;
		transform3.localEulerAngles = new Vector3(transform3.localEulerAngles.x, transform3.localEulerAngles.y, transform3.localEulerAngles.z - this._gaugeRatioDelta * this._gearSpeed * this.gear2SpeedRatio * 2.5f);
	}

	private void UpdatePhase()
	{
		switch (this._phase)
		{
		case UI_PowerGauge3.Phase.Released:
			this.UpdatePhaseReleased();
			break;
		case UI_PowerGauge3.Phase.Open:
			this.UpdatePhaseOpen();
			break;
		case UI_PowerGauge3.Phase.DivideB2:
			this.UpdatePhaseDivideB2();
			break;
		case UI_PowerGauge3.Phase.Moving:
			this.UpdatePhaseMoving();
			break;
		case UI_PowerGauge3.Phase.Close1:
			this.UpdatePhaseClose1();
			break;
		case UI_PowerGauge3.Phase.Close2:
			this.UpdatePhaseClose2();
			break;
		case UI_PowerGauge3.Phase.Close3:
			this.UpdatePhaseClose3();
			break;
		default:
			return;
		}
	}

	private void UpdatePhaseReleased()
	{
		if (this._isTouching)
		{
			this._phase = UI_PowerGauge3.Phase.Open;
		}
	}

	/// <summary>
	/// The first frame sets the open layout and arms the timer. Later frames count down unscaled
	/// time so the 0.1 time scale does not stretch the delay.
	/// </summary>
	private void UpdatePhaseOpen()
	{
		if (!this._isTouching)
		{
			this.SetPhaseRelease();
			return;
		}
		if (this._touchAlphaType == UI_PowerGauge3.TouchAlpha.Release)
		{
			this.spriteGaugeRed.alpha = 1f;
			this.spriteGaugeWhite.alpha = 1f;
		}
		else if (this._touchAlphaType == UI_PowerGauge3.TouchAlpha.TouchHalf)
		{
			this.spriteGaugeRed.alpha = 0.5f;
			this.spriteGaugeWhite.alpha = 0.5f;
		}
		// A remaining time of exactly 0 means the timer has not been started; it is reset to 0
		// when the phase moves on.
		if (this._phaseOpenNextRemainTime == 0f)
		{
			this._gaugeMove = -30f;
			int num = this.heightArray[(int)((float)(this.spriteGaugeRed.height - 1) * this._currentRatio)] - this.heightArray[0];
			this._transPointGroupVertical.localPosition = new Vector3(this._pointGroupVerticalBasePos.x + this._gaugeMove, this._pointGroupVerticalBasePos.y, 0f);
			this._transRed.localPosition = new Vector3(this._gaugeRedBasePos.x + this.gaugeRedMove, this._gaugeRedBasePos.y, 0f);
			this.spritePointB1.gameObject.SetActive(true);
			this._transPointC.localPosition = new Vector3(this._pointCBasePos.x + this.pointCMove, this._pointCBasePos.y, 0f);
			this.spritePointBUpperShadow.gameObject.SetActive(false);
			this._phaseOpenNextRemainTime = this.phaseOpenNextDelay;
		}
		else
		{
			this._phaseOpenNextRemainTime -= TimeManager.GetUnscaledDeltaTime();
			if (0f >= this._phaseOpenNextRemainTime)
			{
				this._phaseOpenNextRemainTime = 0f;
				this._phase = UI_PowerGauge3.Phase.DivideB2;
			}
		}
	}

	/// <summary>
	/// Restores the idle layout: red gauge and point C at base, white fill snapped to the current
	/// ratio, B1 hidden, upper shadow shown and the idle pin effect on.
	/// </summary>
	private void SetPhaseRelease()
	{
		this._phase = UI_PowerGauge3.Phase.Released;
		this._gaugeMove = 0f;
		this._transRed.localPosition = this._gaugeRedBasePos;
		// Guide-curve offset at the current ratio, used to keep the vertical group on the curve.
		int num = this.heightArray[(int)((float)(this.spriteGaugeRed.height - 1) * this._currentRatio)] - this.heightArray[0];
		this._transPointGroupVertical.localPosition = new Vector3(this._pointGroupVerticalBasePos.x + (float)num, this._transPointGroupVertical.localPosition.y, 0f);
		this._transPointC.localPosition = this._pointCBasePos;
		this.spriteGaugeWhite.fillAmount = this._currentRatio;
		this.spriteGaugeWhiteShadow.fillAmount = this._currentRatio;
		this.spritePointB1.gameObject.SetActive(false);
		this.spritePointBUpperShadow.gameObject.SetActive(true);
		this.spriteGaugeWhite.gameObject.SetActive(false);
		this.fxPinIdle.gameObject.SetActive(true);
		this.fxPinOpen.gameObject.SetActive(false);
		this.fxPinClose.gameObject.SetActive(false);
		// Release and TouchHalf drop back to gaugeAlpha; Always keeps whatever was set.
		if (this._touchAlphaType == UI_PowerGauge3.TouchAlpha.Release || this._touchAlphaType == UI_PowerGauge3.TouchAlpha.TouchHalf)
		{
			this.spriteGaugeRed.alpha = this.gaugeAlpha;
			this.spriteGaugeWhite.alpha = this.gaugeAlpha;
		}
	}

	/// <summary>
	/// Sets B2 beside the group, then moves it under the gauge root. Assigning parent this way
	/// keeps its world position, so B2 stays at the old level while dragging moves the group. The
	/// white gauge shows that level.
	/// </summary>
	private void UpdatePhaseDivideB2()
	{
		if (!this._isTouching)
		{
			this._phase = UI_PowerGauge3.Phase.Close1;
		}
		else
		{
			this._transPointB2.localPosition = new Vector3(this._pointB2BasePos.x + this._gaugeCurve - this._gaugeMove, this._transPointB2.localPosition.y, 0f);
			this._transPointB2.parent = base.transform;
			this.spriteGaugeWhite.gameObject.SetActive(true);
			this._phase = UI_PowerGauge3.Phase.Moving;
			this.fxPinIdle.gameObject.SetActive(false);
			this.fxPinOpen.gameObject.SetActive(true);
			this.fxPinClose.gameObject.SetActive(false);
		}
	}

	private void UpdatePhaseMoving()
	{
		if (this._isTouching)
		{
			return;
		}
		this._phase = UI_PowerGauge3.Phase.Close1;
	}

	private void UpdatePhaseClose1()
	{
		// Moving B2 back under the group keeps its world position; the first frame then snaps it
		// to base height and matches the white fill to the red.
		this._transPointB2.parent = this._transPointGroupVertical;
		if (this._phaseClose1NextRemainTime == 0f)
		{
			this._transPointB2.localPosition = new Vector3(this._pointB2BasePos.x + this._gaugeCurve - this._gaugeMove, this._pointB2BasePos.y, 0f);
			this.spriteGaugeWhite.fillAmount = this.spriteGaugeRed.fillAmount;
			this._phaseClose1NextRemainTime = this.phaseClose1NextDelay;
		}
		else
		{
			this._phaseClose1NextRemainTime -= TimeManager.GetUnscaledDeltaTime();
			if (0f < this._phaseClose1NextRemainTime)
			{
				return;
			}
			this._phaseClose1NextRemainTime = 0f;
			this._phase = UI_PowerGauge3.Phase.Close2;
		}
	}

	/// <summary>
	/// Puts B2 and C back at their bases and plays the close pin effect, then waits
	/// phaseClose2NextDelay before Close3.
	/// </summary>
	private void UpdatePhaseClose2()
	{
		if (this._phaseClose2NextRemainTime == 0f)
		{
			this._transPointB2.localPosition = this._pointB2BasePos;
			this._transPointC.localPosition = this._pointCBasePos;
			this._phaseClose2NextRemainTime = this.phaseClose2NextDelay;
			this.fxPinIdle.gameObject.SetActive(false);
			this.fxPinOpen.gameObject.SetActive(false);
			this.fxPinClose.gameObject.SetActive(true);
		}
		else
		{
			this._phaseClose2NextRemainTime -= TimeManager.GetUnscaledDeltaTime();
			if (0f < this._phaseClose2NextRemainTime)
			{
				return;
			}
			this._phaseClose2NextRemainTime = 0f;
			this._phase = UI_PowerGauge3.Phase.Close3;
		}
	}

	private void UpdatePhaseClose3()
	{
		this.SetPhaseRelease();
	}

	private void UpdateTouchGauge()
	{
		// Without a camera or with the collider off, nothing changes, including _isTouching.
		if (null == UICamera.currentCamera)
		{
			return;
		}
		if (!this.colliderGaugeTouchArea.enabled)
		{
			return;
		}
		if (!UICamera.IsPressed(this.colliderGaugeTouchArea.gameObject))
		{
			this.lastPowerRatio = this._currentRatio;
			// prevRatio other than -1 means a press ended this frame: it releases the slowdown and
			// plays the release sound.
			if (!MathUtil.NearlyEqual(-1f, this.prevRatio, 1.401298E-45f))
			{
				this.ReleaseTimeScale();
				if (this._isTouching)
				{
					Singleton<SoundManager>.Instance.PlaySE(Singleton<SoundManager>.Instance.GetSeIDByAudioClip(this.soundRelease));
				}
			}
			this._isTouching = false;
			this.prevRatio = -1f;
			// Every idle frame rebuilds power from the ratio and pushes it to the launcher and the
			// listener.
			this.powerRange = this.maxPower - this.minPower;
			this._currentPower = this._currentRatio * this.powerRange + this.minPower;
			this.previousPower = this._currentPower;
			this._soldierLauncher.shotPower = this._currentPower;
			if (this.OnsoldierLauncherChangePower != null)
			{
				this.OnsoldierLauncherChangePower(this._currentPower);
			}
			if (MathUtil.NearlyEqual(0f, this.powerBarAlpha, 1.401298E-45f))
			{
				this.powerBarAlpha = 0f;
			}
			else
			{
				this.powerBarAlpha -= this.powerBarAlphaSpeed * TimeManager.GetUnscaledDeltaTime();
				if (this.powerBarAlpha < 0f)
				{
					this.powerBarAlpha = 0f;
				}
			}
			this._gaugeRatioDelta = 0f;
			return;
		}
		this._isTouching = true;
		Vector3 vector = UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastEventPosition);
		// Touch y as a fraction of the gauge's screen height; only its change between frames is
		// used. Example: 300 px over 600 gives 0.5.
		float num = UICamera.lastEventPosition.y / this.touchableGaugeHeight;
		// On the first pressed frame it records the start, slows time to 0.1 unless the game is
		// paused at 0, and plays the press sound. The ratio does not change until the next frame.
		if (MathUtil.NearlyEqual(-1f, this.prevRatio, 1.401298E-45f))
		{
			this.prevRatio = num;
			if (!MathUtil.NearlyEqual(0f, Time.timeScale, 1.401298E-45f))
			{
				if (this._timeScaleId != 0)
				{
					this.ReleaseTimeScale();
				}
				this._timeScaleId = Singleton<TimeManager>.Instance.SetTimeScale(0.1f);
			}
			Singleton<SoundManager>.Instance.PlaySE(Singleton<SoundManager>.Instance.GetSeIDByAudioClip(this.soundPress));
			return;
		}
		// Relative drag: at ratio 0.4, moving from 0.5 to 0.55 gives 0.45 after clamping.
		// _gaugeRatioDelta is the change actually applied.
		float num2 = num - this.prevRatio;
		float num3 = this._currentRatio;
		this._currentRatio += num2;
		this._currentRatio = Mathf.Clamp(this._currentRatio, 0f, 1f);
		this._gaugeRatioDelta = this._currentRatio - num3;
		this.spriteGaugeRed.fillAmount = this._currentRatio;
		this.spriteGaugeRedShadow.fillAmount = this._currentRatio;
		// The shadow gets brighter with fill; ratio 0.05 gives alpha 0.25, and the result stays
		// between redShadowMin and 1.
		this.spriteGaugeRedShadow.alpha = Mathf.Clamp(this._currentRatio + this.redShadowAdd, this.redShadowMin, 1f);
		this._currentPower = this._currentRatio * this.powerRange + this.minPower;
		this._soldierLauncher.shotPower = this._currentPower;
		if (this.OnsoldierLauncherChangePower != null)
		{
			this.OnsoldierLauncherChangePower(this._currentPower);
		}
		this.prevRatio = num;
	}

	/// <summary>
	/// Local y of a power along the red sprite, taking localPosition.y minus half the height as the
	/// min-power end. Example: y 0, height 500, mid power gives 0. The value is not clamped.
	/// </summary>
	public float GetGaugePos(float power)
	{
		float num = (power - this.minPower) / (this.maxPower - this.minPower);
		Vector3[] sides = this.spriteGaugeRed.GetSides(null);
		float num2 = (sides[0].y - sides[3].y) * (float)Screen.height;
		return this.spriteGaugeRed.transform.localPosition.y - (float)this.spriteGaugeRed.height / 2f + num * (float)this.spriteGaugeRed.height;
	}

	public void SetEnableTouch(bool isEnable)
	{
		this.colliderGaugeTouchArea.enabled = isEnable;
	}

	public bool GetEnableTouch()
	{
		return this.colliderGaugeTouchArea.enabled;
	}

	public bool IsTouching()
	{
		return this._isTouching;
	}

	/// <summary>
	/// Not clamped, unlike the private overload. Example: min 730, range 670, power 1500 gives
	/// about 1.15.
	/// </summary>
	public float GetPowerRatio(float power)
	{
		power -= this.minPower;
		return power / this.powerRange;
	}

	/// <summary>
	/// Does nothing when the soldiers are already running; otherwise it turns on autoPlay and
	/// clears the stop flag.
	/// </summary>
	public void OnFire()
	{
		if (!Singleton<PlayDataManager>.Instance.isStopSoldier)
		{
			return;
		}
		this._soldierLauncher.autoPlay = true;
		Singleton<PlayDataManager>.Instance.isStopSoldier = false;
	}

	public void OnStop()
	{
		if (Singleton<PlayDataManager>.Instance.isStopSoldier)
		{
			return;
		}
		this._soldierLauncher.autoPlay = false;
		Singleton<PlayDataManager>.Instance.isStopSoldier = true;
	}

	/// <summary>
	/// Reads the launcher, so it also reflects changes to shotPower made elsewhere.
	/// </summary>
	public float GetCurrentPower()
	{
		return this._soldierLauncher.shotPower;
	}

	public float GetCurrentRatio()
	{
		return this._currentRatio;
	}

	/// <summary>
	/// Live press state, read even when the collider is disabled; IsTouching gives the state
	/// UpdateTouchGauge recorded this frame.
	/// </summary>
	public bool IsGaugeTouching()
	{
		return UICamera.IsPressed(this.colliderGaugeTouchArea.gameObject);
	}

	/// <summary>
	/// A handle of 0 means nothing is held, so repeated calls do nothing.
	/// </summary>
	public void ReleaseTimeScale()
	{
		if (this._timeScaleId == 0)
		{
			return;
		}
		Singleton<TimeManager>.Instance.ReleaseTimeScale(this._timeScaleId);
		this._timeScaleId = 0;
	}

	public void Show(UIAlphaProcessor.AlphaComplete completeEventListener, float alphaSpeed = 0.5f)
	{
		this.fxPinIdle.gameObject.SetActive(true);
		this.fxPinOpen.gameObject.SetActive(false);
		this.fxPinClose.gameObject.SetActive(false);
		// Panel is set in Init, so this works whether or not useAppear is on.
		Singleton<UIAlphaProcessor>.Instance.AddUI(this.Panel, 0f, 1f, alphaSpeed, completeEventListener);
	}

	public void Hide(UIAlphaProcessor.AlphaComplete completeEventListener, float alphaSpeed = 0.5f)
	{
		this.fxPinIdle.gameObject.SetActive(false);
		this.fxPinOpen.gameObject.SetActive(false);
		this.fxPinClose.gameObject.SetActive(false);
		// Fades the panel from 1 to 0 with the speed negated, after turning off all pin effects.
		Singleton<UIAlphaProcessor>.Instance.AddUI(this.Panel, 1f, 0f, -alphaSpeed, completeEventListener);
	}

	/// <summary>
	/// Only Always changes alpha here; the other types take effect on the next Open or release.
	/// </summary>
	public void ShowAlwaysAlpha(UI_PowerGauge3.TouchAlpha alphaType)
	{
		this._touchAlphaType = alphaType;
		if (this._touchAlphaType == UI_PowerGauge3.TouchAlpha.Always)
		{
			this.spriteGaugeRed.alpha = this.gaugeAlpha;
			this.spriteGaugeWhite.alpha = this.gaugeAlpha;
		}
	}

	private void SoldierShot(GameObject shotSoldierObj)
	{
		this.soldierLaunchFx.StartFx();
	}
}
