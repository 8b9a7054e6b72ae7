/*
 * Shows a number over a game unit as a row of sprites: a head sprite, one sprite per digit, then a
 * tail sprite, placed over the unit's screen position and kept inside the screen. Init records the
 * unit's world position and finds the camera for the unit's layer and the one for the UI layer.
 * Init must run before Show, because UpdatePosition needs both cameras. Show lays out the sprites,
 * then restarts the position and alpha tweens. When the alpha tween ends, DeactiveSelf hides the
 * object and calls hideListener with false; ForceFinish calls it with true and does not hide the
 * object.
 */
using UnityEngine;

public class UI_Point : UIBase {

	private const int HorizontalMargin = 60;
	private const int VerticalMargin = 200;


	public UISprite[] spriteNumberArray;
	public UISprite spriteHead;
	public UISprite spriteTail;
    public float headTailMargin = 10;
	public UIPanel uiPanel;

	public Vector3 tweenMove;
	
	public string numberSpriteName;
	private float numberBetweenFactor;
	/// <summary>
	/// Width of the head, digits, tail and margins. Show sets it and UpdatePosition uses it to keep
	/// the row on screen.
	/// </summary>
	private float _totalWidth;
	
	private int _point;
	private Vector3 _unitPos = Vector3.zero;
	private Vector3 _uiPos = Vector3.zero;
	
	private Camera _worldCamera;
	private Camera _uiCamera;
	
	private TweenAlpha _tweenAlpha;
	
	/// <summary>
	/// Added to the projected y, which lifts the number slightly above the unit.
	/// </summary>
	private float _offsetY = 0.12f;
	private LayerMask _unitLayer;
	

	public delegate void HideListener(UI_Point uiPoint, bool isForce);
	public event HideListener hideListener;
	

	//===============================================
	
	public override void Awake() {
		base.Awake();
		// The TweenAlpha is fetched and DeactiveSelf is hooked to its end only while nothing is
		// cached, so the listener is added once.
		if (null == _tweenAlpha) {
			_tweenAlpha = GetComponent<TweenAlpha>();
			EventDelegate.Add(_tweenAlpha.onFinished, DeactiveSelf);
		}
		_tweenAlpha.ResetToBeginning();
		_tweenAlpha.PlayForward();
	}
	

	/// <summary>
	/// Stores a snapshot of the unit's position, so the number does not follow the unit when it
	/// moves later.
	/// </summary>
	public void Init(GameObject unit) {
		_unitPos = unit.transform.position;
		_unitLayer = unit.layer;
		
		_worldCamera = NGUITools.FindCameraForLayer(_unitLayer);
		_uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
	}
	
	
	public void Show(int point) {
		
		_point = point;
		
		UpdatePosition();

		gameObject.SetActive(true);
		
		string strPoint = point.ToString();

		// 숫자 스프라이트 갯수보다 많을 시 동적으로 추가.
		if (spriteNumberArray.Length < strPoint.Length) {
			UISprite[] temp = spriteNumberArray;
			spriteNumberArray = new UISprite[strPoint.Length];

			for (int i = 0; i < temp.Length; ++i) {
				spriteNumberArray[i] = temp[i];
			}

			int loopCount = spriteNumberArray.Length - temp.Length;
			// Copies sprite 0, so the array needs at least one sprite. For example, 3 sprites and
			// point 12345 add two copies at indices 3 and 4.
			for (int i = 0; i < loopCount; ++i) {
				UISprite newSprite = (UISprite)Instantiate(spriteNumberArray[0]);
				newSprite.transform.parent = spriteNumberArray[0].transform.parent;
				newSprite.transform.localScale = spriteNumberArray[0].transform.localScale;
				newSprite.transform.localPosition = spriteNumberArray[0].transform.localPosition;

				spriteNumberArray[i + temp.Length] = newSprite;
			}
		}

		int numViewLength = 0;
		// A point of zero or below shows no digits, only the head and the tail.
		if (point > 0) {
			numViewLength = Mathf.Min(spriteNumberArray.Length, strPoint.Length);
		}
		
		_totalWidth = headTailMargin * 2;
		_totalWidth += spriteHead.width + spriteTail.width;
		
		for (int i = 0; i < numViewLength; ++i) {
			// A digit character minus '0' gives its value, so '7' selects numberSpriteName
			// followed by 7.
			spriteNumberArray[i].spriteName = numberSpriteName + (strPoint[i] - '0');
			spriteNumberArray[i].MakePixelPerfect();
			_totalWidth += spriteNumberArray[i].width;
		}
		
		int numberSpriteCount  = Mathf.Clamp(numViewLength - 1, 0, numViewLength - 1);
		_totalWidth -= (numberSpriteCount - 1) * numberBetweenFactor;
		
		// The row is centred on the origin. With head and tail 20 wide, margin 10, two digits 30
		// wide and numberBetweenFactor at zero, the width is 120. The head then sits at -60, the
		// digits at -30 and 0, and the tail at 40.
		float startPos = -_totalWidth/2;
		spriteHead.transform.localPosition = new Vector3(startPos, 0, 0);
		startPos += spriteHead.width + headTailMargin;
		
		for(int i = 0; i < numViewLength; ++i) {
			spriteNumberArray[i].transform.localPosition = new Vector3(startPos, 0, 0);
			spriteNumberArray[i].gameObject.SetActive(true);
			
			startPos += spriteNumberArray[i].width - numberBetweenFactor;
		}
		
		startPos +=headTailMargin;
		spriteTail.transform.localPosition = new Vector3(startPos, 0, 0);

		// Hides digit sprites that a longer earlier number left active.
		for (int i = numViewLength; i < spriteNumberArray.Length; ++i) {
			spriteNumberArray[i].gameObject.SetActive(false);
		}
		
		// The tween starts from the local position that UpdatePosition just clamped.
		TweenPosition tweenPosition = this.GetComponent<TweenPosition>();
		if (null != tweenPosition) {
			tweenPosition.from = transform.localPosition;
			tweenPosition.to = transform.localPosition + tweenMove;
			tweenPosition.ResetToBeginning();
			tweenPosition.PlayForward();	
		}

		_tweenAlpha.ResetToBeginning();
		_tweenAlpha.PlayForward();
	}
	
