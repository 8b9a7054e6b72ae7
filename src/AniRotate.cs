using UnityEngine;

public class AniRotate : TriggerBehaviour
{
    public Vector3 RotateSpeed;

    // Update is called once per frame
    protected virtual void Update()
    {
        // RotateSpeed is in degrees per second on each axis, scaled by frame time.
        trans.Rotate( RotateSpeed.x * Time.deltaTime, RotateSpeed.y * Time.deltaTime, RotateSpeed.z * Time.deltaTime );
    }
}
