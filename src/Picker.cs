/*
 * Turns the first screen touch into a per-frame touch phase, drag deltas and physics raycast hits
 * from the given camera. A caller runs Init once, then UpdateRay every frame, and reads results
 * through the getters; the private UpdateRay overload holds the phase state machine. Raycasting
 * goes through one of two nested strategies chosen at Init, which push single or multiple hits
 * back into the picker. Tap and DraggingFinished last one frame each, then move on through
 * EndTouch to None.
 */
using UnityEngine;

public class Picker
{
    /// <summary>
    /// Strategy base; Init must be called with the owning picker before Raycast, since results are
    /// pushed into it.
    /// </summary>
    abstract class Picking
    {
        protected Picker _picker;

        public abstract void Raycast(Ray ray);

        public void Init(Picker picker)
        {
            _picker = picker;
        }
    }

    class PickingRaycast : Picking
    {
        // MEMO : 오브젝트 한개만 피킹할 때 사용
        public override void Raycast(Ray ray)
        {
	        RaycastHit hit;
			Physics.Raycast(ray, out hit);
            
            // Nested classes may call the outer picker's private setters.
            _picker.SetRayHitObject(hit);
        }
    }

    class PickingRaycastAll : Picking
    {
        // MEMO : 오브젝트 여러개 피킹할 때 사용
        public override void Raycast(Ray ray)
        {
            // Hits are limited to 1000 world units and come back in no guaranteed order.
            RaycastHit[] hits = Physics.RaycastAll(ray, 1000f);
            _picker.SetRayHitObjects(hits);
        }
    }

    public enum Phase
    {
        None,
        BeginTouch,
        Touching,
        Dragging,
        DraggingFinished,
        Tap,
        EndTouch,
    }

    bool _continuousPicking;

    Phase _touchPhase;

    Camera _camera;

    Picking _picking;

    RaycastHit _hitObject;
    RaycastHit[] _hitObjects;

    bool _isTouchBegin;
    bool _isTouchEnded = true;

    float _touchEndTime;
    /// <summary>
    /// Distance in screen pixels from the touch start at or beyond which the touch becomes a drag
    /// and stops counting as a tap.
    /// </summary>
    float _validTapRange = 10;

    Vector3 _beginPos;
    Vector3 _prevPos;
    Vector3 _dragAmount;
    Vector3 _currentPos;
    bool _disabledTap;

    GameObject lastHitObject;

    public void Init(bool useRaycastAll, Camera camera, bool continuousPicking = false)
    {
        if (useRaycastAll) _picking = new PickingRaycastAll();
        else _picking = new PickingRaycast();

        _picking.Init(this);
        _camera = camera;
        _touchPhase = Phase.None;
        _continuousPicking = continuousPicking;
    }

    public Vector3 GetCurrentPos()
    {
        return _currentPos;
    }

    public bool IsTap()
    {
        return Phase.Tap == _touchPhase;
    }

    public bool IsDragging()
    {
        return Phase.Dragging == _touchPhase;
    }

    public bool IsDraggingFinished()
    {
        return Phase.DraggingFinished == _touchPhase;
    }

    public void UpdateRay()
    {
        Vector3 pos = Vector3.zero;
        // With no touches the end flag stays set, so each idle frame also moves Tap and EndTouch
        // back to None.
        if (Input.touches.Length == 0)
        {
            _isTouchBegin = false;
            _isTouchEnded = true;
            SetEndTouch();
        }
        else
        {
            Touch touch = Input.touches[0];

            // SetEndTouch runs before the private UpdateRay, so a phase set on release survives
            // this frame and is cleared on the next.
            if (touch.phase == TouchPhase.Ended)
            {
                _isTouchEnded = true;

                _touchEndTime = Time.realtimeSinceStartup;

                SetEndTouch();
            }

            if (touch.phase == TouchPhase.Began)
            {
                _isTouchBegin = true;
                _isTouchEnded = false;
            }
            else _isTouchBegin = false;

            pos = touch.position;
        }

        UpdateRay(pos, _isTouchBegin, _isTouchEnded);
    }

    /// <summary>
    /// Clears the multi-hit results to an empty array; the single hit is kept.
    /// </summary>
    public void Reset()
    {
        _hitObjects = new RaycastHit[0];
    }

    void SetBeginTouch()
    {
        _touchPhase = Phase.BeginTouch;
        _disabledTap = false;
    }

    void SetEndTouch()
    {
        // DraggingFinished is left alone here; the next end-touch pass turns it into EndTouch, and
        // the pass after that clears it.
        if (_touchPhase == Phase.Tap) _touchPhase = Phase.None;
        else if (_touchPhase == Phase.EndTouch) _touchPhase = Phase.None;
    }

    void UpdateRay(Vector3 pos, bool isBeginTouch, bool isEndTouch)
    {
        Ray ray;

        _currentPos = pos;

        if (isEndTouch)
        {
            // Already idle: the repeated end-touch calls on touchless frames stop here.
            if (_touchPhase == Phase.None) return;
            Vector3 distance = _beginPos - pos;

            if (_touchPhase == Phase.Dragging)
            {
                _touchPhase = Phase.DraggingFinished;
            }
            else
            {
                _touchPhase = Phase.EndTouch;
            }

            // A touch that never moved 10 pixels from its start ends as Tap, overriding EndTouch.
            if (!_disabledTap)
            {

                _touchPhase = Phase.Tap;
            }

            if (null != lastHitObject)
            {
                if (distance.magnitude > this._validTapRange)
                {
                    lastHitObject = null;
                    _beginPos = Vector3.zero;
                }
                else
                {
                    lastHitObject = null;
                    _beginPos = Vector3.zero;
                }
            }

            return;
        }

        if (isBeginTouch)
        {
            SetBeginTouch();

            // Drag distances and deltas are measured from here; the begin frame raycasts once and
            // skips drag tracking.
            _beginPos = pos;
            _prevPos = _beginPos;

            ray = _camera.ScreenPointToRay(pos);

            _picking.Raycast(ray);
            return;
        }

        // Without continuous picking, hits stay as they were at touch begin.
        if (_continuousPicking)
        {
            ray = _camera.ScreenPointToRay(pos);

            _picking.Raycast(ray);
        }

        _dragAmount = pos - _prevPos;
        _prevPos = pos;

        // Example: begin at (100,100) and now at (106,108) gives distance 10, which meets the
        // threshold, so the touch becomes Dragging and tap stays disabled until the next begin.
        if (_touchPhase != Phase.Dragging)
            if ((pos - _beginPos).magnitude >= _validTapRange)
            {
                _disabledTap = true;
                _touchPhase = Phase.Dragging;
            }
    }


    void SetRayHitObject(RaycastHit hitObject)
    {
        _hitObject = hitObject;
    }

    void SetRayHitObjects(RaycastHit[] hitObjects)
    {
        _hitObjects = hitObjects;
    }

    public Vector3 GetDragAmount()
    {
        return _dragAmount;
    }

    public RaycastHit GetHitObject()
    {
        return _hitObject;
    }

    public RaycastHit[] GetHitObjects()
    {
        return _hitObjects;
    }

    public Phase GetTouchPhase()
    {
        return _touchPhase;
    }
}
