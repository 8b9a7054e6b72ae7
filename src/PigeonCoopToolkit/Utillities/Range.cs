/*
 * Serializable inclusive float interval.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Utillities
{
	[System.Serializable]
	public class Range 
	{
		public float Min;
		public float Max;
		
		public Range ()
		{
		}

		public bool  WithinRange ( float value )
		{
			// Both ends count; if Min exceeds Max, nothing is within range.
			return Min <= value && Max >= value;
		}
		
		
	}
}
