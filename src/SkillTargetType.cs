using UnityEngine;

/// <summary>
/// Serializable; Targeting is 0.
/// </summary>
[System.Serializable]
public enum SkillTargetType
{
	/// <summary>
	/// Targeting type.
	/// And, Skill is played just once time.
	/// </summary>
	Targeting,

	/// <summary>
	/// Non-targeting type.
	/// And, Skill prepares to play on some condition.
	/// </summary>
	NonTargeting
}
