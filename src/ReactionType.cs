/*
 * Three serializable reaction kinds, numbered from zero, with UnitStatus as the default.
 */
using System;

[Serializable]
public enum ReactionType
{
	UnitStatus,
	Parts,
	TriggerFuction
}
