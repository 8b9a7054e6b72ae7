/*
 * Serializable pairing of a material slot index with a previous and a current material.
 */
using UnityEngine;

[System.Serializable]
public class ShaderUsingMaterial
{
	public int materialOrder;
	public Material previousMaterial;
	public Material currentMaterial;
}
