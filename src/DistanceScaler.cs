/*
 * Scales the object uniformly from startScale toward destScale in proportion to how much of its
 * starting distance to destPos it has covered. Init must run after the object is placed, because
 * it records that starting distance.
 */
using UnityEngine;

public class DistanceScaler : MonoBehaviour
{
    public Vector3 destPos;
    public float startScale;
    public float destScale;
    float _distance;
    float _scaleDiff;

    public void Init()
    {
        _distance = Vector3.Distance(gameObject.transform.position, destPos);
        _scaleDiff = destScale - startScale;
        
        gameObject.transform.localScale = new Vector3(startScale, startScale, startScale);
    }

    void Update()
    {
        if (0 == _distance)
        {
            return;
        }

        var currentDistance = Vector3.Distance(gameObject.transform.position, destPos);

        // This is the fraction covered. For example, starting 10 away and now 4 away gives 0.6 and
        // a scale 60% of the way to destScale.
        var currentPer = 1f - (currentDistance / _distance);

        var currentScale = currentPer * _scaleDiff + startScale;

        gameObject.transform.localScale = new Vector3(currentScale, currentScale, currentScale);
    }
}
