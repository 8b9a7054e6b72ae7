/*
 * Serializable set of four animation curves that Evaluate samples at a given time. The samples are
 * combined into a boxed value whose kind depends on type, one curve per component.
 */
using System;
using UnityEngine;
	
[Serializable]
public class VariationAnimationCurve
{
	public VariationType type;
	/// <summary>
	/// Hidden from the default inspector. Float and Int use curve1 only; Vector2, TextureScale and
	/// TextureOffset use curves 1 and 2; Vector3 uses curves 1 to 3; Color, Quaternion and Vector4
	/// use all four.
	/// </summary>
	[HideInInspector]
	public AnimationCurve curve1 = new AnimationCurve();
	[HideInInspector]
	public AnimationCurve curve2 = new AnimationCurve();
	[HideInInspector]
	public AnimationCurve curve3 = new AnimationCurve();
	[HideInInspector]
	public AnimationCurve curve4 = new AnimationCurve();
	
	public VariationAnimationCurve()
	{
		
	}
	
	/// <summary>
	/// Returns null for any type not handled below; callers must unbox to the type that matches.
	/// </summary>
	public object Evaluate(float time)
	{
		object value = null;
		switch(type) 
		{
			case VariationType.Color:
				Color color;
				color.r = curve1.Evaluate(time); 
				color.g = curve2.Evaluate(time); 
				color.b = curve3.Evaluate(time); 
				color.a = curve4.Evaluate(time); 
				value = color;
				break;
			case VariationType.Float:
				value = curve1.Evaluate(time); 
				break;
			case VariationType.Int:
				// The cast truncates toward zero: 2.9 gives 2 and -1.7 gives -1.
				value = (int)curve1.Evaluate(time); 
				break;
			case VariationType.Quaternion:
				// Components are taken as sampled, with no normalization.
				Quaternion quaternion;
				quaternion.x = curve1.Evaluate(time); 
				quaternion.y = curve2.Evaluate(time); 
				quaternion.z = curve3.Evaluate(time); 
				quaternion.w = curve4.Evaluate(time); 
				value = quaternion;
				break;
			case VariationType.Vector2:
				Vector2 vector2;
				vector2.x = curve1.Evaluate(time); 
				vector2.y = curve2.Evaluate(time); 
				value = vector2;
				break;
			case VariationType.Vector3:
				Vector3 vector3;
				vector3.x = curve1.Evaluate(time); 
				vector3.y = curve2.Evaluate(time); 
				vector3.z = curve3.Evaluate(time); 
				value = vector3;
				break;
			case VariationType.Vector4:
				Vector4 vector4;
				vector4.x = curve1.Evaluate(time); 
				vector4.y = curve2.Evaluate(time); 
				vector4.z = curve3.Evaluate(time); 
				vector4.w = curve4.Evaluate(time); 
				value = vector4;
				break;
			case VariationType.TextureScale:
				Vector2 textureScale;
				textureScale.x = curve1.Evaluate(time); 
				textureScale.y = curve2.Evaluate(time); 
				value = textureScale;
				break;
			case VariationType.TextureOffset:
				Vector2 textureOffset;
				textureOffset.x = curve1.Evaluate(time); 
				textureOffset.y = curve2.Evaluate(time); 
				value = textureOffset;
				break;
		}
		
		return value;
	}
}