	public void SetDepth(int depth) {
		uiPanel.depth = depth;
	}
	
	
	
	void Update() {
		// The number is projected again only while the camera shakes during Play or ClearedPlay.
		// At other times it stays where Show put it.
		if (Singleton<CameraManager>.Instance.IsShaking == false) {
			return;
		}
		
		EStagePlayType playType = Singleton<StageManager>.Instance.GetPlayType();
		if (playType != EStagePlayType.Play && playType != EStagePlayType.ClearedPlay) {
			return;
		}
		
		UpdatePosition();
	}
	
	
	
	private void UpdatePosition() {
		// Turns the unit's world position into a viewport point with the world camera, then into a
		// world point of the UI camera.
		_uiPos = _uiCamera.ViewportToWorldPoint(_worldCamera.WorldToViewportPoint(_unitPos));
		_uiPos.y += _offsetY;
		_uiPos.z = 0;
		transform.position = _uiPos;
		
		Vector3 pos = transform.localPosition;
		
		// With a target width of 1280, halfWidth is (1280 - 60) * 0.5 = 610.
		float halfWidth = (Singleton<UIManager>.Instance.TargetScreenWidth - HorizontalMargin) * 0.5f;
		float halfWidth2 = -halfWidth;
		float halfHeight = (Singleton<UIManager>.Instance.TargetScreenHeight - VerticalMargin) * 0.5f;
		float halfHeight2 = -halfHeight;

		const float marginWidth = 0;
		const float marginHeight = 0;
		
		// The bounds use the first digit sprite's height. The left edge is checked before the
		// right, so a row wider than the area is aligned to the left.
		float left   = pos.x - (_totalWidth * 0.5f + marginWidth);
		float right  = pos.x + (_totalWidth * 0.5f + marginWidth);
		float top    = pos.y + (spriteNumberArray[0].height * 0.5f + marginHeight);
		float bottom = pos.y - (spriteNumberArray[0].height * 0.5f + marginHeight);
		

		if (left < halfWidth2) {
			pos.x = halfWidth2 + (_totalWidth * 0.5f + marginWidth);
		}
		else if (right > halfWidth) {
			pos.x = halfWidth - (_totalWidth * 0.5f + marginWidth);
		}

		if (top > halfHeight) {
			pos.y = halfHeight - (spriteNumberArray[0].height * 0.5f + marginHeight);
		}
		else if (bottom < halfHeight2) {
			pos.y = halfHeight2 + (spriteNumberArray[0].height * 0.5f + marginHeight);
		}

		transform.localPosition = pos;
	}

	/// <summary>
	/// Stops any pending StartHide and removes the object from UIAlphaProcessor. Hiding or
	/// releasing the object is left to the listener.
	/// </summary>
	public void ForceFinish() {
		CancelInvoke("StartHide");
		Singleton<UIAlphaProcessor>.Instance.Remove(gameObject);
		if (null != hideListener) {
			hideListener(this, true);
		}
	}

	/// <summary>
	/// Runs when the alpha tween finishes.
	/// </summary>
	private void DeactiveSelf() {
		gameObject.SetActive(false);
		if (null != hideListener) {
			hideListener(this, false);
		}
	}
	
	
	protected override void OnDestroy() {
		base.OnDestroy();
		
		// Remove is called only if the processor instance already exists.
		if (Singleton<UIAlphaProcessor>.IsExistInstance()) {
			Singleton<UIAlphaProcessor>.Instance.Remove(gameObject);
		}
	}
}
