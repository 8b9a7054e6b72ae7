/*
 * Counts calls to AddCount and returns true once the target count is reached within limitTime real
 * seconds of the first call. A call arriving after the window has run out opens a new window that
 * counts as one.
 */
using UnityEngine;

public class CountInTimeLimitChecker : MonoBehaviour {
    int _targetCount;
    int _counter;
    float _startTime;
    float _limitTime;

    public void Init(float limitTime, int targetCount)
    {
        _limitTime = limitTime;
        _targetCount = targetCount;

        _startTime = 0;
        // A zero _startTime marks that no window is open, and AddCount tests for exactly that. For
        // example, with a target of 3 and a limit of 2s, calls at 0s, 0.5s and 1s trigger on the
        // third call.
        _counter = 0;
    }

    public bool AddCount()
    {
        if (0 == _startTime)
        {
            _startTime = Time.realtimeSinceStartup;
            _counter = 1;
            return false;
        }

        float elapse = Time.realtimeSinceStartup - _startTime;
        if (elapse >= _limitTime)
        {
            _startTime = Time.realtimeSinceStartup;
            _counter = 1;
            return false;
        }

        _counter++;

        if (_counter < _targetCount)
            return false;

        _counter = 0;
        _startTime = 0;
        return true;
    }
}
