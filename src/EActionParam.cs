/*
 * Declares action parameter kinds, with None = 0 as the default.
 */
using UnityEngine;

public enum EActionParam
{
	None = 0,
	Animation,
	Fx,
	Sound,
	CameraShake,
	Shader,
	ModelParts,
	Physics2DParts,
}
