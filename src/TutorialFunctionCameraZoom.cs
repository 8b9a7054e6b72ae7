/*
 * Finds the star effect clone attached by the shot condition, walks up to its Player, and starts a
 * camera zoom toward the player's position plus zoomInOffset. Timing comes from the camera
 * manager's last-action settings, with three seconds added to the zoom-out. Without the star or
 * its player, nothing happens.
 */
using UnityEngine;

public class TutorialFunctionCameraZoom : TutorialFunction
{
    public Vector3 zoomInOffset;

    protected override void OnUpdateFunction()
    {
        GameObject gameObject = GameObject.Find("FX_Prefab_UI_ScenarioStar(Clone)");
        if (null == gameObject)
        {
            return;
        }
        Player componentInParent = gameObject.GetComponentInParent<Player>();
        if (null == componentInParent)
        {
            return;
        }
        LastActionSetting lastActionSetting = Singleton<CameraManager>.Instance.lastActionSetting;
        ZoomInType zoomInType = ZoomInType.SetZoomPointZoom;
        ZoomCorrectType correctType = ZoomCorrectType.NONE;
        Vector3 defaultPos = new Vector3(0f, 0f, -11.0853f);
        Vector3 targetPos = componentInParent.trans.position + this.zoomInOffset;
        float zoomOutFov = 60f;
        float extraZoomOutDuration = 3f;
        // Example: a configured zoomOutDuration of 2 gives a zoom-out of 5 seconds.
        float zoomOutDuration = lastActionSetting.zoomOutDuration + extraZoomOutDuration;
        Singleton<CameraManager>.Instance.PlayZoom(zoomInType, targetPos, 1f, 36f, defaultPos, zoomOutDuration, zoomOutFov, lastActionSetting.slowDuration, lastActionSetting.zoomInTimeScale, true, false, correctType, true);
    }
}
