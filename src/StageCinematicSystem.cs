/*
 * Init looks up the stage's cinematic root once, initializes its CinematicRoot component and
 * caches the CinematicObj components found under it. After that the stage starts the first cached
 * object, and each update ticks every cached object that is enabled.
 */
using UnityEngine;

public class StageCinematicSystem : MonoBehaviourExtend 
{
	private bool _enableCinematic = false;
	GameObject _stageCinematic;
	StageManager _stageManager;
	CinematicObj[] _cinematicObjs;

	bool _init = false;
	
	public void Init() {
		_init = false;
		_enableCinematic = false;
		_stageManager = Singleton<StageManager>.Instance;

		_stageCinematic = GameObject.Find("Stage/CinematicRoot");
		if(_stageCinematic) {
			_enableCinematic = true;
			CinematicRoot cinematicRoot = _stageCinematic.GetComponent<CinematicRoot>();
			if(cinematicRoot != null) 
			{
				cinematicRoot.Init();
			}
			_cinematicObjs = _stageCinematic.GetComponentsInChildren<CinematicObj>();
			_init = true;
		}
	}
	
	public bool EnableCinematic() {
		return _enableCinematic;
	}

	/// <summary>
	/// Needs Init to have found the root, because _cinematicObjs is only assigned in that case;
	/// EnableCinematic reports whether it was found.
	/// </summary>
	public void StartCinematic() {
		if(_cinematicObjs.Length > 0) {
			_cinematicObjs[0].ExecuteCinematic();
		}
	}

	public void UpdateCinematicSystem(float deltaTime){
		if(_init == false)
			return;
		
		if(_cinematicObjs == null)
			return;
		
		for(int i=0; i<_cinematicObjs.Length; i++) {
			if(_cinematicObjs[i].GetEnableObj()) {
				_cinematicObjs[i].UpdateObj(deltaTime);
			}
		}
	}
}
