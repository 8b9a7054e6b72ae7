/*
 * Makes a mesh jitter by blending each vertex from a source position toward a random target near
 * its original position. animCurve gives the blend factor over time. Once more than refreshTime
 * has passed, the current blended positions become the new sources and fresh targets are drawn.
 * The motion therefore continues from where it is without jumping.
 */
using UnityEngine;

public class TurbulenceVertex : MonoBehaviour
{
    public AnimationCurve animCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
    public float refreshTime;
    public float randomForceScale = 1f;
    Vector3 _randomVec;

    private Vector3[] _verticesOrgin;
    private Vector3[] _verticesSrc;
    private Vector3[] _verticesDest;

    Mesh _mesh;
    float _time;
    float _currentRefreshTime;

    void Awake()
    {
        _time = 0f;

        _mesh = GetComponent<MeshFilter>().mesh;
        _verticesOrgin = new Vector3[_mesh.vertices.Length];
        _verticesSrc = new Vector3[_mesh.vertices.Length];
        _verticesDest = new Vector3[_mesh.vertices.Length];

        for (int i = 0; i < _mesh.vertices.Length; i++)
        {

            _verticesOrgin[i] = _mesh.vertices[i];
            _verticesSrc[i] = _mesh.vertices[i];
            // Targets lie within randomForceScale of the original vertex rather than the current
            // one, so the shape does not drift away over time.
            _verticesDest[i] = _verticesOrgin[i] + Random.insideUnitSphere * randomForceScale;
        }
    }
    void Update()
    {
        Vector3[] verticesResult = new Vector3[_verticesOrgin.Length];

        float aniValue = animCurve.Evaluate(_time);

        for (int i = 0; i < verticesResult.Length; i++)
        {
            verticesResult[i] = Vector3.Lerp(_verticesSrc[i], _verticesDest[i], aniValue);
        }

        if (_currentRefreshTime > refreshTime)
        {
            for (int i = 0; i < _mesh.vertices.Length; i++)
            {
                _verticesSrc[i] = verticesResult[i];
                _verticesDest[i] = _verticesOrgin[i] + Random.insideUnitSphere * randomForceScale;
            }

            _currentRefreshTime = 0f;
            _time = 0f;
        }

        // Bounds are recalculated so that culling follows the displaced vertices.
        _mesh.vertices = verticesResult;
        _mesh.RecalculateBounds();
        _time += TimeManager.GetDeltaTime();
        _currentRefreshTime += TimeManager.GetDeltaTime();
    }
}
