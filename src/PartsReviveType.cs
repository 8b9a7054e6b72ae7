/*
 * Serializable revive conditions for parts, where None, being zero, is the default.
 */
using System;

[Serializable]
public enum PartsReviveType
{
	None,
	SelfPartsDie,
	MasterPartsDamageCondition,
}
