/*
 * Stores inspector settings for a Bezier curve: start, control and end points, ease type, sample
 * count and a gizmo toggle.
 */
using System.Collections.Generic;
using UnityEngine;

public class BezierCurveMaker : MonoBehaviour
{
    public Interpolate.EaseType easeType;
    public bool drawGizmo = true;
    public Vector3 startPos = Vector3.zero;
    public Vector3[] controlPos = { new Vector3(1, 0, 0), new Vector3(1, 1, 0) };
    public Vector3 endPos = new Vector3(0, 1, 0);
    public int samplingCount = 100;

    private List<Vector3> _posList = new List<Vector3>();
}
