/*
 * Holds one theme's ID with its unlocked, cleared and unsealed flags.
 */
using UnityEngine;

public class ThemeUnlockData
{
	public int themeID;
	public bool unlocked;
	public bool cleared;
	public bool unsealed;
}
