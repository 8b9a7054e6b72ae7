// Stand-in for NGUI's panels and layout (UIPanel, UIRoot, UIAnchor, UIGrid, UIScrollView, UIDragScrollView, SpringPanel, UICenterOnChild, UIWrapContent, UIDraggablePanel): values are held, children really laid out, springs really move.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	[SerializeField] Texture2D mClipTexture;
	public string sortingLayerName;
	public int sortingOrder;
	public bool useCustomTextureMask;
	public Vector4[] textureClipRegions = new Vector4[4];

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); finalAlpha = mAlpha; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }
	public Texture2D clipTexture { get { return mClipTexture; } set { mClipTexture = value; } }
	// View height: the clip region's, or the UI root's when the panel does not clip.
	public float height
	{
		get
		{
			if (mClipping != UIDrawCall.Clipping.None) return mClipRange.w;
			UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
			return root != null ? root.manualHeight : Screen.height;
		}
	}
	public Vector4 finalClipRegion { get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); } }
	public Vector4 drawCallClipRange { get { Vector4 r = finalClipRegion; r.z *= 0.5f; r.w *= 0.5f; return r; } }

	public override Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = r.x + r.z * 0.5f, y1 = r.y + r.w * 0.5f;
			Transform t = cachedTransform;
			return new[] { t.TransformPoint(x0, y0, 0f), t.TransformPoint(x0, y1, 0f), t.TransformPoint(x1, y1, 0f), t.TransformPoint(x1, y0, 0f) };
		}
	}

	// View edges in the panel's local space.
	internal float viewTop { get { Vector4 r = finalClipRegion; return r.y + r.w * 0.5f; } }
	internal float viewBottom { get { Vector4 r = finalClipRegion; return r.y - r.w * 0.5f; } }
	internal float viewRight { get { Vector4 r = finalClipRegion; return r.x + r.z * 0.5f; } }

	public void ClearTextueMasks() { System.Array.Clear(textureClipRegions, 0, textureClipRegions.Length); }

	// NGUI rebuilds its draw calls here; nothing is drawn.
	public void Update() { }
}

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;
}

public class UIAnchor : MonoBehaviour
{
	[HideInInspector] public GameObject container;
	public Vector2 pixelOffset = Vector2.zero;

	// No screen: an anchor follows its container, shifted by pixelOffset.
	public void Update()
	{
		if (container == null) return;
		transform.position = container.transform.position;
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x + pixelOffset.x, p.y + pixelOffset.y, p.z);
	}
}

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }
	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly = false;
	public bool hideInactive = false;
	public Vector3 offSetPos = Vector3.zero;
	public List<Transform> skipTransList = new List<Transform>();
	[System.NonSerialized] public List<Transform> cacheList = new List<Transform>();

	protected virtual void Start() { Reposition(); }

	public Transform GetChild(int index) { return index >= 0 && index < cacheList.Count ? cacheList[index] : null; }

	// Places the children (in order, minus skipTransList and hidden ones when hideInactive) on the cell grid.
	public void Reposition()
	{
		cacheList.Clear();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (skipTransList.Contains(c) || (hideInactive && !c.gameObject.activeSelf)) continue;
			cacheList.Add(c);
		}
		int x = 0, y = 0;
		foreach (Transform c in cacheList)
		{
			float z = c.localPosition.z;
			Vector3 pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			// Children are placed at once and animateSmoothly is never read. NGUI springs them
			// into place with SpringPosition when that is set.
			c.localPosition = pos + offSetPos;
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();
	public static SpringPanel current;
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;
	public OnFinished onMove;

	// Moves the panel toward target each frame, shifting its clip offset the other way, as NGUI does.
	void Update()
	{
		UIPanel panel = GetComponent<UIPanel>();
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, RealTime.deltaTime);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) { after = target; enabled = false; }
		t.localPosition = after;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			panel.clipOffset = new Vector2(co.x - (after.x - before.x), co.y - (after.y - before.y));
		}
		if (onMove != null) onMove();
		if (done && onFinished != null) { current = this; onFinished(); current = null; }
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.onMove = null;
		sp.enabled = true;
		return sp;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength, OnFinished onFinished, OnFinished onMove)
	{
		SpringPanel sp = Begin(go, pos, strength);
		sp.onFinished = onFinished;
		sp.onMove = onMove;
		return sp;
	}
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public OnDragNotification onDragStarted;
	public OnDragNotification onStoppedMoving;
	[System.NonSerialized] public UIScrollVIewGuide viewGuide;
	UIPanel mPanel;
	bool mHasStart;
	Vector3 mStartPos;
	Vector2 mStartOffset;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform); } }
	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	void Awake() { Remember(); }
	void Remember() { if (mHasStart) return; mHasStart = true; mStartPos = transform.localPosition; mStartOffset = panel != null ? panel.clipOffset : Vector2.zero; }

	public float GetViewTop() { return panel != null ? panel.viewTop : 0f; }
	public float GetViewBottom() { return panel != null ? panel.viewBottom : 0f; }
	public float GetViewRight() { return panel != null ? panel.viewRight : 0f; }
	/// <summary>
	/// Empty because bounds is computed anew on every read here, so there is no cached value to
	/// drop.
	/// </summary>
	public void InvalidateBounds() { }

	public void MoveRelative(Vector3 relative) { MoveRelative(relative, false); }
	public void MoveRelative(Vector3 relative, bool restrict)
	{
		Remember();
		transform.localPosition += relative;
		if (panel != null) { Vector2 co = panel.clipOffset; panel.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y); }
		if (restrict) RestrictWithinBounds(true);
	}

	public void ResetPosition()
	{
		Remember();
		transform.localPosition = mStartPos;
		if (panel != null) panel.clipOffset = mStartOffset;
	}

	// Moves the content back inside the view when it has been scrolled past its ends; returns whether it moved.
	public bool RestrictWithinBounds(bool instant)
	{
		if (panel == null) return false;
		Bounds b = bounds;
		Vector3 move = Vector3.zero;
		// Only the vertical axis is restricted here, even for Horizontal or Unrestricted movement.
		// NGUI constrains both axes to the panel's clip region.
		if (canMoveVertically)
		{
			float top = panel.viewTop, bottom = panel.viewBottom;
			if (b.size.y <= top - bottom || b.max.y < top) move.y = b.max.y - top;
			else if (b.min.y > bottom) move.y = b.min.y - bottom;
		}
		if (move.sqrMagnitude < 0.0001f) return false;
		if (instant) MoveRelative(move); else SpringPanel.Begin(gameObject, transform.localPosition + move, 13f);
		return true;
	}

	internal void Press(bool pressed)
	{
		// In this stub, onDragStarted fires on press and onStoppedMoving on release. NGUI fires
		// them when a drag actually begins and when the view comes to rest after momentum.
		OnDragNotification n = pressed ? onDragStarted : onStoppedMoving;
		if (n != null) n();
	}
}

