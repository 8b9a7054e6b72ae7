/*
 * Shows a pinned copy of one list item on a panel, placed at the list's top or bottom edge while
 * the real item at targetIndex lies beyond that edge, and fades the copy to zero alpha once the
 * item is in view. Initialize creates the copy from the prefab, caches the view and item edges in
 * the scroll view's space, and wires a click on the copy to focus the real item. After that, each
 * position notification from the draggable panel compares those edges and switches state through
 * SetState, which moves the copy. Update switches the faded copy off only when a touch is
 * released.
 */
using System;
using UnityEngine;
using ProjectA;
using System.Text;

[RequireComponent(typeof(UIDraggablePanel))]
public class UIListTargetHighlight : MonoBehaviour
{
    public GameObject prefabs;
    public UIPanel parent;
    public UIDragScrollView dragScrollView;

    /// <summary>
    /// This holds the item's bounds taken from its UIItemBounds component. Both the edge math and
    /// the collider size depend on it.
    /// </summary>
    Bounds itemBounds;
    /// <summary>
    /// These are the view's top and bottom, frozen in world space by InitBounds. Only the non-local
    /// comparison uses them.
    /// </summary>
    Vector3 view_WorldLocationTop;
    Vector3 view_WorldLocationBottom;
    Vector3 view_LocalLocationTop;
    Vector3 view_LocalLocationBottom;
    /// <summary>
    /// These hold the item's top and bottom edges in the scroll view's local space, which is its
    /// list position plus its bounds.
    /// </summary>
    Vector3 item_LocalLocationTop;
    Vector3 item_LocalLocationBottom;

    GameObject item = null;
    UIItemBounds itemLocation;
    UIDraggablePanel scrollView;
    int itemIndex;

    /// <summary>
    /// This flag stays false until Initialize succeeds. That keeps position notifications from
    /// using uncached edges and blocks a second Initialize.
    /// </summary>
    bool initialized = false;
    UIListState state;

    /// <summary>
    /// When set, the live view edges are compared in local space; otherwise the item edges are
    /// compared against world-space view edges cached at init.
    /// </summary>
    public bool isLocal = false;

    void Awake()
    {
        scrollView = this.GetComponent<UIDraggablePanel>();
    }

    void Start()
    {
        scrollView.updatePositionCallback += OnNotify_UpdatePosition;
        // This call brings the state in line with the starting position. Before Initialize has
        // succeeded it returns immediately.
        OnNotify_UpdatePosition();
    }

    void Update()
    {
        // Center only fades the copy. Deactivating it waits until a touch is released and the
        // alpha is still zero.
        if (TouchUtil.IsTouchUp == true)
        {
            if (true == parent.gameObject.activeSelf)
            {
                if (0f >= parent.alpha)
                {
                    parent.gameObject.SetActive(false);
                }
            }
        }
    }

    public void SetState(UIListState newstate)
    {
        // Repeated states are ignored, so the copy is repositioned only when the state changes.
        if (state == newstate)
        {
            return;
        }

        state = newstate;

        switch (state)
        {
            case UIListState.Top:
                {
                    // The panel's local y plus its clip offset gives the clip centre, and adding
                    // half the clip height gives the visible top. Subtracting itemBounds.max.y
                    // then puts the copy's top on that line. For example, 0 + (-100) + 200 = 100,
                    // and with max.y 30 the parent goes to y 70.
                    float scrollViewTop = scrollView.transform.localPosition.y + scrollView.panel.clipOffset.y;
                    float scrollViewTopContent = scrollViewTop + (scrollView.panel.baseClipRegion.w * 0.5f);
                    float offset = scrollViewTopContent - itemBounds.max.y;
                    parent.transform.localPosition = new Vector3(0f, offset, 0f);
                    parent.alpha = 1f;

                    if (false == parent.gameObject.activeSelf)
                    {
                        parent.gameObject.SetActive(true);
                    }
                }
                break;

            case UIListState.Bottom:
                {
                    // This mirrors Top: the visible bottom is the clip centre minus half the clip
                    // height, and the copy's lowest edge (itemBounds.min.y) is aligned to it.
                    float scrollViewBottom = scrollView.transform.localPosition.y + scrollView.panel.clipOffset.y;
                    float scrollViewTopContent = scrollViewBottom + (scrollView.panel.baseClipRegion.w * -0.5f);
                    float offset = scrollViewTopContent - itemBounds.min.y;
                    parent.transform.localPosition = new Vector3(0f, offset, 0f);
                    parent.alpha = 1f;

                    if (false == parent.gameObject.activeSelf)
                    {
                        parent.gameObject.SetActive(true);
                    }
                }
                break;

            case UIListState.Center:
                {
                    // The copy stays active but invisible here, and Update switches it off after
                    // the touch is released.
                    parent.alpha = 0f;
                }
                break;
        }
    }

