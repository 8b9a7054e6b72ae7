/*
 * Gacha kinds with explicit values; None is zero, the default for unset fields.
 */
using UnityEngine;

public enum GachaType
{
	None = 0,
	Normal = 1,
	Special = 2,
}
