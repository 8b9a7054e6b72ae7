/*
 * Draws editor gizmo shapes: a circle approximated by straight chords around an axis, and a line
 * ending in a two-stroke arrowhead.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Utillities
{
	public static class GizmosExtra
	{
		

		public static void GizmosDrawCircle ( Vector3 position , Vector3 up , float size , int divisions )
		{
			// The radius is the length of up times size; the start vector is that vector turned 90
			// degrees about X.
			Vector3 from = Quaternion.Euler( 90 , 0 , 0 ) * ( up * size );

			
			// Each step turns by 360/divisions about up, so divisions 4 draws a square; zero or
			// negative draws nothing.
			for ( int i = 0 ; i < divisions ; i++ ) { 
				Vector3 to = Quaternion.AngleAxis( 360.0f / divisions , up ) * from;
				
				Gizmos.DrawLine ( position + from, position + to);
				
				from = to;
			}
		}
		
		public static void GizmosDrawArrow ( Vector3 from , Vector3 to , float arrowSize)
		{
			Gizmos.DrawLine ( from, to);
			
			//long vector
			Vector3 v = to - from;

			v = v.normalized * arrowSize;
			
			// The two head strokes point back from the tip, turned ±45 degrees about Z; from equal
			// to to gives zero-length strokes.
			Gizmos.DrawLine (to , to - (Quaternion.Euler(0,0,45) * v));
			Gizmos.DrawLine (to , to - (Quaternion.Euler(0,0,-45) * v));
		}

	
	}
}
