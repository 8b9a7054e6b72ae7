/*
 * Turns the first touch into click, drag and swipe callbacks. Each frame, Update polls input,
 * except for the Collider type, which relies on the UI press and release hooks wired in Awake.
 * UpdateTouch then samples positions while pressed and starts or updates a drag, and UpdateSwipe
 * decays a swipe velocity after release. Process_TouchDown and Process_TouchUp open and close a
 * press. A release during a drag that moved far enough in the last sample window becomes a swipe.
 * Callers subscribe to the public Action fields, and each is invoked only when set.
 */
using UnityEngine;
using System;
using System.Text;

//-----------------------------------------------------
public class TouchGesture : MonoBehaviour
{
    //////////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////

    public TouchType touchType;
	public UILabel testLabel;

	/// <summary>
	/// Used only by the Collider2D type, to reject touches that begin outside this shape, tested in
	/// UI camera world space.
	/// </summary>
	public BoxCollider2D collider2D;
	
	//////////////////////////////////////////////////////////////////////////////
    
    public float touchDeltaUpdateTime = 0.05f;

	/// <summary>
	/// Largest total travel in screen pixels from press to release that still counts as a click,
	/// and only when no drag has started.
	/// </summary>
	public float validClickRange = 50f;

	/// <summary>
	/// Total travel in screen pixels from the press point that turns a press into a drag.
	/// </summary>
	public float validDragRange = 5f;
	public Vector2 dragSpeedLimit = new Vector2(0f, 2.7f);

	/// <summary>
	/// Clamp range for the swipe power passed to event_SwipeUpdate: x is the floor and y the
	/// ceiling.
	/// </summary>
	public Vector2 swipeSpeedLimit = new Vector2(0.5f, 4f);
	/// <summary>
	/// Spring strength given to NGUI SpringDampen, which shrinks the swipe velocity each frame, so
	/// higher values stop a swipe sooner.
	/// </summary>
	public float swipeSpringStrength = 3f;
	/// <summary>
	/// Scales the sampled touch delta per second into swipeVelocity.
	/// </summary>
	public float swipeSensitivity = 0.01f;
	/// <summary>
	/// Minimum touchDelta length in pixels at release after a drag for a swipe to start.
	/// </summary>
	public float swipeSpeed = 200;

	/// <summary>
	/// Largest angle in degrees from the horizontal axis that IsValidDragAngle accepts.
	/// </summary>
	public float dragAngleLimit = 50;

    //////////////////////////////////////////////////////////////////////////////

	[HideInInspector] public bool touchPress = false;

    [HideInInspector] public Vector3 touchDownPos = Vector3.zero;
	[HideInInspector] public float touchDownTime = 0;

    /// <summary>
    /// Snapshot refreshed every touchDeltaUpdateTime seconds; it is the base for touchDelta and for
    /// the swipe speed.
    /// </summary>
    [HideInInspector] public Vector3 touchPrevPos = Vector3.zero;
	[HideInInspector] public float touchPrevTime = 0;

	[HideInInspector] public Vector3 touchCurrPos = Vector3.zero;
	[HideInInspector] public float touchCurrTime = 0;

	/// <summary>
	/// Movement since the prev snapshot, current minus prev.
	/// </summary>
	[HideInInspector] public Vector3 touchDelta = Vector3.zero;

	/// <summary>
	/// The sign is press position minus current, so moving right gives a negative x.
	/// </summary>
	[HideInInspector] public Vector3 touchTotalDelta = Vector3.zero;
	[HideInInspector] public float touchTotalTime = 0;

	/// <summary>
	/// Accumulates unscaled time since the last prev snapshot.
	/// </summary>
	[HideInInspector] public float elapseTime = 0;

	[HideInInspector] public bool isDragging = false;
	/// <summary>
	/// Because touchTotalDelta is press minus current, a negative x means the finger ended right of
	/// where it pressed, and a zero x reports LEFT.
	/// </summary>
	public TouchDragDir dragDir
	{
		get 
		{
			float dotValue = touchTotalDelta.normalized.x;
			return dotValue < 0 ? TouchDragDir.RIGHT : TouchDragDir.LEFT; 
		}
	}

	[HideInInspector] public bool isSwiping = false;
	/// <summary>
	/// Set at swipe start and decayed by UpdateSwipe; its clamped length becomes the swipe power.
	/// </summary>
	[HideInInspector] public Vector3 swipeVelocity = Vector3.zero;

	//-----------------------------------------------------
	public Action		event_Click;

	//-----------------------------------------------------
    public Action       event_DragStart;
    public Action       event_DragUpdate;
    public Action       event_DragEnd;
	
    //-----------------------------------------------------
    public Action       		event_SwipeStart;
    public Action<float>		event_SwipeUpdate;
    public Action       		event_SwipeEnd;

