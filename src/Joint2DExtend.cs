/*
 * Serializable wrapper around one Joint2D reference, listed under a physics part.
 */
using UnityEngine;

[System.Serializable]
public class Joint2DExtend
{
	public Joint2D joint2D;

	public Joint2DExtend()
	{
	}
}
