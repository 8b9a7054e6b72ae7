/*
 * Moves the transform over duration seconds. Z comes from the cubic Bezier through p0-p3, while x
 * and y ease (EaseOutQuad) straight from p0 toward p3; after duration it keeps the end point.
 */
using UnityEngine;

public class BezierTransformPos : MonoBehaviourExtend 
{
	Bezier _bezier;

	public Vector3 p0;
	public Vector3 p1;
	public Vector3 p2;
	public Vector3 p3;
	public Vector3 moveP1;
	public Vector3 moveP2;

	public float duration;
	private float elapsedTime;

	Interpolate.Function ease;

	void Start()
	{
		_bezier = new Bezier( p0, p1, p2, p3 );

		elapsedTime = 0;

		// For p0=(1,2,5) and p3=(4,6,9), moveP1 ends as (1,2,0) and moveP2 as the offset (3,4,0).
		moveP1 = p0;
		moveP1.z = 0;
		moveP2 = p3;
		moveP2.z = 0;
		moveP2 = moveP2 - moveP1;
		ease = Interpolate.Ease( Interpolate.EaseType.EaseOutQuad );
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( elapsedTime < duration )
		{
			Vector3 temp = _bezier.GetPointAtTime( elapsedTime / duration );
			Vector3 tempPos = Interpolate.Ease( ease, moveP1, moveP2, elapsedTime, duration );
			// Only z is kept from the Bezier point; x and y come from the eased line.
			temp.x = tempPos.x;
			temp.y = tempPos.y;
			trans.position = temp;
		}
		else
		{
			Vector3 temp = _bezier.GetPointAtTime( 1 );
			Vector3 tempPos = Interpolate.Ease( ease, moveP1, moveP2, duration, duration );
			temp.x = tempPos.x;
			temp.y = tempPos.y;
			trans.position = temp;
		}
		// Time keeps growing after the end, and the else branch pins both inputs at their final
		// values.
		elapsedTime += TimeManager.GetDeltaTime();
	}
}
