/*
 * Builds a name-keyed table of timed actions from behaviour components and serialized infos, then
 * plays one by firing each of its parameters (animation, fx, sound, camera shake, shader, model
 * parts, physics) once elapsed time reaches that parameter's timestamp. PlayAction arms the shared
 * playback state, and UpdateAction must then be called each frame to advance it. Init sorts
 * parameters by time, so a forward-only cursor can stop at the first parameter still in the
 * future. Looping fx are kept in _loopFxes by fx ID so a later parameter can stop them.
 * PlayActionNoInterrupt runs a coroutine with its own local cursor and leaves the shared playback
 * state alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ActionProperty : ObjectProperty
{
	public List<ActionBehaviour>		_actionBehaviourList	= new List<ActionBehaviour>();		
	public List<ActionInfo>				_actionInfoList				= new List<ActionInfo>();			
	/// <summary>
	/// On duplicate names the first entry wins, and behaviour-built entries are added before
	/// _actionInfoList entries, so behaviours take precedence.
	/// </summary>
	public Dictionary<string, ActionInfo> _actionInfoDic		= new Dictionary<string, ActionInfo>();
	/// <summary>
	/// Keyed by fx ID, so at most one tracked looping fx exists per ID.
	/// </summary>
	public Dictionary<int, FxBehaviour> _loopFxes						= new Dictionary<int, FxBehaviour>();

	private float		_elpasedTime            = 0;
	/// <summary>
	/// _startIdx and _lastIdx bound the parameters not yet fired, as the half-open range
	/// [_startIdx, _lastIdx).
	/// </summary>
	private int			_startIdx               = 0;
	private int			_lastIdx				= 0;
	private bool		_isPlayAction			= false;
	private DynamicUnit _currentUnit			= null;
	private ActionInfo	_currentActionInfo		= null;
	private bool		_changeAction			= false;
	
	/// <summary>
	/// Only playback state is cleared; _loopFxes is untouched, so looping fx keep running.
	/// </summary>
	public void ResetAction()
	{
		_elpasedTime = 0;
		_startIdx = 0;
		_lastIdx = 0;
		_currentActionInfo = null;
		_currentUnit = null;
		_isPlayAction = false;
	}

	public override void Init (UnitBase unitBase)
	{
		base.Init (unitBase);

		foreach(var actionBehaviour in _actionBehaviourList)
		{
			ActionInfo acInfo = new ActionInfo();		
			acInfo.name		= actionBehaviour.actionName;
			acInfo.duration	= actionBehaviour.duration;

			var acParams = actionBehaviour.GetAllActionParam ();
			foreach (var acParam in acParams)
				acInfo.acParams.Add (acParam);

			// Ascending time order is what lets UpdateAction break at the first parameter that is
			// not yet due.
			acInfo.acParams.Sort((x, y) => {
				return x.time.CompareTo(y.time);
			});
	
			if(!_actionInfoDic.ContainsKey(acInfo.name))
				_actionInfoDic.Add(acInfo.name, acInfo);
		}

		foreach(var actionInfo in _actionInfoList)
		{
			actionInfo.acParams.Sort((x, y) => {
				return x.time.CompareTo(y.time);
			});

			if(!_actionInfoDic.ContainsKey(actionInfo.name))
				_actionInfoDic.Add(actionInfo.name, actionInfo);
		}
	}

	public ActionInfo GetAction(string acName)
	{
		if (!_actionInfoDic.ContainsKey (acName))
			return null;
		return _actionInfoDic [acName];
	}

	/// <summary>
	/// Stored offsets are passed to every PlayFx call in PlayActionParam until they are changed.
	/// </summary>
	public void SetExtraTrans(Vector3 extraPos, Quaternion extraRot)
	{
		_extraPos = extraPos;
		_extraRot = extraRot;
	}

	/// <summary>
	/// Unknown names are a silent no-op; replaying the current action restarts it from time zero.
	/// </summary>
	public void PlayAction(DynamicUnit unit, string acName)
	{
		if (!_actionInfoDic.ContainsKey (acName))
			return;

		ActionInfo acInfo = _actionInfoDic[acName];
		if(acInfo != null)
		{
			if(_currentActionInfo != acInfo)
			{
				_changeAction = true;
			}
			else
			{
				_changeAction = false;
			}

			_elpasedTime = 0;
			_startIdx = 0;
			// The parameter count is captured here, so parameters added to the list later do not
			// fire in this run.
			_lastIdx = acInfo.acParams.Count;
			_currentActionInfo = acInfo;
			_currentUnit = unit;
			_isPlayAction = true;
			unit.SetAnimSpeed(1f);
		}
	}

	Vector3 _extraPos;
	Quaternion _extraRot;
	private void PlayActionParam(DynamicUnit unit, Action_Param acParam)
	{
		switch (acParam.GetType())
		{
			case EActionParam.Animation: 
				var aniData = (Action_Animation)acParam;
				// "Hide" and "Show" are reserved names that toggle unit visibility instead of
				// playing a clip.
				if(aniData.animationName == "Hide")
				{
					unit.SetVisibleUnit(false, false);		
				}
				else if(aniData.animationName == "Show")
				{
					unit.SetVisibleUnit(true, true);						
				}
				else
				{
					unit.PlayAnimation(aniData.animationName);
				}

				break;
			case EActionParam.Fx:
				var fxData = (Action_Fx)acParam;
				// A negative duration marks a looping fx; isRemoveLoopFx marks a parameter that
				// stops one.
				if(fxData.fxParamData.duration < 0 || fxData.fxParamData.isRemoveLoopFx)//loopFx
				{
					int fxId = fxData.fxInfo.GetID();

					if(fxData.fxParamData.isRemoveLoopFx)
					{
						FxBehaviour fxB = null;
						if(_loopFxes.ContainsKey(fxId) == true)
						{
							fxB = _loopFxes[fxId];
						}
						else
						{	
							// When the fx is not tracked, a child node found by the fx name under
							// the unit's transform is used instead.
							var childTr = Singleton<FxManager>.Instance.SearchFxNode(_unitBase.transform, fxData.fxInfo.name);
							if(childTr != null)
								fxB = childTr.GetComponent<FxBehaviour>();
						}

						if(fxB != null)
						{
							// Turning looping off lets live particles finish. Unless the fx is
							// attached, it is unparented so it stays in place, and it is destroyed
							// after 1 second.
							foreach(var ps in fxB.psArray)
							{
								ps.loop = false;
							}

							if(fxData.fxParamData.isAttach == false)
							{
								fxB.transform.parent = null;
							}

							var objDestroy = fxB.gameObject.AddComponent<GameObjectDestroy>();
							objDestroy.durationTime = 1f;
							_loopFxes.Remove(fxId);
						}
					}

					//there is no loopFx and not Remove it
					else if(_loopFxes.ContainsKey(fxId) == false)
					{
						var playedFx = unit.PlayFx(fxData.fxInfo, fxData.fxParamData, _extraPos, _extraRot);
						_loopFxes.Add(fxId, playedFx);
					}
				}
				else
				{
					// One-shot fx are not tracked and are not removed by this class.
					unit.PlayFx(fxData.fxInfo, fxData.fxParamData, _extraPos, _extraRot);	
				}
				break;
			case EActionParam.Sound:
				var soundData = (Action_Sound)acParam;
				SoundManager.Instance.PlaySE(soundData.soundInfo.GetID(), soundData.soundParamData.volume);
				break;
			case EActionParam.CameraShake:
				var shakeData = (Action_CameraShake)acParam;
				CameraManager.Instance.PlayShake(shakeData.shakeParamData);
				break;
			case EActionParam.Shader:
				var shaderData = (Action_Shader)acParam;
				if(unit.modelProperty)
					unit.modelProperty.PlayShader(shaderData.shaderParamData);
				break;
			case EActionParam.ModelParts:
				var modelPartsData = (Action_ModelParts)acParam;
				if(unit.modelProperty)
					unit.modelProperty.SetVisible(modelPartsData.modelPartsParamData);
				break;

			case EActionParam.Physics2DParts:
				var physics2DPartsData = (Action_Physics2DParts)acParam;
				if(unit.physics2DProperty)
					unit.physics2DProperty.SetEnablePhysics(physics2DPartsData.physics2DPartsParamData);
				break;
			default : break;
		}	
	}
	
	public bool	IsPlayAction()
	{
		return _isPlayAction;
	}

	public void UpdateAction (float deltaTime)
	{
		if(_isPlayAction == false)
		{
			return;
		}

		// With parameter times 0, 0.2 and 0.5 and elapsed 0.3, the first two fire, _startIdx
		// becomes 2, and the loop breaks at 0.5.
		for(int i = _startIdx; i < _lastIdx; i++)
		{
			if(_currentActionInfo.acParams[i].time <= _elpasedTime)
			{
				PlayActionParam(_currentUnit, _currentActionInfo.acParams[i]);
				_startIdx = i + 1;
			}
			else
				break;
		}

		//end of action
		if(_currentActionInfo.duration <= _elpasedTime)
		{
			_isPlayAction = false;
			return;
		}
        else
            _elpasedTime += deltaTime;
	}

	public void PlayActionNoInterrupt(DynamicUnit unit, string acName)
	{
		// Several of these coroutines can overlap, both with each other and with UpdateAction
		// playback.
		StartCoroutine(_PlayActionNoInterrupt(unit, acName));
	}

	IEnumerator _PlayActionNoInterrupt(DynamicUnit unit, string acName)
	{
		if (!_actionInfoDic.ContainsKey (acName))
			yield break;
		
		ActionInfo actionInfo = _actionInfoDic[acName];
		if(null == actionInfo)
			yield break;

		int startIdx = 0;
		int lastIdx = actionInfo.acParams.Count;
		float elpasedTime = 0;

		while(actionInfo.duration > elpasedTime)
		{					
			for(int i = startIdx; i < lastIdx; i++)
			{
				if(actionInfo.acParams[i].time <= elpasedTime)
				{
					// Animation parameters are skipped, so the unit's current animation is left as
					// is.
					if(actionInfo.acParams[i].GetType() != EActionParam.Animation)
					{
						PlayActionParam(unit, actionInfo.acParams[i]);
					}

					startIdx = i + 1;
				}
				else
					break;
			}

            // Advances by one TimeManager delta per frame, independently of the deltaTime passed
            // to UpdateAction.
            elpasedTime += TimeManager.GetDeltaTime();
			yield return null;
		}		

		yield break;
	}
}