    public void OnNotify_UpdatePosition()
    {
        if (false == initialized)
        {
            return;
        }

        if (true == isLocal)
        {
            float viewTop = scrollView.GetViewTop();
            float viewBottom = scrollView.GetViewBottom();
            // A view top below the item's top means the item sticks out above the view. Top is
            // tested first, so it wins if both conditions hold.
            if (viewTop < item_LocalLocationTop.y)
            {
                SetState(UIListState.Top);
            }
            else if (viewBottom > item_LocalLocationBottom.y)
            {
                SetState(UIListState.Bottom);
            }
            else
            {
                SetState(UIListState.Center);
            }
        }
        else
        {
            // The scroll view's transform moves as the list drags. The item edges are therefore
            // re-projected with the current transform and compared with view edges fixed in world
            // space at init.
            Vector3 itemTopPos = scrollView.transform.TransformPoint(item_LocalLocationTop);
            Vector3 itemBottomPos = scrollView.transform.TransformPoint(item_LocalLocationBottom);

            if (view_WorldLocationTop.y <= itemTopPos.y)
            {
                SetState(UIListState.Top);
            }
            else if (view_WorldLocationBottom.y >= itemBottomPos.y)
            {
                SetState(UIListState.Bottom);
            }
            else
            {
                SetState(UIListState.Center);
            }
        }
    }

    public void Initialize<T>(Action<T> callback, int targetIndex) where T : UIItemBounds
    {
        if (true == initialized)
        {
            return;
        }

        itemIndex = targetIndex;
        // A negative index or a failed copy creation unhooks the notifications and disables this
        // component. initialized stays false in that case.
        if ((0 > itemIndex) ||
            (false == CreateItem<T>()))
        {
            scrollView.updatePositionCallback -= OnNotify_UpdatePosition;
            this.enabled = false;
            return;
        }

        // The bounds must be cached before InitComponent, because the collider is sized from
        // itemBounds.
        InitBounds();
        InitComponent();

        initialized = true;

        if (null != callback)
        {
            // The caller receives the copy's T component, for example so it can fill the copy with
            // the item's data.
            callback(item.GetComponent<T>());
        }
    }

    void InitBounds()
    {
        // View edges are stored as points on the y axis. They are also stored in world space using
        // the scroll view's transform at this moment.
        view_LocalLocationTop = new Vector3(0f, scrollView.GetViewTop());
        view_LocalLocationBottom = new Vector3(0f, scrollView.GetViewBottom());
        view_WorldLocationTop = scrollView.transform.TransformPoint(view_LocalLocationTop);
        view_WorldLocationBottom = scrollView.transform.TransformPoint(view_LocalLocationBottom);

        Vector3 itemPosition = scrollView.FindItemLocation(itemIndex);
        itemBounds = itemLocation.GetBounds();
        // The item's list position plus its bounds gives its edges. For example, an item at y -250
        // with max 40 and min -40 gives top -210 and bottom -290.
        item_LocalLocationTop = new Vector3(0, itemPosition.y + itemBounds.max.y);
        item_LocalLocationBottom = new Vector3(0, itemPosition.y + itemBounds.min.y);
    }

