/*
 * Rolls a displayed number toward a target a little each frame, so a counter appears to count up
 * or down instead of jumping. The caller sets both values with Init, then calls Update every frame
 * with the current target. Each call picks a rate from the size of the remaining gap, moves the
 * float shown value by rate × unscaled delta time × ratio, and clamps it so it stops exactly on
 * the target. GetValue returns the truncated shown value for display, and setMaxImmediate makes
 * Update snap straight to the target.
 */
using UnityEngine;

public class SequencialNumberUpdater
{
	/// <summary>
	/// Multiplies every step in Update, so 2 doubles the rolling speed and 0.5 halves it.
	/// SetUpdateNumberRatio changes it.
	/// </summary>
	private float _updateNumberRatio = 1f;

	/// <summary>
	/// Units per second used while the gap is above 5000. The fields below are used for gaps above
	/// 1000, 500 and 100, and for anything smaller, so large gaps still finish quickly.
	/// </summary>
	private readonly float _speed5000 = 3300;
	private readonly float _speed1000 = 1440;
	private readonly float _speed500 = 720;
	private readonly float _speed100 = 180;
	private readonly float _speed = 90;
	
	private bool _useMinSpeed = false;
	private float _minSpeed = 0.0f;
	
	private float _showValue = 0;
	private int _destValue = 0;

	public bool setMaxImmediate = false;
	
	public void Init(int destValue, int showValue)
	{
		_destValue = destValue;
		_showValue = showValue;
	}

	public void SetMinSpeed(float minSpeed)
	{
		_useMinSpeed = MathUtil.NearlyEqual(minSpeed, 0.0f);
		_minSpeed = minSpeed;
	}

    public void SetDestValue(int destValue)
	{
		_destValue = destValue;
	}

	public bool Update(int destValue)
	{
		_destValue = destValue;

		// Compares the int target with the float shown value. Once the clamps below land exactly
		// on the target, Update returns false so the caller knows the roll has finished.
		if (_destValue == _showValue)
		{
			return false;
		}

		float speed = _speed;

		if (_showValue > _destValue)
		{
            if (setMaxImmediate == true)
            {
                _showValue = _destValue;
                return true;
            }
            // Example: shown 7000 with target 1000 is a gap of 6000, so the rate is 3300/s. At 60
            // fps (dt ≈ 0.0167) that takes about 55 off per frame.
            if( _showValue - _destValue > 5000f )
            {
                speed =  _speed5000;
            }
            else if (_showValue - _destValue > 1000f)
            {
                speed = _speed1000;
            }
            else if (_showValue - _destValue > 500f)
            {
                speed = _speed500;
            }
            else if (_showValue - _destValue > 100f)
            {
                speed = _speed100;
            }
            else
            {
                speed = _speed;
            }
			_showValue -= speed * TimeManager.GetUnscaledDeltaTime() * _updateNumberRatio;
			// Clamps an oversized step, for example after a long frame, so the value never passes
			// the target. Without it the next Update would step back the other way.
			if (_showValue < _destValue)
			{
				_showValue = _destValue;
			}
		}
		else
		{
            if (setMaxImmediate == true)
            {
                _showValue = _destValue;
                return true;
            }
			if (_destValue - _showValue > 5000f)
			{
				speed =  _speed5000;
			}
			else if (_destValue - _showValue > 1000f)
			{
				speed = _speed1000;
			}
			else if (_destValue - _showValue > 500f)
			{
				speed = _speed500;
			}
			else if (_destValue - _showValue > 100f)
			{
				speed = _speed100;
			}
			else
			{
				speed = _speed;
			}
			_showValue += speed * TimeManager.GetUnscaledDeltaTime() * _updateNumberRatio;
			if (_showValue > _destValue)
			{
				_showValue = _destValue;
			}
		}
		return true;
	}

	public void SetUpdateNumberRatio(float ratio)
	{
		this._updateNumberRatio = ratio;
	}

	public int GetValue()
	{
		// The cast truncates toward zero, so a shown value of 99.7 displays as 99 until it reaches
		// 100.
		return (int)_showValue;
	}
}