public class UIDragScrollView : MonoBehaviour
{
	[HideInInspector] public UIScrollView scrollView;

	UIScrollView View() { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); return scrollView; }
	public void OnPress(bool pressed) { if (enabled && View() != null) scrollView.Press(pressed); }
	/// <summary>
	/// The screen delta moves the content one to one, with no momentum and no drag threshold. NGUI
	/// projects the touch onto the panel's plane and keeps momentum after release.
	/// </summary>
	public void OnDrag(Vector2 delta) { if (enabled && View() != null) scrollView.MoveRelative(new Vector3(scrollView.canMoveHorizontally ? delta.x : 0f, scrollView.canMoveVertically ? delta.y : 0f, 0f)); }
	public void OnScroll(float delta) { if (enabled && View() != null && scrollView.canMoveVertically) scrollView.MoveRelative(new Vector3(0f, -delta, 0f)); }
	public void OnPan(Vector2 delta) { OnDrag(delta); }
}

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;

	// Springs the scroll view above so that target sits in the middle of its view.
	public void CenterOn(Transform target)
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null || target == null) return;
		Transform pt = panel.cachedTransform;
		Vector4 r = panel.finalClipRegion;
		Vector3 offset = pt.InverseTransformPoint(target.position) - new Vector3(r.x, r.y, 0f);
		UIScrollView sv = panel.GetComponent<UIScrollView>();
		if (sv != null) { if (!sv.canMoveHorizontally) offset.x = 0f; if (!sv.canMoveVertically) offset.y = 0f; }
		offset.z = 0f;
		SpringPanel.Begin(panel.cachedGameObject, pt.localPosition - offset, springStrength);
	}
}

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	// Lays the children out one item size apart along the scroll view's direction.
	public void WrapContent()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		bool horizontal = sv == null || sv.canMoveHorizontally;
		Transform t = transform;
		// Children keep their sibling order and are laid out once. NGUI's wrap content also
		// recycles children that scroll out of view to the other end.
		for (int i = 0; i < t.childCount; ++i)
			t.GetChild(i).localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
	}
}

