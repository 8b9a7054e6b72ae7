/*
 * Each LateUpdate sets the widget's pixel size from the float fields, so the size can be animated
 * smoothly.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedWidget : MonoBehaviour
{
	public float width = 1f;
		
	public float height = 1f;
		
	private UIWidget mWidget;
	
	void OnEnable()
	{
		mWidget = GetComponent<UIWidget>();
		LateUpdate();
	}
	
	void LateUpdate()
	{
		if (mWidget != null)
		{
			// Rounds to the nearest pixel, so a width of 10.6 becomes 11.
			mWidget.width = Mathf.RoundToInt(width);
			mWidget.height = Mathf.RoundToInt(height);
		}
	}
}
