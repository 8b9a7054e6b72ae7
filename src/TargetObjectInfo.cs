/*
 * Pairs an object with a flag telling whether it should be removed.
 */
using UnityEngine;

public class TargetObjectInfo
{
	public bool isRemoveObj;
	public ObjBase objBase;
}
