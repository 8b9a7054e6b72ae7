/*
 * Darkens the screen for tutorials and cuts up to four spotlight holes in it, using texture-mask
 * clip regions on one panel. Each ClipRegion owns one slot of the panel's textureClipRegions. Set
 * stamps a region with a global sequence number and animates it from three times its size down to
 * the target over half a second of unscaled time, driven by the background's Update.
 * SetSpotLight_Target picks a mask style and takes the first inactive slot, returning null when
 * all are busy; callers later release a slot with the index and sequence they were given. A click
 * reaches tutorial objects beneath only while touch is enabled, a mask is active and the touch is
 * inside an active region's bounds.
 */
using UnityEngine;

public class ClipRegion
{
	public int index;
	public UIPanel panel;
	public bool active;
	public Rect clipBound;
	/// <summary>
	/// The sequence of the Set call that last claimed this slot; ClearClip compares against it.
	/// </summary>
	public uint sequenceID;

	private float _durationTime = 0.5f;
	private Vector4 _from;
	private Vector4 _to;
	private float _elapseTime;
	private bool _playAnimation;
	/// <summary>
	/// A counter shared by all regions and raised on every Set, so each claim gets a new number; as
	/// a uint it wraps to 0 after its maximum.
	/// </summary>
	public static uint gClipSequenceID = 1;

	public ClipRegion()
	{
	}

	private void Init()
	{
	}

	public void ClearClip(uint clearSequence)
	{
		// 만약 시퀀스가 다르다면 스포트라이트가 다른 것에의해 덮어씌여진 것이니 알아서 사라질 것이다.
		// 그러니 시퀀스가 같을때만 정리해준다.
		if( sequenceID != clearSequence)
			return;

		active = false;
		// Zeroing the slot's vector removes the cutout from the panel.
		panel.textureClipRegions[index] = Vector4.zero;
	}

	public void Update()
	{
		if( active == false || _playAnimation == false)
			return;

		// Unscaled time keeps the animation running while the game time scale is frozen or
		// changed.
		_elapseTime += Time.unscaledDeltaTime;
		// E.g. after 0.25 s of the 0.5 s duration bvalue is 0.5, so the hole is halfway through
		// shrinking from three times its size.
		float bvalue = Mathf.Clamp01(_elapseTime / _durationTime);

		Vector4 value = Vector4.LerpUnclamped(_from, _to, bvalue);
		// The last frame writes exactly _to and then stops, leaving the region still.
		if( 1.0f <= bvalue)
		{
			_playAnimation = false;
			_elapseTime = 0.0f;
		}

		panel.textureClipRegions[index] = value;
	}

	public void Set(Vector2 offset, float width, float height)
	{
		active = true;
		sequenceID = gClipSequenceID;
		_elapseTime = 0.0f;
		_playAnimation = true;

		// The start size is three times the target, e.g. a 100 by 50 hole opens at 300 by 150 and
		// shrinks in.
		_from = new Vector4(offset.x, offset.y, width * 3.0f, height * 3.0f);
		_to = new Vector4 (offset.x, offset.y, width, height);
		// clipBound holds the final size centered on offset, and the touch test uses it even while
		// the animated hole is still larger.
		clipBound.size = new Vector2 (width, height);
		clipBound.center = offset;

		gClipSequenceID++;
	}
}


public class UI_TutorialBG : UIBase
{
	public UIPanel panel;
	public Texture2D textureMaskBox;
	public Texture2D textureMaskRound;

	public bool _touchEnable = false;
	/// <summary>
	/// Four slots, filled in Awake, each with an index that matches its position in the panel's
	/// textureClipRegions.
	/// </summary>
	public ClipRegion [] _clipRegions = new ClipRegion[4];

	// Use this for initialization
	void Awake()
	{
		for (int i = 0; i < _clipRegions.Length; i++)
		{
			_clipRegions[i] = new ClipRegion();
			_clipRegions[i].index = i;
			_clipRegions[i].panel = panel;
		}
	}

	// Update is called once per frame
	void Update()
	{
		for (int i = 0; i < _clipRegions.Length; i++)
			_clipRegions[i].Update();
	}


	public ClipRegion SetSpotLight_Target(	ESpotLightType type,
												Vector2 offset, 
												Vector2 size)
	{
		SetType(type);
		return SetClipRegion(offset, size.x, size.y);
	}

	public ClipRegion SetSpotLight_Target(	ESpotLightType type,
											GameObject target ,
												Vector3 addPos,
												Vector2 size)
	{
		SetType(type);

		// InverseTransformVector applies this transform's rotation and scale, but not its
		// position, to the target's world position.
		var target_localPosition = this.transform .InverseTransformVector(target.transform.position);
		return SetClipRegion(target_localPosition + addPos, size.x, size.y);
	}

	public ClipRegion SetSpotLight_Target(ESpotLightType type,
												UISprite target ,
												float addWidth,
												float addHeight)
	{
		SetType(type);

		var target_localPosition = this.transform.InverseTransformVector(target.transform.position);
		// The hole is the sprite's size plus the padding, centered on the sprite's transform
		// position.
		return SetClipRegion(target_localPosition, target.width + addWidth, target.height + addHeight);
	}

	private ClipRegion SetClipRegion(Vector2 offset, float width, float height)
	{
		var clipRegion = FindUseableClipRegion();
		// When all four slots are active no spotlight is set and null is returned.
		if (clipRegion == null) 
			return null;

		clipRegion.Set(offset, width, height);
		return clipRegion;
	}

