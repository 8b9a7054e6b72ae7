/*
 * Wraps Unity's Time values and manages keyed Time.timeScale requests. SetTimeScale applies a
 * scale, remembers the previous one and returns a key; ReleaseTimeScale takes that key and
 * restores a remembered scale, and ResetTimeScale goes back to normal speed. Time.fixedDeltaTime
 * is scaled together with timeScale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProjectA;

public class TimeManager : Singleton<TimeManager>
{
	class TimeScaleData
	{
		// time scale
		public float	timeScale;
		public int		key;
	}
	
	/// <summary>
	/// Key 0 means no request; keys handed out start at 1, so releasing 0 does nothing.
	/// </summary>
	public static int None_TimeKey = 0;
	
	public static float timeScale = 1.0f;
	public static float fixedTimeStep = 0.02f; // minimum timestep in s tep size: may be 0.01, 0.005

	public static float RealtimeSinceStartup()
	{
		return Time.realtimeSinceStartup;
	}

	public static float GetTime()
	{
		return Time.time;
	}
	public static float GetDeltaTime()
	{
		return Time.deltaTime;
	}
	public static float GetUnscaledDeltaTime()
	{
		return Time.unscaledDeltaTime;
	}

	private bool _useOldCode = false;
	int _keyIndex = 1;
	List<TimeScaleData> _timeScaleDataList = new List<TimeScaleData>();
	
	List<float> _prevTimeScaleList = new List<float>();
	
	public int SetTimeScale(float timeScale)
	{
		TimeScaleData newTimeScaleData = new TimeScaleData();
		newTimeScaleData.timeScale = timeScale;
		newTimeScaleData.key = _keyIndex++;
		_timeScaleDataList.Add(newTimeScaleData);
		
		
		if (false == _useOldCode)
		{
			_prevTimeScaleList.Add(Time.timeScale);
			// Remembered scales are kept sorted ascending, and a release restores the smallest.
			// Example: set 0 from 1, then 0.5, and the list is [0, 1]; the first release sets 0,
			// the second sets 1.
			_prevTimeScaleList.Sort();
		}
		
		Time.timeScale = timeScale;
		
		// A zero scale leaves fixedDeltaTime unchanged instead of making it zero.
		if(Time.timeScale != 0.0f)
		{
			Time.fixedDeltaTime = fixedTimeStep * Time.timeScale;
		}
		
		return newTimeScaleData.key;
	}
	
	public void ReleaseTimeScale(int key)
	{
		if(None_TimeKey == key)
		{
			return;
		}
		
		foreach(TimeScaleData data in _timeScaleDataList)
		{
			if(key == data.key)
			{
				// The loop breaks right after Remove, so changing the list during the foreach does
				// not throw.
				_timeScaleDataList.Remove(data);
				break;
			}
		}
		
		if(_prevTimeScaleList.Count <= 0)
		{
			return;
		}
		
		Time.timeScale = _prevTimeScaleList[0];

		if (false == _useOldCode)
		{
			if (Time.timeScale == 1)
			{
				Time.fixedDeltaTime = fixedTimeStep * 1f;
			}
			_prevTimeScaleList.RemoveAt(0);
		}
		else
		{
			if(_timeScaleDataList.Count != 0)
			{
				return;
			}
			else
			{
				Time.fixedDeltaTime = fixedTimeStep * 1f;
				Time.timeScale = 1.0f;
			}
		}
	}
	
	public void ResetTimeScale()
	{
		_timeScaleDataList.Clear();
		
		Time.timeScale = 1.0f;
		Time.fixedDeltaTime = fixedTimeStep * 1.0f;
	}
}
