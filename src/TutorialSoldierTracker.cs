/*
 * Tracks soldiers fired from the stage's SoldierLauncher during a tutorial, and can mark the first
 * soldier fired after a power change with an indicator effect. Each shot becomes a TutorialSoldier
 * that watches its unit's destroy event and removes itself from the tracker's list through
 * destroyEvent. SetTrakerEnable hooks the launcher's shot event. SetIndicatorEnable hooks
 * PowerGauge3's power event, and a changed power sets a one-shot flag that the next shot uses to
 * attach the indicator prefab.
 */
using System;
using System.Collections.Generic;
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;

/// <summary>
/// Wraps one fired soldier and its optional effect object. It removes its own event subscriptions
/// before it replaces or drops either object.
/// </summary>
public class TutorialSoldier
{
	public float power;
	public GameObject soldierObject;
	public GameObject fxObject;
		
	public FXAlphaDestroy fxAlphaDestroy;
	public Action<TutorialSoldier> destroyEvent = null;
		
	/// <summary>
	/// Releases any previous soldier first. A null input leaves the wrapper empty.
	/// </summary>
	public void Init( GameObject newSoldier )
	{
		Clear(   );
				
		if( null == newSoldier )
		{
			return;
		}
				
		// Set self.
		soldierObject = newSoldier;
				
		// Event.
		DynamicUnit unit = this.soldierObject.GetComponent< DynamicUnit >(   );
				
		if( null != unit )
		{
			unit.destroyEventListener += OnNotify_DestroySoldier;
		}
	}
			
	/// <summary>
	/// With no soldier there is nothing to release. Otherwise it destroys the effect at once and
	/// unsubscribes from the unit.
	/// </summary>
	public virtual void Clear(   )
	{
		// Check soldierObject.
		if( null == soldierObject )
		{
			return;
		}
				
		// Clear fxObject.
		DeatchEffect( true );
				
		// Event.
		DynamicUnit unit = this.soldierObject.GetComponent< DynamicUnit >(   );
				
		if( null != unit )
		{
			unit.destroyEventListener -= OnNotify_DestroySoldier;
		}

		soldierObject = null;
	}
			
	/// <summary>
	/// Parents the effect to the soldier at local origin with unit scale, and listens for its
	/// FXAlphaDestroy to finish. It needs a soldier already set and an FXAlphaDestroy on the effect
	/// object.
	/// </summary>
	public void AttachEffect( GameObject fxEffectObject )
	{
		// Check input.
		if( null == fxEffectObject )
		{
			return;
		}
				
		// Clear data.
		DeatchEffect( true );
				
		// Set fxObject.
		fxObject = fxEffectObject;
				
		// Reset transform.
		fxObject.transform.parent = this.soldierObject.transform;
		fxObject.transform.localScale = Vector3.one;
		fxObject.transform.localPosition = Vector3.zero;
				
		// Event.
		fxAlphaDestroy = fxObject.GetComponent< FXAlphaDestroy >(   );
		fxAlphaDestroy.FinishEvent += OnNotify_DestroyEffect;
	}
			
	/// <summary>
	/// With force true, the effect is destroyed at once; with false, it fades over 0.02 s through
	/// FXAlphaDestroy. Either way the wrapper forgets both references.
	/// </summary>
	public void DeatchEffect( bool force )
	{
		// Check fxObject.
		if( null == fxObject )
		{
			return;
		}
				
		// Event.
		fxAlphaDestroy.FinishEvent -= OnNotify_DestroyEffect;
				
		// Check mode.
		if( true == force )
		{
			UnityEngine.Object.Destroy( fxObject );
		}
		else
		{
			fxAlphaDestroy.delay = 0f;
			fxAlphaDestroy.duration = 0.02f;
			fxAlphaDestroy.enabled = true;
		}

		fxObject = null;
		fxAlphaDestroy = null;
	}
			
	/// <summary>
	/// The client is told first, which removes this wrapper from the tracker's list; the effect is
	/// destroyed after that.
	/// </summary>
	public virtual void OnNotify_DestroySoldier(   )
	{
		// Callback client.
		if( null != destroyEvent )
		{
			destroyEvent( this );
		}
				
		// Clear tutorial.
		DeatchEffect( true );
		
		soldierObject = null;
	}
			
	/// <summary>
	/// Called after the effect has destroyed itself, so it only drops the references and does not
	/// unsubscribe.
	/// </summary>
	public void OnNotify_DestroyEffect(   )
	{
		fxObject = null;
		fxAlphaDestroy = null;
	}
			
	/// <summary>
	/// Takes over src's soldier through Init and shares src's effect, adding its own FinishEvent
	/// subscription. src keeps its references as well.
	/// </summary>
	public void Copy( TutorialSoldier src )
	{
		// Attach soldier.
		Init( src.soldierObject );
				
		// Attach effect.
		fxObject = src.fxObject;
		fxAlphaDestroy = src.fxAlphaDestroy;
		if( null != fxAlphaDestroy )
		{
			fxAlphaDestroy.FinishEvent += OnNotify_DestroyEffect;
		}
	}
}
		
public class TutorialSoldierTracker : MonoBehaviour
{
	// Indicator effect prefab.
	private GameObject _prefabFXIndicator = null;
			
	private SoldierLauncher _soldierLauncher = null;
			
	protected bool _trakerEnable = false;
	protected bool _indicatorReverse = false;
	protected bool _indicatorEnable = false;
	protected float _power = 0f;
	public List< TutorialSoldier > soldierList = new List< TutorialSoldier >(   );
			
