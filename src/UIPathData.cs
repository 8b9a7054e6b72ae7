/*
 * Serializable pairing of a UI name with its path.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UIPathData
{
	public string uiName;
	public string uiPath;
}
