/*
 * Gacha cost kinds with explicit values 0 through 3, where None is zero.
 */
using UnityEngine;

public enum GachaCostType
{
	None = 0,
	Free = 1,
	Ticket = 2,
	Ruby = 3
}
