/*
 * Serializable data pairing a flag with a target position; it has no behavior of its own.
 */
using UnityEngine;

[System.Serializable]
public class TowerFunc
{
	public bool rotateEnd;
	public Vector3 targetPos = Vector3.zero;
}
