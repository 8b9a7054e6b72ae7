/*
 * Two-way choice between Vector2List and Transform, with Vector2List as the default zero value.
 */
using UnityEngine;

public enum FSShapePointInput
{
	Vector2List,
	Transform
}