	//-----------------------------------------------------
	void Awake()
	{
		// For the Collider type, press and release come from NGUI's UIEventTrigger on this object
		// instead of polling in UpdateInput.
		if(touchType == TouchType.Collider)
		{
			UIEventTrigger uiEvent = ProjectA.Util.GetOrAddComponent<UIEventTrigger>(base.gameObject);
			EventDelegate.Add(uiEvent.onPress, Process_TouchDown);
			EventDelegate.Add(uiEvent.onRelease, Process_TouchUp);
		}
	}
	//-----------------------------------------------------
    void Update()
    {
        // Order matters here. A press handled in this call is sampled by UpdateTouch in the same
        // frame, and a release clears touchPress before UpdateTouch would sample again.
        UpdateInput();

        UpdateTouch();
        UpdateSwipe();
		
		if(null != testLabel)
			testLabel.text = ToStringDev();
	}
	//-----------------------------------------------------
    public void UpdateInput()
    {
		// The Collider type is driven by the event trigger, so polling here would handle each
		// press twice.
		if(touchType == TouchType.Collider)
			return;

        if (TouchUtil.IsTouchDown)
        {
			// The Collider2D type accepts a press only when it starts inside collider2D. Releases
			// are always passed on, and Process_TouchUp ignores them without a press.
			if(touchType == TouchType.Collider2D)
			{
				if(TouchInRange())
					Process_TouchDown();
			}
			else
			{
				Process_TouchDown();
			}
        }
		else 
		if (TouchUtil.IsTouchUp)
		{
			Process_TouchUp();
		}
	}
	//-----------------------------------------------------
	public bool TouchInRange()
	{
		// Converts the screen touch through the UI camera so the point is in the same world space
		// as the 2D collider.
		Vector3 touchPos = Singleton<UIManager>.Instance.uiCamera.cachedCamera.ScreenToWorldPoint(TouchUtil.TouchPosition);

		if(collider2D.OverlapPoint(touchPos) == false)
            return false;

		return true;
	}
	//-----------------------------------------------------
	public void UpdateTouch()
	{
		if(touchPress == false)
			return;
			//-----------------------------------------------------
		float deltaTime = Time.unscaledDeltaTime;
		// The prev snapshot rolls forward only after touchDeltaUpdateTime has passed, so
		// touchDelta spans up to about that window rather than one frame. At 60 fps with 0.05 s,
		// prev moves about every third frame.
		elapseTime += deltaTime;
		if(elapseTime >= touchDeltaUpdateTime)
		{
			touchPrevPos = touchCurrPos;
			touchPrevTime = touchCurrTime;
			
			elapseTime = 0;
		}
			//-----------------------------------------------------
		touchCurrPos = TouchUtil.TouchPosition;
		touchCurrTime = Time.realtimeSinceStartup;
		
		// Taken after the possible snapshot, so right after a refresh it holds one frame of motion
		// and then grows until the next refresh.
		touchDelta = touchCurrPos - touchPrevPos;
			//-----------------------------------------------------
		touchTotalDelta = touchDownPos - touchCurrPos;
		touchTotalTime = touchCurrTime - touchDownTime;
			//-----------------------------------------------------
		if(isDragging == false)
		{
			// A drag starts once total travel reaches validDragRange (5 pixels by default), or at
			// once while a swipe is still flagged. From then on, each frame raises the drag
			// update.
			if(isSwiping || touchTotalDelta.magnitude >= validDragRange)
				Action_DragStart();
		}
		else	
		{
			Action_DragUpdate();
		}
	}
	//-----------------------------------------------------
	public void Process_TouchDown()
	{
        // All three samples reset to the press point so that touchDelta and touchTotalDelta start
        // at zero.
        touchDownPos = TouchUtil.TouchPosition;
	    touchDownTime = Time.realtimeSinceStartup;

		touchCurrPos = touchDownPos;
	    touchCurrTime = touchDownTime;

        touchPrevPos = touchDownPos;
	    touchPrevTime = touchDownTime;

		touchPress = true;

		elapseTime = 0;
		
		// A new press stops any running swipe and raises its end callback.
		Action_SwpingEnd();
	}
	//-----------------------------------------------------
	public void Process_TouchUp()
    {
		// Ignores a release with no matching press, such as a Collider2D touch that began outside
		// the collider.
		if(touchPress == false)
			return;

		touchPress = false;
		
		if(isDragging)
		{
			Action_DragEnd();
			
			// The swipe decision uses touchDelta from the latest sample window, not total travel;
			// for example, 250 pixels since the last snapshot passes the default 200.
			if(touchDelta.magnitude >= swipeSpeed)
				Action_SwpingStart();
		}
		else
		{
            // Reached only when no drag began, so with the defaults, a click needs travel below
            // the 5 pixel drag threshold as sampled.
            if (touchTotalDelta.magnitude <= validClickRange)
            {
                Action_Click();
            }
        }
	}
	//-----------------------------------------------------
	public void UpdateSwipe()
	{
		if(isSwiping == false)
			return;

		// SpringDampen pulls the velocity toward zero using scaled Time.deltaTime, unlike the
		// unscaled timing used while pressed.
		NGUIMath.SpringDampen(ref swipeVelocity, swipeSpringStrength, Time.deltaTime);

		// Once the velocity length falls below 0.1, the swipe ends and raises its end callback.
		if(swipeVelocity.magnitude < 0.1)
		{
			Action_SwpingEnd();
			return;
		}

		// With the defaults, the power reported stays between 0.5 and 4 even as the velocity
		// decays toward the 0.1 cutoff.
		float power = Mathf.Clamp(swipeVelocity.magnitude, swipeSpeedLimit.x, swipeSpeedLimit.y);
		Action_SwpingUpdate(power);
	}
	//-----------------------------------------------------
	public void Action_Click()
	{
        if(null != event_Click)
            event_Click();
    }
	//-----------------------------------------------------
    public void Action_DragStart()
    {
        isDragging = true;

		// Starting a drag clears isSwiping without raising event_SwipeEnd.
		isSwiping = false;

        if (null != event_DragStart)
            event_DragStart();
    }
    //-----------------------------------------------------
    public void Action_DragUpdate()
    {
        // Skips the callback on frames with no motion since the last snapshot.
        if (touchDelta == Vector3.zero)
            return;

        if (null != event_DragUpdate)
            event_DragUpdate();
    }
    //-----------------------------------------------------
    public void Action_DragEnd()
    {
        // Only the first call after a drag starts raises event_DragEnd; later calls return here.
        if (isDragging == false)
            return;

        isDragging = false;

        if (null != event_DragEnd)
            event_DragEnd();
    }
    //-----------------------------------------------------
	public void Action_SwpingStart()
	{
		isSwiping = true;

		// Time since the prev snapshot, the same window that touchDelta covers.
		float deltaTm = touchCurrTime - touchPrevTime;
		// Example with the defaults: a 250 pixel delta times 0.01 over 0.05 s gives a velocity
		// length of 50, which UpdateSwipe clamps to a power of 4.
		swipeVelocity = touchDelta * swipeSensitivity / deltaTm;

		if(null != event_SwipeStart)
			event_SwipeStart();
	}
	//-----------------------------------------------------
	public void Action_SwpingUpdate(float power)
	{
		if(null != event_SwipeUpdate)
			event_SwipeUpdate(power);
	}
	//-----------------------------------------------------
	public void Action_SwpingEnd()
	{
		// Only a running swipe is ended, so a press with no swipe raises nothing.
		if(isSwiping == false)
			return;

		isSwiping = false;
		
		if(null != event_SwipeEnd)
			event_SwipeEnd();
	}
	//-----------------------------------------------------

