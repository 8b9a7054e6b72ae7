/*
 * Draws a boss HP bar that follows a unit on screen, using two fill sprites that each cover half
 * of the HP range. Init must run first: it caches the unit status, subscribes to the death event
 * and works out the frame ratios. Update then polls HP every frame and, on a change, calls Show
 * and UpdateGauge, which fade the panel in, drop pieces for lost HP and schedule a fade-out. On
 * death, OnUnitDestroy queues SlowMotion, then DestroyGauge, then ResumeTimer. The time-scale key
 * taken by SlowMotion is released in ResumeTimer or OnDestroy.
 */
using UnityEngine;

public class UI_HpGaugeBoss : UIBase {
	
	public UIPanel panelObject;
	
	public UISprite spriteGauge;
	public UISprite spriteGauge2;
	public UISprite spriteGaugeBg;
	public UISprite guagePiecePrefab;

	public float alphaSpeed;
	public float gaugePieceAdjustX; // ピース画像がX軸に対して右にズレているので、アジャストする

	public bool isDropGaugePiece;	// 画像が落ちるかどうか
	public bool isKeepVisible;		// ゲーム起動中、常にHPゲージを見せるか

	public int leftGaugeFrame;	// HP0あたりの空白 = 左側余白
	public int rightGaugeFrame;	// HP1スタート位置の場所の空白 = 右側余白

	public GameObject breakObject;
	public AudioClip breakSound;

	public float visibleTime = 3f;
	public float slowMotionDelay = 1f;
	public float slowMotionSpeed = 0.35f;

	private UnitUIInfo	_unitUIInfo;
	private UnitStatus	_ingameStatus;

	private UIHpGauge _uiHpGauge;
	private UIProperty _uiProperty;

	private bool _isHaveShown;
	private bool _isDisappearing;
	private bool _isHiding;

	private int _timeKey;
	private int _maxHP;
	/// <summary>
	/// -1 never matches a real HP value, so the first UpdateGauge drops no piece, and Update treats
	/// the first frame as a change.
	/// </summary>
	private int _currentHp = -1;

	private float _offsetY = 40f;
	/// <summary>
	/// The left and right ratios are the blank frame widths as fractions of the sprite width.
	/// _gaugeRange is what is left for HP; for example, 10 and 10 on a 200 px sprite give 0.05,
	/// 0.05 and 0.9.
	/// </summary>
	private float _leftSpaceRatio;
	private float _rightSpaceRatio;
	private float _gaugeRange = 1f;

	public void Init(UIHpGauge uiHpGauge, UnitStatus inGameStatus, UIProperty uiProperty) {
		_uiHpGauge = uiHpGauge;
		isKeepVisible = uiHpGauge.isAlwaysShow;

		_uiProperty = uiProperty;
		_uiProperty.OnDeadStateListener += OnUnitDestroy;

		_ingameStatus = inGameStatus;
		_maxHP = _ingameStatus.maxHp;

		_leftSpaceRatio = (float)leftGaugeFrame / (float)spriteGauge.width;
		_rightSpaceRatio = (float)rightGaugeFrame / (float)spriteGauge.width;
		_gaugeRange = 1 - _leftSpaceRatio - _rightSpaceRatio;

		_isHaveShown = false;
		_isDisappearing = false;

		UpdateGauge();

		NGUITools.SetActive(breakObject, false);
		NGUITools.SetActive(panelObject.gameObject, false);

		if (isKeepVisible) {
			Show();
		}
	}

	public void Show() {
		Show(panelObject.alpha);
	}

	/// <summary>
	/// alphaTime is the panel's current alpha, so a panel at alpha 0.5 fades to 1 at speed 2.
	/// </summary>
	private void Show(float alphaTime) {
		if (!_isHaveShown) {
			_isHaveShown = true;
		}

		spriteGauge.alpha = 1;
		spriteGauge2.alpha = 1;
		spriteGaugeBg.alpha = 1;

		if (!NGUITools.GetActive(panelObject.gameObject)) {
			NGUITools.SetActive(panelObject.gameObject, true);
		}

		UpdateGauge();
		UpdatePosition();

		float delayTime = visibleTime;

		CancelInvoke("StartHide");

		Singleton<UIAlphaProcessor>.Instance.Remove(panelObject.gameObject);

		// A partly faded panel fades back in and hides again after 0.12 s. A panel at full or zero
		// alpha, or one kept visible, snaps to 1.
		if (!isKeepVisible && !MathUtil.NearlyEqual(1f, panelObject.alpha) && !MathUtil.NearlyEqual(0f, panelObject.alpha)) {
			Singleton<UIAlphaProcessor>.Instance.AddUI(panelObject, panelObject.alpha, 1f, 1f / alphaTime, null);
			delayTime = 0.12f; // Showモーションより、早めに終了する
		} else {
			CancelInvoke("StartHide");

			Singleton<UIAlphaProcessor>.Instance.Remove(panelObject.gameObject);
			panelObject.alpha = 1f;
		}

		if (!isKeepVisible) {
			Invoke("StartHide", delayTime);
		}
	}