	/// <summary>
	/// 스포트라이트. sequence확인하고 다른 시퀀스에서 스포트라이트를 재설정해서 현재 시퀀스가 의미를 잃은것이면 건드리지 않는다.
	/// </summary>
	public void ClearClipRegion(int index, uint sequence)
	{
		// Indices out of range, including the -1 used for "no region", are ignored.
		if (index < 0 || _clipRegions.Length <= index)
			return;

		_clipRegions[index].ClearClip(sequence);
	}
	
	public ClipRegion FindUseableClipRegion()
	{
		for (int i = 0; i < _clipRegions.Length; i++)
		{
			if (_clipRegions[i].active == false)
				return _clipRegions[i]; 
		}

		return null;
	}

	public void SetType(ESpotLightType type)
	{
		switch( type)
		{
			case ESpotLightType.Box:
			{
				panel.clipping = UIDrawCall.Clipping.TextureMask;
				panel.clipTexture = textureMaskBox;
				panel.useCustomTextureMask = true;
				panel.alpha = 0.9f;
			}
			break;
			
			case ESpotLightType.Round:
			{
				panel.clipping = UIDrawCall.Clipping.TextureMask;
				panel.clipTexture = textureMaskRound;
				panel.useCustomTextureMask = true;
				panel.alpha = 0.9f;
			}
			break;

			case ESpotLightType.NoneBlack:
			{
				panel.clipping = UIDrawCall.Clipping.None;
				panel.alpha = 1.0f;

				// Without clipping the holes are not used, so every slot is freed and the panel's
				// masks are cleared.
				ResetClipRegions();
			}
			break;

			case ESpotLightType.NoneBlack7:
			{
				panel.clipping = UIDrawCall.Clipping.None;
				panel.alpha = 0.7f;

				ResetClipRegions();
			}
			break;

			case ESpotLightType.NoneBlack9:
			{
				panel.clipping = UIDrawCall.Clipping.None;
				panel.alpha = 0.9f;

				ResetClipRegions();
			}
			break;

			case ESpotLightType.NoneWhite:
			{
				panel.clipping = UIDrawCall.Clipping.None;
				panel.alpha = 0.001f;		// 절대로 0은 안 돼.

				ResetClipRegions();
			}
			break;
		}
	}

	private void ResetClipRegions()
	{
		for( int i = 0; i< _clipRegions.Length; i++)
		{
			_clipRegions[i].active = false;
		}
		panel.ClearTextueMasks();
	}

	void OnClick()
	{
		DispatchEvent("OnClick");
	}

	private void DispatchEvent(string funcName, object obj = null)
	{
		// A click passes through only when touch is enabled, a texture mask is in use and the
		// touch is inside an active hole; if any check fails, the click is swallowed.
		if (_touchEnable == false)
			return;

		if (panel.clipping == UIDrawCall.Clipping.None) 
		{
			return;
		}

		var uiCamera = Singleton<UIManager>.Instance.GetUICamera();
		if (null == uiCamera)
			return;
		
		Vector3 valueX = (Singleton<UIManager>.Instance.uiCamera.cachedCamera.ScreenToViewportPoint(UICamera.lastEventPosition));
		// Maps viewport 0 to 1 onto a 720 by 1280 space centered at zero, e.g. viewport (0.5,
		// 0.25) becomes (0, -320).
		valueX.x = (valueX.x * 720.0f) - 360.0f;
		valueX.y = (valueX.y * 1280.0f) - 640.0f;

		if (IsClipRegionInTouch(ref valueX) == false)
		{
			return;
		}

		var gameObject = getTouchObject(uiCamera.cachedCamera, UICamera.lastEventPosition);
		if (null == gameObject)
		{
			// The stage-selection 3D camera is tried only when the UI camera hit no tutorial
			// object and that camera's object is active.
			if (Singleton<UIManager>.Instance.uiSelectStage3dCamera .gameObject.activeSelf)
			{
				gameObject = getTouchObject(Singleton<UIManager>.Instance.uiSelectStage3dCamera.cachedCamera, UICamera.lastEventPosition);
			}
		}

		if (null != gameObject)
		{
			// Touch turns itself off after one forwarded click, so each enabling lets at most one
			// tap through.
			_touchEnable = false;
			UICamera.Notify(gameObject, funcName, obj);
		}
		
	}

	GameObject getTouchObject(Camera camera, Vector2 point)
	{
		GameObject touchObject = null;

		Ray ray = camera.ScreenPointToRay(UICamera.lastEventPosition);
		// Rays reach 20 units. Among hits tagged TutorialObject, the one with the highest NGUI
		// raycast depth wins, and this background's own object is ignored.
		RaycastHit[] hits = Physics.RaycastAll(ray, 20.0f);

		int currentCalculateDepth = -1;

		foreach (RaycastHit rayCastHit in hits) 
		{
			GameObject go = rayCastHit.collider.gameObject;

			
			if (go == null || go == gameObject)
				continue;
			
			if( go.CompareTag( "TutorialObject") == false)
				continue;

			int calculatedDepth = NGUITools.CalculateRaycastDepth(go);
			if (currentCalculateDepth < calculatedDepth)
			{
				currentCalculateDepth = calculatedDepth;
				touchObject = go;
			}
		}
		return touchObject;
	}

	private bool IsClipRegionInTouch(ref Vector3 touchPos)
	{
		for (int i = 0; i < _clipRegions.Length; i++)
		{
			if ( _clipRegions[i].active == false)
				continue;


			// Rect.Contains uses only the x and y of the converted touch position.
			if( _clipRegions[i].clipBound.Contains(touchPos))
			{
				return true;
			}
		}
		return false;
	}
}
