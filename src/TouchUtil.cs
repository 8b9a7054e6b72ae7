/*
 * Reads only the first touch from Unity's Input and converts its screen position through the UI
 * camera. TouchPosition falls back to Vector3.zero when there is no touch. IsTouchDown and
 * IsTouchUp are true only in the frame the touch began or ended, so callers must poll every frame
 * to see them. Mouse input is not read.
 */
using UnityEngine;

//-----------------------------------------------------
public static class TouchUtil
{
    //-----------------------------------------------------
    public static Vector3 TouchPosition
    {
        get
        {
            // The Vector2 screen position in pixels becomes a Vector3 with z zero.
            if(Input.touchCount > 0)
                return Input.touches[0].position;

            return Vector3.zero;
        }
    }
    //-----------------------------------------------------
    public static bool IsTouchDown 
    {
        get 
        {
            if(Input.touchCount > 0)
            {
			    Touch touch = Input.touches[0];
                // A finger that is moving or held still returns false; only the frame of contact
                // counts.
                return touch.phase == TouchPhase.Began;
            }
            
            return false;
        }
    }
    //-----------------------------------------------------
    public static bool IsTouchUp 
    {
        get 
        {
            if(Input.touchCount > 0)
            {
                Touch touch = Input.touches[0];
                // A cancelled touch also returns false here.
                return touch.phase == TouchPhase.Ended;
            }
            
            return false;
        }
    }
    //-----------------------------------------------------
    public static Vector3 ScreenToViewportPoint()
    {
        Vector3 touchPos = Singleton<UIManager>.Instance.uiCamera.cachedCamera.ScreenToViewportPoint(TouchPosition);
        // The viewport point is scaled to a 720 by 1280 space centred on zero. For example, x 0.5
        // maps to 0 and x 1 maps to 360.
        touchPos.x = (touchPos.x * 720f) - 360f;
        touchPos.y = (touchPos.y * 1280f) - 640f;
        touchPos.z = 0;
        
        return touchPos;
    }
    //-----------------------------------------------------
	public static Vector3 ScreenToWorldPoint()
	{
        return Singleton<UIManager>.Instance.uiCamera.cachedCamera.ScreenToWorldPoint(TouchPosition);
	}
}
