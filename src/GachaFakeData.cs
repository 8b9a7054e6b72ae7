/*
 * Declares a probability tier enum and a plain struct that groups gacha identifiers, item data and
 * a list of gacha entries.
 */
using UnityEngine;
using System.Collections.Generic;

#region Data Struct ---------------------------------
public enum GachaProbabilityType
{
	Legend = 0,
	Rare = 1,
	Etc = 2
}

#endregion

public struct GachaFakeData
{
	public int id;
	public GachaType gachaType;

	public int groupID;
	public int itemID;
	public ItemData itemData;
	/// <summary>
	/// Copies of the struct share this one list reference, and it is null until assigned.
	/// </summary>
	public List<GachaData> gachaList;
}
