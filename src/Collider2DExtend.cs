/*
 * Stores settings for one 2D collider: friction, bounciness, whether it starts disabled, and a
 * hidden original bounciness.
 */
using UnityEngine;

[System.Serializable]
public class Collider2DExtend
{
	public Collider2D collider2D;
	public bool isSetting;
	public float friction;
	public float bounciness;
	public bool initDisable;
	[HideInInspector]
	public float originBounciness;

	public Collider2DExtend()
	{
		isSetting = false;
		collider2D = null;
		friction = 0f;
		bounciness = 0f;
		initDisable = false;
		originBounciness = 0f;
	}

	/// <summary>
	/// Writes this instance's fields into the argument; the collider reference is shared, not
	/// duplicated.
	/// </summary>
	public void Copy(Collider2DExtend collider2DExtend)
	{
		collider2DExtend.isSetting = isSetting;
		collider2DExtend.collider2D = collider2D;
		collider2DExtend.friction = friction;
		collider2DExtend.bounciness = bounciness;
		collider2DExtend.initDisable = initDisable;
		collider2DExtend.originBounciness = originBounciness;
	}
}