	/// <summary>
	/// The negative speed makes the panel fade from 1 down to 0.
	/// </summary>
	public void Hide() {
		if (_isDisappearing) {
			return;
		}
		Singleton<UIAlphaProcessor>.Instance.AddUI(panelObject, 1f, 0f, -1.6f, null);
	}

	private void OnUnitDestroy(GameObject unitObject) {
		if (!_isDisappearing) {
			UpdateGauge();
		}

		_isDisappearing = true;

		// Setting isKeepVisible here makes Show skip scheduling StartHide, so a boss that has died
		// stays on screen until DestroyGauge.
		if (!_uiHpGauge.isAlwaysShow && _ingameStatus.hp == 0) {
			isKeepVisible = true;
			Show();
		}

		// Clearing the target makes Update and UpdatePosition stop tracking and stop refreshing.
		_uiHpGauge.hpGaugeTrans = null;

		// With the defaults, slow motion starts at 1 s and the break effect at 2 s. The time scale
		// is restored 1.2 s after that, and the object is destroyed 2.5 s after the break.
		Invoke("DestroyGauge", 2f);
		Invoke("SlowMotion", slowMotionDelay);
	}

	private void DestroyGauge() {
		Singleton<UIAlphaProcessor>.Instance.AddUI(panelObject, 1f, 0f, -1000f, null);
		NGUITools.SetActive(breakObject, true);

		Singleton<SoundManager>.Instance.PlaySeByAudioClip(breakSound);

		UnityEngine.Object.Destroy(this.gameObject, 2.5f);

		Invoke("ResumeTimer", 1.2f);
	}

	/// <summary>
	/// A key of 0 means no time scale is held, so the release runs at most once here or in
	/// OnDestroy.
	/// </summary>
	private void ResumeTimer() {
		if (_timeKey != 0) {
			Singleton<TimeManager>.Instance.ReleaseTimeScale(_timeKey);
		}
		_timeKey = 0;
	}

	private void SlowMotion() {
		_timeKey = Singleton<TimeManager>.Instance.SetTimeScale(slowMotionSpeed);
	}

	private void Update() {
		if (_uiHpGauge == null) {
			return;
		}

		if (null == _uiHpGauge.hpGaugeTrans) {
			return;
		}

		UpdatePosition();

		// Position is refreshed every frame, but the panel is shown and the gauge redrawn only
		// when HP differs from the last drawn value.
		if (_currentHp == _ingameStatus.hp) {
			return;
		}

		Show();
		UpdateGauge();
	}

	public void StartHide() {
		StartHide(1f, null);
	}

	private void StartHide(float alphaFrom, UIAlphaProcessor.AlphaComplete completeEvent = null) {
		_isHiding = true;
		if (null != panelObject && Singleton<UIAlphaProcessor>.IsExistInstance()) {
			Singleton<UIAlphaProcessor>.Instance.Remove(panelObject.gameObject);
			Singleton<UIAlphaProcessor>.Instance.AddUI(panelObject, alphaFrom, 0f, -alphaSpeed, completeEvent);
		}
	}

	protected virtual void UpdateGauge() {
		if (_ingameStatus == null) {
			return;
		}

		float gauge;
		gauge = (float)_ingameStatus.hp / (float)_maxHP;

		// Pieces are made before the fill amounts change, so they sit at the old fill edge. For
		// example, with max 100, a drop from 60 to 40 while the upper sprite still has fill splits
		// into a 0.1 piece on the upper half and a 0.1 piece at 0.4.
		if (_currentHp != _ingameStatus.hp && _currentHp > _ingameStatus.hp) {
			int diffHp = _currentHp - _ingameStatus.hp;
			float diffRatio = (float)diffHp / (float)_maxHP;
			if (gauge <= 0.5f && spriteGauge.fillAmount > 0) {
				float newGuageHp = _currentHp - _maxHP * 0.5f;
				float newGuageRatio = newGuageHp / (float)_maxHP;
				CreateGaugePiece(0.51f, newGuageRatio);
				CreateGaugePiece(gauge, diffRatio - newGuageRatio);
			} else {
				CreateGaugePiece(gauge, diffRatio);
			}
		}
		_currentHp = _ingameStatus.hp;

		// With range 0.9 and left 0.05, a gauge of 0.75 gives upper fill 0.05 + 0.25 × 2 × 0.9 =
		// 0.5 and lower fill 1. A gauge of 0.25 gives upper 0 and lower 0.5.
		if (gauge <= 0.5) {
			spriteGauge.fillAmount = 0;
			spriteGauge2.fillAmount = _leftSpaceRatio + gauge * 2 * _gaugeRange;
		} else {
			spriteGauge.fillAmount = _leftSpaceRatio + (gauge - 0.5f) * 2 * _gaugeRange;
			spriteGauge2.fillAmount = 1;
		}
	}

