/*
 * Serializable trigger-function parameter for an effect step that either plays or removes an
 * effect object, with a delay, a fade-out time and target trigger behaviours. Clone calls the copy
 * constructor, so a clone keeps the same effect object and targets but in a list of its own.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TFP_FX : TriggerFunctionParamBase {

	// ---------------------------------------------------------------------------
	// Enums
	// ---------------------------------------------------------------------------	
	public enum ETFP_FXType
	{
		PlayFx,
		RemoveFx
	}
	
	// ---------------------------------------------------------------------------
	// Properties
	// ---------------------------------------------------------------------------
	public ETFP_FXType TFP_FXType;
	public float delayTime;
	public float removeAlphaTime;
	
	public GameObject fxObject;
	public List<TriggerBehaviour> targetScripts = new List<TriggerBehaviour>();

	public TFP_FX()
	{
		TFP_FXType = ETFP_FXType.PlayFx;
		fxObject = null;
		delayTime = 0;
		removeAlphaTime = 0;
		targetScripts = new List<TriggerBehaviour>();
	}
	
	public TFP_FX(TFP_FX param) : base(param)
	{
		TFP_FXType = param.TFP_FXType;
		fxObject = param.fxObject;
		delayTime = param.delayTime;
		removeAlphaTime = param.removeAlphaTime;
		// Copying into a new list means adding or removing targets on a clone leaves the source
		// list unchanged, while the behaviours themselves stay shared.
		targetScripts = new List<TriggerBehaviour>(param.targetScripts);
	}

	// ---------------------------------------------------------------------------
	// Functions
	// ---------------------------------------------------------------------------
	public override ETriggerFunctionType GetType()
	{
		// Reports this parameter as the FX function type.
		return ETriggerFunctionType.FX;
	}

	public override TriggerFunctionParamBase Clone()
	{
		return new TFP_FX(this);
	}
}
