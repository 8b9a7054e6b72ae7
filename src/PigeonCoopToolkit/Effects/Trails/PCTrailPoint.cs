/*
 * Stores one rendered trail point's position, forward direction and number; Update adds each frame
 * delta to its age, and the setters allow age and distance from start to be set directly.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	/// <summary>
	/// the point of the Trail that gets rendered
	/// </summary>
	public class PCTrailPoint
	{
		public Vector3 Forward;
		public Vector3 Position;
		public int PointNumber;
		private float _timeActive;
		private float _distance;

		public PCTrailPoint ()
		{
		}

		/// <summary>
		/// Virtual, so subclasses can extend per-frame behaviour; the base only accumulates age.
		/// </summary>
		public virtual void Update ( float deltaTime )
		{
			_timeActive += deltaTime;
		}

		public float TimeActive ()
		{
			return _timeActive;
		}

		public void SetTimeActive ( float time )
		{
			_timeActive = time;
		}

		public void SetDistanceFromStart ( float distance )
		{
			_distance = distance;
		}

		public float GetDistanceFromStart ()
		{
			return _distance;
		}
		
	}
}
