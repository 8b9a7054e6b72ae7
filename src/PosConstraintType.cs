/*
 * Position constraint on the X axis, the Y axis or both.
 */
using UnityEngine;

public enum PosConstraintType
{
	X,
	Y,
	Both,	
}
