/*
 * Outcome kinds of a hit, numbered from zero, with Normal as the default.
 */
using UnityEngine;

public enum HitResultType
{
	Normal,
	Strong,
	Special,
	Critical,
	Block,
	Miss,
	Heal,
}
