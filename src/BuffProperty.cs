/*
 * Serialized buff settings: a buff id, starting buff ids and an active flag.
 */
using UnityEngine;

[System.Serializable]
public class BuffProperty : ObjectProperty
{
	public int		buffId;
	public int[]	startBuffIds;
	
	public bool		isActiveBuff = true;

}