	//-----------------------------------------------------
	public bool IsValidDragAngle()
	{
        // Acos gives the angle between straight up and the travel direction, from 0 to 180
        // degrees, and subtracting 90 then taking the absolute value gives the angle from
        // horizontal. For example, travel along x gives 90, so 0, which passes; straight vertical
        // travel ends at 90 and fails the default 50.
        float seta = Mathf.Acos(Vector2.Dot(Vector2.up, (Vector2)touchTotalDelta.normalized));
        float angle = Mathf.Abs((seta * Mathf.Rad2Deg) - 90);

        if (angle > dragAngleLimit)
            return false;

        float touchDistance = touchTotalDelta.magnitude;
        // Also demands at least 100 pixels of travel within 0.3 seconds of the press, so only
        // quick, long flicks pass.
        if (touchDistance < 100f ||
            touchTotalTime > 0.3f)
            return false;

        return true;
    }
	//-----------------------------------------------------
	public string ToStringDev()
	{
		// Debug text written to testLabel each frame when the label is set.
		StringBuilder stringBuilder = new StringBuilder(512);

        stringBuilder.AppendFormat("Press: {0}\n", touchPress.ToString());
        stringBuilder.AppendFormat("Dragging: {0}\n", isDragging.ToString());
        stringBuilder.AppendFormat("Swiping: {0}\n", isSwiping.ToString());
        stringBuilder.AppendFormat("\n");

        stringBuilder.AppendFormat("Click Delta: {0}\n", touchTotalDelta.ToStringDev());
        stringBuilder.AppendFormat("Click Power: {0}\n", touchTotalDelta.magnitude.ToString());

        stringBuilder.AppendFormat("Delta: {0}\n", touchDelta.ToStringDev());
        stringBuilder.AppendFormat("Delta Power: {0}\n", touchDelta.magnitude.ToString());

        stringBuilder.AppendFormat("Delta Time: {0}\n", (touchCurrTime - touchPrevTime).ToString());

        stringBuilder.AppendFormat("TouchPos: {0}\n", TouchUtil.TouchPosition.ToStringDev());

        return stringBuilder.ToString();
    }
	//-----------------------------------------------------
}
