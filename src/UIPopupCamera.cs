/*
 * Keeps the popup camera on while any caller holds it. Active counts a caller in and shows the
 * camera, and Deactive counts one out. Once the count reaches zero, the object hides after
 * disableTime seconds unless it is reactivated.
 */
using UnityEngine;

public class UIPopupCamera : MonoBehaviour
{
	public int count = 0;
	public bool useUpdate = false;
	public float elaspeTime = 0;
	public float disableTime = 5f;
	public void Active( )
	{
		count++;
		
		// A new Active call cancels any pending timed hide.
		useUpdate = false;
		if( gameObject.activeSelf == false )
		{
			gameObject.SetActive( true );
		}
	}

	public void Deactive()
	{
		count = ProjectA.Util.MinusToZero(count - 1);
		if( count <= 0 )
		{
			useUpdate = true;
			elaspeTime = 0f;
		}
	}
	
	private void Update()
	{
		if( useUpdate == false )
			return;
		
		elaspeTime += Time.deltaTime;
		if( elaspeTime > disableTime )
		{
			useUpdate = false;
			gameObject.SetActive( false );
		}
	}
}
