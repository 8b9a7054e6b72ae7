/*
 * Starts a camera zoom with slow motion when a qualifying unit enters during normal play.
 * _haveZoom records whether the camera manager accepted a zoom, and its zoom-complete event clears
 * it. Entries made while a zoom is active therefore call PlayZoom with its tenth argument set to
 * true instead of false.
 */
using UnityEngine;

[System.Serializable]
public class SlowMotionProperty : GimmickProperty 
{
	public const int _colorCorrectionIdx = 0;

	public WayPointType posType = WayPointType.World;
	public Vector3 zoomInPos;
	public float zoomInDuration = 0.3f;
	public float zoomInFov = 60;

	public float zoomOutDuration = 0.3f;
	private float zoomOutFov = 60f;

	public int slowMotionCurveIdx = 0;
	public float slowMotionDuration = 1.0f;

	public float timeScale = 0.4f;

    private Vector3 zoomOutPos = new Vector3(0, 0, -11.0853f);

	private bool _haveZoom = false;
	private bool _init = false;

    public override void Init (UnitBase unitBase)
	{
		base.Init (unitBase);
		// 카메라 줌 완료 이벤트
		Singleton<CameraManager>.Instance.zoomInOutComplete += new CameraManager.ZoomInOutComplete(ZoomInOutComplete);
		_init = true;
	}
	
	public override void EnterGimmick (DynamicUnit unit)
	{
		if(Singleton<StageManager>.Instance.GetPlayType() != EStagePlayType.Play)
		{
			return;
		}

		if(!EnterUnitCheck(unit))
		{
			return;
		}
		
		Vector3 pos = zoomInPos;
		
		if(posType == WayPointType.Local)
		{
			// In local mode the offset is added to the owner's position, but z is taken straight
			// from zoomInPos.
			pos = trans.position + zoomInPos;
			pos.z = zoomInPos.z;
		}
		
		if(!_haveZoom)
		{
			_haveZoom = Singleton<CameraManager>.Instance.PlayZoom(slowMotionCurveIdx, pos, zoomInDuration, zoomInFov, zoomOutPos, zoomOutDuration, zoomOutFov, slowMotionDuration, timeScale, false, false, 0, false);
		}
		else
		{
			Singleton<CameraManager>.Instance.PlayZoom(slowMotionCurveIdx, pos, zoomInDuration, zoomInFov, zoomOutPos, zoomOutDuration, zoomOutFov, slowMotionDuration, timeScale, true, false, 0, false);
		}
	}

	public void OnDestroy()
	{
		if(_init && Singleton<CameraManager>.Instance)
		{
			// 카메라 줌 완료 이벤트 클리어
			Singleton<CameraManager>.Instance.zoomInOutComplete -= new CameraManager.ZoomInOutComplete(ZoomInOutComplete);
		}
	}

	public void ZoomInOutComplete()
	{
		_haveZoom = false;
	}
	
}
