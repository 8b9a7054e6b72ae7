using UnityEngine;

/// <summary>
/// Holds a min/max range for an inspector field.
/// </summary>
public class LimitAttribute : PropertyAttribute
{
	
	public float max;
	public float min;
	
	public LimitAttribute(float min, float max)
	{
		this.min = min;
		this.max = max;
	}
}
