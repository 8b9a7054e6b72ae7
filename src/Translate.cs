/*
 * Moves a transform in a straight line toward a target at a constant speed, in local or world
 * space, and calls OnMessageArrivedListener on arrival. Init must run first, since Update does
 * nothing until _transform is set. With iteration on, each arrival schedules ResetToStartPos,
 * which restarts the move from the start after the delay and so loops it. FinishImmediately snaps
 * straight to the target.
 */
using UnityEngine;

public class Translate : MonoBehaviour
{
    public delegate void MessageArriveDelegate();
    public MessageArriveDelegate OnMessageArrivedListener;

    private Transform _transform;
    private Vector3 _from;
    private Vector3 _current;
    private Vector3 _to;
    private Vector3 _dir;
    private float _speed;
    private float _iterationDelay;
    private bool _localPos;
    private bool _iteration;
    private bool _arrived;

    public void Init(Transform tran, Vector3 to, float moveSpeed, bool isLocalPos, bool isIteration = false, float iterationDelay = 2f)
    {
        _transform = tran;
        _to = to;
        _localPos = isLocalPos;

        if (isLocalPos)
            _from = _transform.localPosition;
        else
            _from = _transform.position;

        // _current tracks the path apart from the transform, so each step continues from where
        // this component last placed it.
        _current = _from;
        _dir = to - _from;
        _speed = moveSpeed;
        _iteration = isIteration;
        _iterationDelay = iterationDelay;

        _arrived = false;
        // Cancels a loop reset still pending from an earlier move so it cannot restart this one.
        CancelInvoke("ResetToStartPos");
    }

    void Update()
    {
        if (_arrived)
            return;

        if (null == _transform)
            return;

        Vector3 currentPos = Vector3.MoveTowards(_current, _to, _speed * TimeManager.GetDeltaTime());
        _current = currentPos;

        if(_localPos)
            _transform.localPosition = currentPos;
        else
            _transform.position = currentPos;

        // MoveTowards returns the target exactly once the remaining distance fits in one step, so
        // the distance does reach zero here.
        if(MathUtil.NearlyEqual(0f, Vector3.Distance(currentPos, _to), float.Epsilon))
        {
            if(_iteration)
            {
                Invoke("ResetToStartPos", _iterationDelay);
            }

            _arrived = true;

            // Fires on every arrival, including each loop.
            if (OnMessageArrivedListener != null)
                OnMessageArrivedListener();
        }
    }

    void ResetToStartPos()
    {
        _arrived = false;
        _current = _from;
    }

    /// <summary>
    /// Unlike Update, this never schedules ResetToStartPos, and the listener call is optional; it
    /// does nothing if the move has already arrived.
    /// </summary>
    public void FinishImmediately(bool callArriveListener)
    {
        if (_arrived)
            return;

        if (null == _transform)
            return;

        if(_localPos)
            _transform.localPosition = _to;
        else
            _transform.position = _to;

        _arrived = true;

        if (callArriveListener && OnMessageArrivedListener != null)
            OnMessageArrivedListener();
    }
}
