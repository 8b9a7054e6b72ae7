/*
 * Holds per-stage 2D physics settings and copies them onto a player. SettingPlayer pushes friction
 * and bounciness into each collider entry of the player's Physics2DProperty. It then sets mass,
 * drag, angular drag, gravity scale and rotation locking on the player's Rigidbody2D, adding one
 * if absent. Clone uses the copy constructor, which copies every field.
 */
using UnityEngine;

[System.Serializable]
public class StageBattleVariable
{
	public float friction;
	public float bounciness;
	public float mass;
	public float drag;
	public float angularDrag;
	public float gravityScale;
	public bool fixedAngle;

	public StageBattleVariable()
	{
		this.friction = 0.05f;
		this.bounciness = 0.4f;
		this.mass = 1.0f;
		this.drag = 0.0f;
		this.angularDrag = 0.05f;
		this.gravityScale = 1.0f;
		this.fixedAngle = false;
	}
	
	public StageBattleVariable( StageBattleVariable stageBattle)
	{
		this.friction = stageBattle.friction;
		this.bounciness = stageBattle.bounciness;
		this.mass = stageBattle.mass;
		this.drag = stageBattle.drag;
		this.angularDrag = stageBattle.angularDrag;
		this.gravityScale = stageBattle.gravityScale;
		this.fixedAngle = stageBattle.fixedAngle;
	}

	public StageBattleVariable Clone()
	{
		return new StageBattleVariable(this);
	}

	public void SettingPlayer(Player playerScript)
	{
		// Phys2D
		Physics2DProperty physics2DProperty = playerScript.GetPhysics2DProperty();
		// Players without a Physics2DProperty keep their collider materials, but the rigidbody
		// values below are still applied.
		if (physics2DProperty)
		{
			foreach (Physics2DParts physics2DParts in physics2DProperty.physics2DParts)
			{
				for (int i = 0; i < physics2DParts.collider2DExtends.Length; i++)
				{
					Collider2DExtend collider2DExtend = physics2DParts.collider2DExtends[i];
					collider2DExtend.isSetting = true;
					collider2DExtend.friction = friction;
					collider2DExtend.bounciness = bounciness;
					physics2DProperty.SetupPhysicsMaterial2D(collider2DExtend.collider2D, collider2DExtend.isSetting, collider2DExtend.friction, collider2DExtend.bounciness, collider2DExtend.initDisable);
				}
			}
		}

		// RigidBody2D
		Rigidbody2D rigid2D = playerScript.GetComponent<Rigidbody2D>();
		// Adding the component when it is missing guarantees the rigidbody settings have a target.
		if (!rigid2D)
			rigid2D = playerScript.gameObject.AddComponent<Rigidbody2D>();
		
		rigid2D.mass = mass;
		rigid2D.drag = drag;
		rigid2D.angularDrag = angularDrag;
		rigid2D.gravityScale = gravityScale;
		rigid2D.fixedAngle = fixedAngle;
	}
}
