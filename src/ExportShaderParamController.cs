/*
 * Each frame sets the _BlendFactor float to -100 times this object's local x on every material of
 * every Renderer under its parent, the parent included; a local x of 0.25 gives -25. The renderers
 * are collected once in Start, and reading renderer.materials gives per-renderer material
 * instances, not the shared materials.
 */
using UnityEngine;

public class ExportShaderParamController : MonoBehaviourExtend
{
    Renderer[] renderers;

    // Use this for initialization
    void Start()
    {
        var parent = transform.parent;
        renderers = parent.GetComponentsInChildren<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        foreach (var renderer in renderers)
        {
            foreach(var material in renderer.materials)
            {
                material.SetFloat("_BlendFactor", (trans.localPosition.x)*-100);
            }
        }
    }
}
