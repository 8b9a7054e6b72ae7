/*
 * Draws an icon over a unit and keeps it blinking until the unit dies. Init subscribes to the
 * unit's death event and the stage-finished event, hides the object, spawns the show effect and
 * schedules Show 1.3 seconds later. From then on, UIAlphaProcessor callbacks drive a loop: a
 * fade-in ends in CompleteShow, which schedules Disappear; its fade-out ends in CompleteHide,
 * which schedules Appear. A death event stops the loop, fades the background out and destroys the
 * object. The scheduled steps are called through Invoke by method name, so renaming them breaks
 * the schedule.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI Ingame indicator.
/// UnitBase 사용하고 있는 유닛 위에 붙는다.
/// </summary>
public class UI_IngameIndicator : UIBase
{
	public UISprite	spriteIndicatorBg;
	public UISprite	spriteIndicatorIcon;
	public float	offsetY = 40;
	public float	hideSpeed = -0.7f;
	public Vector3	startPosition = new Vector3(0,100,0);
	public string	indicatorIconSpriteName;
	public string	indicatorShowFxName;

	private float		_visibleTime = 0.5f;
	private float		_startAlpha = 0f;
	private GameObject	_unit;
	private UIProperty	_uiProperty;
	private bool		_unitDestroyed;
	private bool		_dynamicPos;
	private Camera		_worldCamera;
	private Camera		_uiCamera;

	// Use this for initialization
	public void Init(UIProperty uiProperty, GameObject unit, bool dynamicPos = false) 
	{
		_uiProperty = uiProperty;
		_uiProperty.OnDeadStateListener += OnUnitDestroy;

		_unit	= unit;
		_dynamicPos	= dynamicPos;

		// Builds the icon sprite name from the prefix and the id padded to three digits; e.g. id 7
		// gives the prefix plus "007_Img".
		spriteIndicatorIcon.spriteName = string.Format( "{0}{1:000}_Img", indicatorIconSpriteName, uiProperty.indicatorId );
		spriteIndicatorIcon.MakePixelPerfect();

		NGUITools.SetActive( gameObject, false );
		CreateShowIconFx();
		Invoke( "Show", 1.3f);

		Singleton<StageManager>.Instance.OnStageFinished += OnStageFinished;
	}

	void CreateShowIconFx()
	{
		// Appends one letter chosen by the id: id 0 gives 'A', id 2 gives 'C'.
		string resName = indicatorShowFxName + (char)('A'+_uiProperty.indicatorId);

		GameObject ui_indicator_FX = ProjectA.Util.ResourceLoad<GameObject>(Singleton<GameFramework>.Instance.GetResourceType(), "11.FX/1.Prefabs/4.UI", resName );
		GameObject fxGrp = GameObject.Instantiate( ui_indicator_FX ) as GameObject;
		fxGrp.transform.parent = transform;
		fxGrp.transform.localScale = Vector3.one;
		fxGrp.transform.localPosition = Vector3.zero;
		UpdatePosition();
	}

	void Show()
	{
		Show( _uiProperty.indicatorAlphaTime  );
	}

	void Show( float alphaTime )
	{
		NGUITools.SetActive( gameObject, true );

		if( 0.0f < _uiProperty.indicatorAlphaTime )
		{
			// Removing any running fade first keeps two fades from driving the same sprite; the
			// rate argument is 1/alphaTime, e.g. 2 for 0.5.
			Singleton<UIAlphaProcessor>.Instance.Remove( spriteIndicatorBg.gameObject );
			Singleton<UIAlphaProcessor>.Instance.AddUI( spriteIndicatorBg, 0.0f, 1.0f, 1.0f / alphaTime, CompleteShow );
		}
		UpdatePosition();
	}

	void Hide( float alphaTime )
	{
		if( _unitDestroyed )
		{
			return;
		}

		Singleton<UIAlphaProcessor>.Instance.Remove( spriteIndicatorBg.gameObject );
		Singleton<UIAlphaProcessor>.Instance.AddUI( spriteIndicatorBg, 1.0f, 0.0f, -1.0f / alphaTime, null );
	}

    /// <summary>
    /// Cancels the pending blink steps before fading, so a scheduled Appear or Disappear cannot
    /// undo an outside show or hide. Both directions use _visibleTime, and after a show
    /// CompleteShow restarts the blink loop.
    /// </summary>
    public void SetVisible( bool visible )
    {
		CancelInvoke( "Appear" );
		CancelInvoke( "Disappear" );

		if( visible )
		{
			Show( _visibleTime );
		}
		else
		{
			Hide( _visibleTime );
		}
    }

	void Update()
	{
		if( _unitDestroyed )
		{
			return;
		}

		UpdatePositionDynamic();
	}

	void UpdatePositionDynamic()
	{
		// Per-frame repositioning happens only when dynamic positioning was requested in Init or
		// the camera is shaking; otherwise the position set at Show stays.
		if( !_dynamicPos && !Singleton<CameraManager>.Instance.IsShaking )
		{
			return;
		}

		UpdatePosition();
	}

	void UpdatePosition()
	{
		if( null == _uiProperty )
		{
			return;
		}

		if( _uiProperty.indicatorUseGlobaPos )
		{
			transform.localPosition = _uiProperty.indicatorGlobalPos;
			return;
		}

		if( null == _unit )
		{
			return;
		}

		if( null == _worldCamera || null == _uiCamera )
		{
			_worldCamera	= NGUITools.FindCameraForLayer( _unit.layer );
			_uiCamera		= NGUITools.FindCameraForLayer( gameObject.layer );
			if( null == _worldCamera || null == _uiCamera )
			{
				return;
			}
		}

		// Maps the unit's position into the UI camera's space through viewport coordinates, then
		// divides by the UI root scale to get local units. E.g. world x 0.5 under a root scale of
		// 0.0025 gives local x 200, before the adjust offset and offsetY are added.
		Vector3 worldPos = _uiCamera.ViewportToWorldPoint( _worldCamera.WorldToViewportPoint( _unit.transform.position ) );
		worldPos.z = 0f;

		Transform uiRoot = Singleton<UIManager>.Instance.transform;
		Vector3 localPos = new Vector3( worldPos.x / uiRoot.localScale.x, worldPos.y / uiRoot.localScale.y, 0f );
		localPos.x += _uiProperty.indicatorAdjustPos.x;
		localPos.y += _uiProperty.indicatorAdjustPos.y + offsetY;
		transform.localPosition = localPos;
	}

	void CompleteShow( UIRect ui, float finalAlpha )
	{
		if( null == _uiProperty )
		{
			return;
		}

		Invoke( "Disappear", _uiProperty.indicatorShowKeepTime );
	}

	void Appear()
	{
		Singleton<UIAlphaProcessor>.Instance.AddUI( spriteIndicatorBg, 0.0f, 1.0f, 1.0f / _uiProperty.indicatorAlphaTime, CompleteShow );
	}

	void CompleteHide( UIRect ui, float finalAlpha )
	{
		Invoke( "Appear", _uiProperty.indicatorHideKeepTime );
	}

	void Disappear()
	{
		Singleton<UIAlphaProcessor>.Instance.AddUI( spriteIndicatorBg, 1.0f, 0.0f, 1.0f / -_uiProperty.indicatorAlphaTime, CompleteHide );
	}

	void OnUnitDestroy( GameObject destryingObject )
	{
		// The flag stops Update and Hide. The final fade starts from the current alpha plus 0.01,
		// and its callback DestroySelf removes the indicator.
		_unitDestroyed = true;
		CancelInvoke( "Show" );
		CancelInvoke( "Appear" );
		CancelInvoke( "Disappear" );

		if( Singleton<UIAlphaProcessor>.IsExistInstance() )
		{
			Singleton<UIAlphaProcessor>.Instance.Remove( spriteIndicatorBg.gameObject );
			Singleton<UIAlphaProcessor>.Instance.AddUI( spriteIndicatorBg, spriteIndicatorBg.alpha + 0.01f, 0.0f, hideSpeed, DestroySelf );
		}
	}
	void DestroySelf( UIRect ui, float finalAlpha )
	{
		CancelInvoke( "Appear" );
		CancelInvoke( "Disappear" );

		if( Singleton<UIAlphaProcessor>.IsExistInstance() )
		{
			Singleton<UIAlphaProcessor>.Instance.Remove( spriteIndicatorBg.gameObject );
		}
		GameObject.Destroy( gameObject );
	}

	/// <summary>
	/// Unsubscribes both events and drops any fade on the background so no callback reaches a
	/// destroyed object.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		CancelInvoke( "Appear" );
		CancelInvoke( "Disappear" );

		if( null != _uiProperty )
		{
			_uiProperty.OnDeadStateListener -= OnUnitDestroy;
		}

		if( Singleton<StageManager>.IsExistInstance() )
		{
			Singleton<StageManager>.Instance.OnStageFinished -= OnStageFinished;
		}

		if( null != spriteIndicatorBg && Singleton<UIAlphaProcessor>.IsExistInstance() )
		{
			Singleton<UIAlphaProcessor>.Instance.Remove( spriteIndicatorBg.gameObject );
		}
	}

	private void OnStageFinished()
	{
		gameObject.SetActive(false);
	}
}
