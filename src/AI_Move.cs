/*
 * Holds a time and a destination, but its update does nothing.
 */
using UnityEngine;

public class AI_Move : AI_Animation {

	public float time;
	public Vector3 destPos;

	public override void PlayAI () {
		base.PlayAI();
	}

	public override void UpdateAI(float deltaTime) {

	}
}
