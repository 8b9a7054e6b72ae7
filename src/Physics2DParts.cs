/*
 * Groups a named physics part's collider and joint settings; its index is hidden in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class Physics2DParts
{
    public const int InvalidIdx = -1;

    [HideInInspector]
	public int physics2DPartsIdx;

	public string physics2DPartsName;

	public Collider2DExtend[] collider2DExtends;
	public Joint2DExtend[] joint2dExtends;
}