// The game's list view (NGUI 2's draggable panel with item callbacks): one item a row, cloned from mFirstTemplate
// (or the first child of the panel) and filled by the callback given to Init.
[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public Arrangement arrangement = Arrangement.Vertical;
	public float CellWidth = 100f;
	public float CellHeight = 100f;
	public float CellPaddingHeight = 0f;
	public int ItemCountPerLine = 1;
	public int itemCountPerPageCol = 1;
	public float headLocalPosX = 0f;
	public Vector4 margin = Vector4.zero;
	[HideInInspector] public Transform mFirstTemplate;
	[HideInInspector] public Transform mLastTemplate;
	[System.NonSerialized] public Vector3 mFirstPosition;
	[System.NonSerialized] public UICenterOnPage centerOnPage;
	public System.Action OnInitCallback;
	public System.Action updatePositionCallback;

	readonly List<UIListItem> mItems = new List<UIListItem>();
	System.Action<UIListItem, int> mOnChangeIndex;
	UIPanel mPanel;
	bool mHasStart;
	Vector3 mStartPos;
	Vector2 mStartOffset;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
	public int ItemCount { get { return mItems.Count; } }
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform); } }
	public int GetItemCount() { return mItems.Count; }
	public float GetViewTop() { return panel != null ? panel.viewTop : 0f; }
	public float GetViewBottom() { return panel != null ? panel.viewBottom : 0f; }

	void Remember()
	{
		if (mHasStart) return;
		mHasStart = true;
		mStartPos = transform.localPosition;
		mStartOffset = panel != null ? panel.clipOffset : Vector2.zero;
		mFirstPosition = mStartPos;
	}

	Transform Template()
	{
		if (mFirstTemplate == null && transform.childCount > 0) mFirstTemplate = transform.GetChild(0);
		return mFirstTemplate;
	}

	UIListItem NewItem()
	{
		Transform tpl = Template();
		if (tpl == null) return new UIListItem { Target = null };
		tpl.gameObject.SetActive(false);
		GameObject go = Object.Instantiate(tpl.gameObject, tpl.parent);
		go.name = tpl.name;
		go.SetActive(true);
		return new UIListItem { Target = go };
	}

	public void Init(int count, System.Action<UIListItem, int> onChangeIndex)
	{
		Remember();
		mOnChangeIndex = onChangeIndex;
		foreach (UIListItem it in mItems) if (it.Target != null) Object.Destroy(it.Target);
		mItems.Clear();
		for (int i = 0; i < count; ++i) mItems.Add(NewItem());
		SetDragAmount(0f, 0f, false);
		ResetData();
		if (OnInitCallback != null) OnInitCallback();
	}

	public UIListItem AddItem(int index)
	{
		UIListItem item = NewItem();
		mItems.Insert(Mathf.Clamp(index, 0, mItems.Count), item);
		Layout();
		return item;
	}

	// Calls the item callback again for every row.
	public void ResetData()
	{
		Layout();
		if (mOnChangeIndex != null) for (int i = 0; i < mItems.Count; ++i) mOnChangeIndex(mItems[i], i);
	}

	public void UpdateBounds() { Layout(); }

	void Layout()
	{
		for (int i = 0; i < mItems.Count; ++i) if (mItems[i].Target != null) mItems[i].Target.transform.localPosition = FindItemLocation(i);
	}

	public Vector3 FindItemLocation(int index)
	{
		Transform tpl = Template();
		Vector3 start = tpl != null ? tpl.localPosition : Vector3.zero;
		int perLine = Mathf.Max(1, ItemCountPerLine);
		int line = index / perLine, col = index % perLine;
		float h = CellHeight + CellPaddingHeight;
		return arrangement == Arrangement.Vertical ? start + new Vector3(col * CellWidth, -line * h, 0f) : start + new Vector3(line * CellWidth, -col * h, 0f);
	}

	// 0,0 is the top (or left) end of the list, 1 the other end.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Remember();
		Bounds b = bounds;
		Vector3 pos = mStartPos;
		if (panel != null)
		{
			Vector4 r = panel.baseClipRegion;
			if (arrangement == Arrangement.Vertical) pos.y += Mathf.Max(0f, b.size.y - r.w) * y;
			else pos.x -= Mathf.Max(0f, b.size.x - r.z) * x;
		}
		MoveTo(pos);
	}

	void MoveTo(Vector3 pos)
	{
		Vector3 delta = pos - transform.localPosition;
		transform.localPosition = pos;
		if (panel != null) { Vector2 co = panel.clipOffset; panel.clipOffset = new Vector2(co.x - delta.x, co.y - delta.y); }
		UpdateCurrentPosition();
	}

	public void FocusItem(int index, bool instant) { FocusItem(index, instant, null); }
	public void FocusItem(int index, bool instant, SpringPanel.OnFinished onFinished)
	{
		Remember();
		Vector3 loc = FindItemLocation(index) - FindItemLocation(0);
		Vector3 pos = arrangement == Arrangement.Vertical ? new Vector3(mStartPos.x, mStartPos.y - loc.y, mStartPos.z) : new Vector3(mStartPos.x - loc.x, mStartPos.y, mStartPos.z);
		if (instant) { MoveTo(pos); if (onFinished != null) onFinished(); }
		else SpringPanel.Begin(gameObject, pos, 8f, onFinished, UpdateCurrentPosition);
	}

	public void UpdateCurrentPosition() { if (updatePositionCallback != null) updatePositionCallback(); }
}
