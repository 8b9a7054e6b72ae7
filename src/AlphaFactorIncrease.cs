/*
 * Raises the shader float "_AlphaFactor" after a delay. Each Update first counts the delay down,
 * then adds alphaSpeed times delta time and clamps at alphaTo, which disables the component. It
 * writes to targetMaterial, or else to every material in targetMaterialArray.
 */
using UnityEngine;

public class AlphaFactorIncrease : MonoBehaviour 
{
	public float alphaSpeed;
	public float alphaTo;
	
	public Material targetMaterial;
	public Material[] targetMaterialArray;

	public float alpha;

	public float delay;
	
	void OnEnable()
	{
		if (null != targetMaterial)
			targetMaterial.SetFloat("_AlphaFactor", 0.0f);
	}

	void Update()
	{
		if (0.0f < delay)
		{
			delay -= TimeManager.GetDeltaTime();
			return;
		}

		if (1.0f <= alpha)
		{
			return;
		}
		
		alpha += alphaSpeed * TimeManager.GetDeltaTime();

		if (alphaTo <= alpha)
		{
			alpha = alphaTo;
			this.enabled = false;
		}

		if (null != targetMaterial)
			targetMaterial.SetFloat("_AlphaFactor", alpha);

		else
		{
			foreach (Material targetMaterial in targetMaterialArray)
				targetMaterial.SetFloat("_AlphaFactor", alpha);
		}
	}
}
