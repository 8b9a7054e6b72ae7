/*
 * Fixed-value form of the same variation kinds: GetValue boxes the stored Vector4, or the int, as
 * the kind named by type.
 */
using System;
using UnityEngine;

[Serializable]
public class VariationValue
{
	public VariationType type;
	/// <summary>
	/// x, y, z and w feed r, g, b and a for Color and the matching fields for the other kinds;
	/// two-component kinds read only x and y.
	/// </summary>
	public Vector4 variationValue = Vector4.zero;
	/// <summary>
	/// Read only by the Int case, which ignores variationValue.
	/// </summary>
	public int variationValueInt;
	
	public VariationValue()
	{
		
	}
	
	public object GetValue()
	{
		// Stays null for a type not handled below.
		object value = null;
		switch(type) 
		{
			case VariationType.Color:
				Color color;
				color.r = variationValue.x;
				color.g = variationValue.y;
				color.b = variationValue.z;
				color.a = variationValue.w;
				value = color;
				break;
			case VariationType.Float:
				value = variationValue.x;
				break;
			case VariationType.Int:
				value = variationValueInt;
				break;
			case VariationType.Quaternion:
				Quaternion quaternion;
				quaternion.x = variationValue.x;
				quaternion.y = variationValue.y;
				quaternion.z = variationValue.z;
				quaternion.w = variationValue.w;
				value = quaternion;
				break;
			case VariationType.Vector2:
				Vector2 vector2;
				vector2.x = variationValue.x;
				vector2.y = variationValue.y;
				value = vector2;
				break;
			case VariationType.Vector3:
				Vector3 vector3;
				vector3.x = variationValue.x;
				vector3.y = variationValue.y;
				vector3.z = variationValue.z;
				value = vector3;
				break;
			case VariationType.Vector4:
				Vector4 vector4 = variationValue;
				value = vector4;
				break;
			case VariationType.TextureScale:
				Vector2 textureScale;
				textureScale.x = variationValue.x;
				textureScale.y = variationValue.y;
				value = textureScale;
				break;
			case VariationType.TextureOffset:
				Vector2 textureOffset;
				textureOffset.x = variationValue.x;
				textureOffset.y = variationValue.y;
				value = textureOffset;
				break;
		}
		
		return value;
	}
}