    bool CreateItem<T>() where T : UIItemBounds
    {
        // This returns false when the prefab or the parent panel is missing. An existing copy is
        // reused rather than recreated.
        if ((null == prefabs) ||
            (null == parent))
        {
            return false;
        }

        if (null != item)
        {
            return true;
        }
        
        item = GameObject.Instantiate(prefabs) as GameObject;
        item.transform.SetParent(parent.transform);
        // After reparenting, scale and position are reset, so placement comes only from the
        // parent's localPosition set in SetState.
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        // itemLocation is read by InitBounds, so the prefab needs a T component for the bounds to
        // be found.
        itemLocation = item.GetComponent<T>() as UIItemBounds;

        if (false == item.activeSelf)
        {
            item.gameObject.SetActive(true);
        }

        return true;
    }

    void InitComponent()
    {
        // A collider lets the copy receive clicks. It is sized to the item only when this code
        // adds it; an existing collider keeps its size.
        BoxCollider box = parent.gameObject.GetComponent<BoxCollider>();
        if (null == box)
        {
            box = parent.gameObject.AddComponent<BoxCollider>();
            box.size = itemBounds.size;
        }

        UIEventTrigger eventTrigger = parent.GetOrAddComponent<UIEventTrigger>();
        if (null != eventTrigger)
        {
            EventDelegate.Add(eventTrigger.onClick, OnNotify_ItemClick);
        }

        if (null != dragScrollView)
        {
            // Drags on the copy are handed to the list's drag view, so dragging the copy still
            // scrolls the list.
            UIDragScrollViewDelegate dragView = parent.GetOrAddComponent<UIDragScrollViewDelegate>();
            if (null != dragView)
            {
                dragView.dragScrollView = dragScrollView;
            }
        }
    }

    public void OnNotify_ItemClick()
    {
        // Clicking the copy brings the real item at itemIndex into view through the draggable
        // panel.
        scrollView.FocusItem(itemIndex, false, null);
    }

    void OnDestroy()
    {
        scrollView.updatePositionCallback -= OnNotify_UpdatePosition;
    }

    /// <summary>
    /// This assembles into text the same view and item edges that the state comparisons use, in
    /// local or world space according to isLocal.
    /// </summary>
    void DebugString()
    {
        if (null == scrollView)
        {
            return;
        }

        Vector3 pos = Vector3.zero;
        StringBuilder strWorld = new StringBuilder();
        
        if (true == isLocal)
        {
            strWorld.AppendFormat("Local Location\n");
            pos = new Vector3(0f, scrollView.GetViewTop());
            strWorld.AppendFormat("scrollView Top: {0}\n", pos.ToStringDev());
            pos = new Vector3(0f, scrollView.GetViewBottom());
            strWorld.AppendFormat("scrollView Bot: {0}\n", pos.ToStringDev());

            if (null != itemLocation)
            {
                Vector3 itemPosition = scrollView.FindItemLocation(itemIndex);
                pos = itemPosition + new Vector3(0f, itemBounds.max.y);
                strWorld.AppendFormat("item Top: {0}\n", pos.ToStringDev());
                pos = itemPosition + new Vector3(0f, itemBounds.min.y);
                strWorld.AppendFormat("item Bot: {0}\n", pos.ToStringDev());
            }
        }
        else
        {
            strWorld.AppendFormat("World Location\n");
            pos = scrollView.transform.TransformPoint(0f, scrollView.GetViewTop(), 0f);
            strWorld.AppendFormat("scrollView Top: {0}\n", pos.ToStringDev());
            pos = scrollView.transform.TransformPoint(0f, scrollView.GetViewBottom(), 0f);
            strWorld.AppendFormat("scrollView Bot: {0}\n", pos.ToStringDev());

            if (null != itemLocation)
            {
                Vector3 itemPosition = scrollView.FindItemLocation(itemIndex);

                pos = itemPosition + new Vector3(0f, itemBounds.max.y);
                pos = scrollView.transform.TransformPoint(pos);
                strWorld.AppendFormat("item Top: {0}\n", pos.ToStringDev());
                pos = itemPosition + new Vector3(0f, itemBounds.min.y);
                pos = scrollView.transform.TransformPoint(pos);
                strWorld.AppendFormat("item Bot: {0}\n", pos.ToStringDev());
            }
        }
    }
}
