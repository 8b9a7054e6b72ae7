using UnityEngine;

/// <summary>
/// Scroll view over UIItemRenderer rows placed directly under it. Its bounds are the union of the
/// rows' bounds (inactive rows included, cached until invalidated), and a row is active only while
/// its bound overlaps the clip region.
/// </summary>
public class UIScrollView_Simple : UIScrollView
{
	private Bounds _bounds;
	private bool _invalidBounds = true;
	private Vector4 _lastView;

	public new Bounds bounds
	{
		get
		{
			if (_invalidBounds)
			{
				_invalidBounds = false;
				_bounds = new Bounds(Vector3.zero, Vector3.zero);
				bool any = false;
				for (int i = 0; i < transform.childCount; ++i)
				{
					UIItemRenderer renderer = transform.GetChild(i).GetComponent<UIItemRenderer>();
					if (null == renderer)
						continue;
					// bound is (left, top, right, bottom).
					Vector4 b = FreshBound(renderer);
					Vector3 min = new Vector3(b.x, b.w), max = new Vector3(b.z, b.y);
					if (!any) { _bounds.SetMinMax(min, max); any = true; }
					else { _bounds.Encapsulate(min); _bounds.Encapsulate(max); }
				}
			}
			return _bounds;
		}
	}

	public new void InvalidateBounds()
	{
		_invalidBounds = true;
	}

	/// <summary>
	/// Rows moved or resized: bounds are recalculated on next use and every row's active state is
	/// checked again.
	/// </summary>
	public void InvalidateChanged()
	{
		_invalidBounds = true;
		UpdateActive_All();
	}

	public void UpdateActive_InBound(UIItemRenderer renderer)
	{
		if (null == renderer)
			return;
		bool inBound = true;
		if (null != panel && panel.clipping != UIDrawCall.Clipping.None)
		{
			Vector4 b = FreshBound(renderer);
			Vector4 v = panel.finalClipRegion;
			inBound = b.w <= v.y + v.w * 0.5f && b.y >= v.y - v.w * 0.5f && b.x <= v.x + v.z * 0.5f && b.z >= v.x - v.z * 0.5f;
		}
		if (renderer.gameObject.activeSelf != inBound)
			renderer.gameObject.SetActive(inBound);
	}

	/// <summary>
	/// 0 shows the top (left) end of the content, 1 the bottom (right) end.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Bounds b = bounds;
		if (null == panel || b.size == Vector3.zero)
			return;
		Vector4 v = panel.finalClipRegion;
		Vector3 move = Vector3.zero;
		if (canMoveHorizontally)
			move.x = (v.x - v.z * 0.5f) - (b.min.x + Mathf.Max(0f, b.size.x - v.z) * x);
		if (canMoveVertically)
			move.y = (v.y + v.w * 0.5f) - (b.max.y - Mathf.Max(0f, b.size.y - v.w) * y);
		MoveRelative(move);
	}

	/// <summary>
	/// Content smaller than the view is aligned to its top (left) edge; larger content is pulled
	/// back so no empty space shows at either end. Returns whether anything moved.
	/// </summary>
	public new bool RestrictWithinBounds(bool instant)
	{
		Bounds b = bounds;
		if (null == panel || b.size == Vector3.zero)
			return false;
		Vector4 v = panel.finalClipRegion;
		float top = v.y + v.w * 0.5f, bottom = v.y - v.w * 0.5f, left = v.x - v.z * 0.5f, right = v.x + v.z * 0.5f;
		// MoveRelative(move) shifts the content by move relative to the view.
		Vector3 move = Vector3.zero;
		if (canMoveVertically)
		{
			if (b.size.y <= v.w || b.max.y < top) move.y = top - b.max.y;
			else if (b.min.y > bottom) move.y = bottom - b.min.y;
		}
		if (canMoveHorizontally)
		{
			if (b.size.x <= v.z || b.min.x > left) move.x = left - b.min.x;
			else if (b.max.x < right) move.x = right - b.max.x;
		}
		if (move.sqrMagnitude < 0.0001f)
			return false;
		if (instant) MoveRelative(move);
		else SpringPanel.Begin(gameObject, transform.localPosition + move, 13f);
		return true;
	}

	void LateUpdate()
	{
		// Rows coming into or leaving the view while it scrolls.
		if (null == panel || panel.finalClipRegion == _lastView)
			return;
		_lastView = panel.finalClipRegion;
		UpdateActive_All();
	}

	private void UpdateActive_All()
	{
		for (int i = 0; i < transform.childCount; ++i)
			UpdateActive_InBound(transform.GetChild(i).GetComponent<UIItemRenderer>());
	}

	private static Vector4 FreshBound(UIItemRenderer renderer)
	{
		renderer.OnUpdateBound();
		return renderer.bound;
	}
}
