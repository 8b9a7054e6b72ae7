/*
 * Adds a visible cube or sphere primitive that matches the object's box or sphere collider when
 * UIManager's debug collider flag is on, and puts it on a chosen layer or on the object's own
 * layer.
 */
using UnityEngine;
using ProjectA;

public class DebugColliderRenderer : MonoBehaviour
{
    // Property
    private GameObject _primitiveObj;
    public string rendererLayer = string.Empty; //표시할 레이어

    // Implementation
    void Awake()
    {
        // Destroy is deferred to the end of the frame, so the rest of Awake still runs and the
        // component removes itself after this one setup.
        Destroy(this);

        if (Singleton<UIManager>.Instance.DebugColliderOn == false)
            return;

        SphereCollider sphereCollider = GetComponent<SphereCollider>();
        BoxCollider boxCollider = GetComponent<BoxCollider>();

        // A box collider wins when both kinds are present.
        if (null != boxCollider)
        {
            _primitiveObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
            _primitiveObj.transform.parent = transform;
            _primitiveObj.transform.localScale = boxCollider.size;
            _primitiveObj.transform.localPosition = boxCollider.center;
            _primitiveObj.transform.localEulerAngles = Vector3.zero;

            // The primitive's own collider is removed so only the original collider takes part in
            // physics.
            Destroy(_primitiveObj.GetComponent<BoxCollider>());
        }
        else if (null != sphereCollider)
        {
            _primitiveObj = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            _primitiveObj.transform.parent = transform;
            _primitiveObj.transform.localScale = new Vector3(sphereCollider.radius, sphereCollider.radius, sphereCollider.radius);
            _primitiveObj.transform.localPosition = sphereCollider.center;
            _primitiveObj.transform.localEulerAngles = Vector3.zero;
            Destroy(_primitiveObj.GetComponent<SphereCollider>());
        }

        if (_primitiveObj == null)
            return;

        // An empty rendererLayer falls back to the owner's layer.
        if (string.IsNullOrEmpty(rendererLayer) == false)
        {
            _primitiveObj.layer = LayerMask.NameToLayer(rendererLayer);
        }
        else
        {
            _primitiveObj.layer = gameObject.layer;
        }
    }
}
