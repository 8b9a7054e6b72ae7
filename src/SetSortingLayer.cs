/*
 * Copies one sorting layer name and order onto every Renderer on this object and its active
 * children, once in Awake and again whenever UpdateEditor is called.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour 
{
    public string sortingLayerName;
    public int sortingOrder;

    void Awake()
    {
        Renderer[] rs = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            r.sortingLayerName = sortingLayerName;
            r.sortingOrder = sortingOrder;
        }
    }

    public void UpdateEditor()
    {
        Renderer[] rs = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            r.sortingLayerName = sortingLayerName;
            r.sortingOrder = sortingOrder;
        }
    }
}
