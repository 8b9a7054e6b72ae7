/*
 * Moves this object so its BoxCollider's center sits at the parent-space origin plus _Offset. This
 * happens once at Start, or every frame when _SetTime is update, and also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIAnchorGroup : MonoBehaviour 
{
    private enum SetTime
    {
        Start,
        update,
    }

    public Vector3          _Offset; 
    [SerializeField] 
    private UIAnchorGroup.SetTime _SetTime;

    void Start()
    {
        StopAllCoroutines();

        positionSet();
    }

    void Update()
    {
        if( _SetTime == UIAnchorGroup.SetTime.update )
        {
            positionSet();
        }
    }

    void positionSet()
    {
        NGUITools.AddWidgetCollider(gameObject);

        BoxCollider box = GetComponent<BoxCollider>();

        if (box == null)
            return;

        Vector3 vTemp = transform.localPosition;
        // Only x and y are recentred, while z keeps its value plus the offset; a center of (10,
        // -5) with no offset gives local x -10 and y 5.
        vTemp.x = -box.center.x;
        vTemp.y = -box.center.y;
        vTemp += _Offset;
        transform.localPosition = vTemp;
    }
}
