/*
 * Shows objGuideFirst while the scroll view's content extends above the view top and objGuideLast
 * while it extends below the view bottom. It registers itself with the scroll view and recomputes
 * the guides every LateUpdate while dragging. It also recomputes once after UpdateFlag is called
 * or scrolling stops.
 */
using UnityEngine;

[RequireComponent(typeof(UIScrollView))]
public class UIScrollVIewGuide : MonoBehaviour
{
    [HideInInspector]
    public UIScrollView scrollView;
    public GameObject objGuideFirst;
    public GameObject objGuideLast;
    public UILabel label;

    public bool dragging = false;
    public bool updateFlag = false;

    public bool firstActive = true;
    public bool lastActive = true;

    void Awake()
    {
        scrollView = this.GetComponent<UIScrollView>();

        // This returns early if no UIScrollView was found, so no events are hooked up.
        if (null == scrollView)
        {
            this.enabled = false;
            return;
        }

        scrollView.viewGuide = this;
        
        scrollView.onDragStarted += OnNotify_DragStart;
        scrollView.onStoppedMoving += OnNotify_StoppedMoving;
    }

    void LateUpdate()
    {
        if (false == updateFlag
            && false == dragging)
            return;

        UpdateGuide();
        updateFlag = false;
    }

    public void UpdateFlag()
    {
        updateFlag = true;
    }

    void UpdateGuide()
    {
        Bounds bounds = scrollView.bounds;
        float viewTop = scrollView.GetViewTop();
        // The 0.01 tolerance keeps content that sits flush with the edge from counting as
        // overflow.
        bool activeFirst = (bounds.max.y > viewTop) && false == MathUtil.NearlyEqual(bounds.max.y, viewTop, 0.01f);

        if (objGuideFirst.activeSelf != activeFirst)
            objGuideFirst.SetActive(activeFirst);

        float viewBottom = scrollView.GetViewBottom();
        bool activeLast = (bounds.min.y < viewBottom) && false == MathUtil.NearlyEqual(bounds.min.y, viewBottom, 0.01f);

        if (objGuideLast.activeSelf != activeLast)
            objGuideLast.SetActive(activeLast);
    }

    void SetActvieGuide(GameObject objGuide, ref bool realActive, bool actvie)
    {
        // The guide fades over 0.2s, and only when the requested state differs from the
        // caller-held realActive flag, which this method then updates.
        const float animTime = 0.2f;

        if (realActive == actvie)
            return;

        realActive = actvie;

        float to = actvie ? 1f : 0f;
        TweenAlpha.Begin(objGuide, animTime, to);
    }

    public void OnNotify_DragStart()
    {
        dragging = true;
    }

    public void OnNotify_StoppedMoving()
    {
        dragging = false;
        // One last refresh runs after momentum ends, since clearing dragging alone would stop
        // further updates.
        updateFlag = true;
    }
}
