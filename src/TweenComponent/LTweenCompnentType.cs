using UnityEngine;

namespace TweenComponent
{
	/// <summary>
	/// Component type.
	/// </summary>
	public enum LTweenCompnentType
	{
		/// <summary>
		/// None is 0, so an unset component type reads as None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Static part.
		/// Check '_ExecuteDirection'.
		/// </summary>
		Static,

		/// <summary>
		/// Dynamic
		/// </summary>
		Dynamic,

		/// <summary>
		/// Move
		/// </summary>
		Move,
		
		/// <summary>
		/// MoveForward has no value of its own and falls between Move and Rot; inserting here
		/// shifts Rot and everything after it.
		/// </summary>
		MoveForward,
		/// <summary>
		/// Rot
		/// </summary>
		Rot,

		/// <summary>
		/// Rot around.
		/// </summary>
		RotAround,

		/// <summary>
		/// Scale
		/// </summary>
		Scale,
		
		/// <summary>
		/// Spline
		/// </summary>
		Spline,

		// ê¸°ë³¸ tween component.(move, rot, scale, must be static)
		DynamicMove,
		DynamicSpline,
		DynamicRot,
	}
}
