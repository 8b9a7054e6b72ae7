using UnityEngine;

/// <summary>
/// Attach to an object sitting under the UIPanel and it will move the panel so the object is centered within it.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Center Scroll View on Click")]
public class UICenterOnClick : MonoBehaviour
{
    /// <summary>
    /// Reposition the scroll view when the collider is clicked.
    /// </summary>

    void OnClick ()
    {
		UICenterOnChild cen = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		UIPanel sv = NGUITools.FindInParents<UIPanel>(gameObject);

		if (cen != null)
		{
			if (cen.enabled) cen.CenterOn(transform);
		}
		else if (sv != null && sv.clipping != UIDrawCall.Clipping.None)
		{
			// Calculate the offset and constrain it to the draggable panel's dragging range
			UIScrollView scrollview = sv.GetComponent<UIScrollView>();
			// Moving the panel by minus the item's position in panel space brings the item to the
			// panel's centre.
			Vector3 offset = -sv.cachedTransform.InverseTransformPoint(transform.position);
				
			// An axis the scroll view cannot move along keeps the panel's current position.
			if(!scrollview.canMoveHorizontally) {
				offset.x = sv.cachedTransform.localPosition.x;
			}
			
			if(!scrollview.canMoveVertically) {
				offset.y = sv.cachedTransform.localPosition.y;
			}

			UIDraggablePanel dragPanel = sv.GetComponent<UIDraggablePanel>();
			if( null != dragPanel )
			{
				offset += dragPanel.mFirstPosition ;				
				SpringPanel spring = SpringPanel.Begin(sv.cachedGameObject, offset, 6f);
				// Keeps the drag panel's current position in step while the spring moves and when
				// it stops.
				spring.onMove = dragPanel.UpdateCurrentPosition;
				spring.onFinished += dragPanel.UpdateCurrentPosition;
			}
			else
			{
				SpringPanel.Begin(sv.cachedGameObject, offset, 6f);
			}			
		}
    }
}