	private void CreateGaugePiece(float ratio, float diffRatio) {
		if (!isDropGaugePiece) {
			return;
		}

		UISprite newSprite = Instantiate(guagePiecePrefab) as UISprite;
		newSprite.transform.parent = panelObject.transform;
		newSprite.transform.localScale = Vector3.one;
		Vector3 diffVector;
		// The piece is placed at the current fill edge of whichever half the ratio falls in,
		// measured from the sprite's centre.
		if (ratio <= 0.5f) {
			diffVector = spriteGauge2.transform.localPosition;
			diffVector.x += spriteGauge2.fillAmount * spriteGauge2.width - spriteGauge2.width * 0.5f;
			diffVector.y = spriteGauge2.transform.localPosition.y;
		} else {
			diffVector = spriteGauge.transform.localPosition;
			diffVector.x += spriteGauge.fillAmount * spriteGauge.width - spriteGauge.width * 0.5f;
			diffVector.y = spriteGauge.transform.localPosition.y;
		}
		diffVector.x += gaugePieceAdjustX;
		// Half the HP spans the full sprite width, so the ratio is doubled. For example, 0.1 × 2 ×
		// 200 = 40 px, clamped to between 5 and the full width.
		newSprite.width = Mathf.Clamp((int)(diffRatio * 2* spriteGauge.width), 5, spriteGauge.width);
		newSprite.transform.localPosition = diffVector;
	}

	protected virtual void UpdatePosition() {
		if (_uiHpGauge == null) {
			return;
		}
		
		if (null == _uiHpGauge.hpGaugeTrans) {
			return;
		}
		
		if (_uiHpGauge.hpGaugeUseGlobalPos) {
			transform.localPosition = _uiHpGauge.hpGaugeGlobalPos;
			return;
		}
		
		
		Camera targetCamera = NGUITools.FindCameraForLayer(_uiHpGauge.hpGaugeTrans.gameObject.layer);
		Camera uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		
		// The target's world position goes through its camera's viewport into the UI camera's
		// world space. It is then divided by the UIManager scale to get local coordinates, and
		// adjustPos plus a 40-unit lift are added.
		var targetViewportPos = targetCamera.WorldToViewportPoint(_uiHpGauge.hpGaugeTrans.position);
		var uiWorldPos = uiCamera.ViewportToWorldPoint(targetViewportPos);
		uiWorldPos.z = 0;
		
		float h = Singleton<UIManager>.Instance.TargetScreenWidth * 0.5f;
		float leftWorld = -h;
		
		float v = Singleton<UIManager>.Instance.TargetScreenHeight * 0.5f;
		float bottomWorld = -v;
		
		Transform managerTransform = Singleton<UIManager>.Instance.transform;
		Vector3 diff;
		diff.x = (uiWorldPos.x / managerTransform.localScale.x);
		diff.y = (uiWorldPos.y / managerTransform.localScale.y);
		diff.z = 0;
		
		diff.x += _uiHpGauge.adjustPos.x;
		diff.y += _uiHpGauge.adjustPos.y + _offsetY;
		
		float left, right, top, bottom;
		
		left = diff.x - spriteGaugeBg.width * 0.5f;
		right = diff.x + spriteGaugeBg.width * 0.5f;
		top = diff.y + spriteGaugeBg.height * 0.5f;
		bottom = diff.y - spriteGaugeBg.height * 0.5f;
		
		transform.localPosition = diff;
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		if (null != _unitUIInfo) {
			_unitUIInfo.DestroyListener -= OnUnitDestroy;
		}

		if (null != _uiProperty) {
			_uiProperty.OnDeadStateListener -= OnUnitDestroy;
		}

		if (_uiHpGauge != null) {
			_uiHpGauge.hpGaugeTrans = null;
		}

		_unitUIInfo = null;
		_ingameStatus = null;

		// If the object is destroyed while slow motion is still held, the key is released here.
		if (_timeKey != 0 && Singleton<TimeManager>.IsExistInstance()) {
			Singleton<TimeManager>.Instance.ReleaseTimeScale(_timeKey);
		}
		_timeKey = 0;
	}
}
