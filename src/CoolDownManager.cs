using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared cooldowns by key on the real-time clock, so every button with the same key waits out the
/// same timer.
/// </summary>
public class CoolDownManager : Singleton<CoolDownManager>
{
	private Dictionary<string, double> _endTimeDict = new Dictionary<string, double>();

	/// <summary>
	/// Starts a cooldown of delaySec seconds; returns false and changes nothing while one is running.
	/// </summary>
	public bool CoolDown_Start(string key, double delaySec)
	{
		if (IsCoolDown(key))
		{
			return false;
		}
		_endTimeDict[key] = Time.realtimeSinceStartup + delaySec;
		return true;
	}

	public bool IsCoolDown(string key)
	{
		return 0d < GetRemainTimeSec(key);
	}

	/// <summary>
	/// Seconds left, or 0 for an unknown or finished key.
	/// </summary>
	public double GetRemainTimeSec(string key)
	{
		double endTime;
		if (!_endTimeDict.TryGetValue(key, out endTime))
		{
			return 0d;
		}
		return System.Math.Max(0d, endTime - Time.realtimeSinceStartup);
	}
}