	/// <summary>
	/// Last uses index Count-1 and LastPrev uses Count-2; any other value uses index 0. With one
	/// soldier, LastPrev gives -1 and returns null, and an empty list always returns null.
	/// </summary>
	public TutorialSoldier FindSoldier( ETutorialSoldierOtherType value )
	{
		int index = 0;
		switch( value )
		{
		case ETutorialSoldierOtherType.LastPrev:
			index = soldierList.Count - 2;
			break;
			
		case ETutorialSoldierOtherType.Last:
			index = soldierList.Count - 1;
			break;
		}
				
		// Check index.
		if( soldierList.Count <= 0 || index < 0 )
		{
			return null;
		}
				
		return soldierList[index];
	}
			
	/// <summary>
	/// Only an actual change does anything. Enabling subscribes to the launcher's shot event, and
	/// disabling unsubscribes.
	/// </summary>
	public void SetTrakerEnable( bool value )
	{
		// Validation check.
		if( _trakerEnable == value )
		{
			return;
		}
				
		// Set enable.
		_trakerEnable = value;
				
		if( true == _trakerEnable )
		{
			AddEvent(   );
		}
		else
		{
			RemoveEvent(   );
		}
	}
			
	/// <summary>
	/// Enabling records the current power as a baseline, so only a later, different value sets the
	/// indicator flag.
	/// </summary>
	public void SetIndicatorEnable( bool value )
	{
		// Validation check.
		if( _indicatorEnable == value )
		{
			return;
		}
				
		_indicatorEnable = value;
				
		if( true == _indicatorEnable )
		{
			// Register power event.
			if( Singleton< UIManager >.Instance.GetUI( "PowerGauge3" ) != null )
			{
				_power = Singleton< UIManager >.Instance.GetUI< UI_PowerGauge3 >("PowerGauge3").GetCurrentPower();
				Singleton< UIManager >.Instance.GetUI< UI_PowerGauge3 >("PowerGauge3").OnsoldierLauncherChangePower += OnNotify_ChangePower;
			}
		}
		else
		{
			if( Singleton< UIManager >.Instance.GetUI( "PowerGauge3" ) != null )
			{
				Singleton< UIManager >.Instance.GetUI< UI_PowerGauge3 >("PowerGauge3").OnsoldierLauncherChangePower -= OnNotify_ChangePower;
			}
		}
	}
			
	public void OnNotify_DestorySoldier( TutorialSoldier soldier )
	{
		soldierList.Remove( soldier );
	}
			
	/// <summary>
	/// Every shot is added to the list. If a power change was flagged since the last shot, this
	/// soldier gets the indicator effect and the flag is cleared. The prefab is loaded once and
	/// then reused.
	/// </summary>
	public virtual void OnNotify_SoldierShot( GameObject playerObject )
	{
		TutorialSoldier newSoldier = new TutorialSoldier( );
		
		// Init data.
		newSoldier.Init( playerObject );
		
		// Register destory event.
		newSoldier.destroyEvent += OnNotify_DestorySoldier;
		
		if( true == _indicatorReverse )
		{
			// Reset reserv flag.
			_indicatorReverse = false;
			
			// Crate effect.
			if( null == _prefabFXIndicator )
			{
				_prefabFXIndicator = ProjectA.Util.ResourceLoad<GameObject>( ProjectA.ResourceType.Anything, "11.FX/1.Prefabs/4.UI", "FX_Prefab_UI_EventIndicator_B" );
			}
					
			GameObject fxEventIndicator = ( GameObject ) Instantiate( _prefabFXIndicator );
			
			// Attach effect.
			newSoldier.AttachEffect( fxEventIndicator );
		}
		
		// Add list.
		soldierList.Add( newSoldier );
	}
			
	/// <summary>
	/// RemoveEvent runs first, so enabling again never subscribes twice. The launcher is located by
	/// a fixed scene path.
	/// </summary>
	private void AddEvent(   )
	{
		RemoveEvent(   );

		_soldierLauncher = GameObject.Find( "Stage/StageDeviceRoot/PF_SoldierLauncher" ).GetComponent< SoldierLauncher >( );
				
		// Check.
		if( null == _soldierLauncher )
		{
			return;
		}
				
		_soldierLauncher.OnShotSoldierListener += OnNotify_SoldierShot;
	}
			
	private void RemoveEvent(   )
	{
		// Check.
		if( null == _soldierLauncher )
		{
			return;
		}
				
		_soldierLauncher.OnShotSoldierListener -= OnNotify_SoldierShot;
	}

	/// <summary>
	/// Ignored while the indicator is disabled or the power is unchanged. Several changes before
	/// the next shot still mark only that one shot.
	/// </summary>
	public virtual void OnNotify_ChangePower( float newPower )
	{		
		// Answer check.
		if( _indicatorEnable == false || _power == newPower )
		{
			return;
		}
		
		_power = newPower;
		_indicatorReverse = true;
	}
	
	/// <summary>
	/// Unsubscribes from both events. The gauge step is skipped once UIManager no longer exists.
	/// </summary>
	public void OnDestroy(   )
	{
		RemoveEvent( );
				
		if( Singleton< UIManager >.IsExistInstance(   ) == false )
			return;
				
		if( Singleton< UIManager >.Instance.GetUI( "PowerGauge3" ) != null )
		{
			Singleton< UIManager >.Instance.GetUI< UI_PowerGauge3 >("PowerGauge3").OnsoldierLauncherChangePower -= OnNotify_ChangePower;
		}
	}
}
