/*
 * Sets the unit model's animation speed when played and completes immediately, so no update is
 * needed.
 */
using UnityEngine;

public class AI_Set_UnitAnimSpeed : AI_Base {

	public float unitAnimSpeed;

	public override void Init (DynamicUnit dynamicUnit)
	{
		base.Init (dynamicUnit);
	}

	public override void PlayAI()
	{
		base.PlayAI();

		if(_unit != null)
		{
			ModelProperty modelProperty = _unit.GetModelProperty();
			if(modelProperty)
			{
				modelProperty.SetUnitAnimSpeed(unitAnimSpeed);
			}
		}


		SetCompleteAI();
	}
}
