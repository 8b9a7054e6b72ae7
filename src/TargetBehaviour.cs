/*
 * Serializable Unity component that exposes a public Vector3 range field.
 */
using UnityEngine;
using System;

[Serializable]
public class TargetBehaviour : MonoBehaviourExtend
{
    public Vector3 range;
    private void OnDrawGizmosSelected()
    {
    }
}
