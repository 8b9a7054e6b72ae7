/*
 * Parses one item-table row into ItemData, on top of the columns BuffData's parser reads from the
 * same row. Names and explanations are resolved through the text table while parsing, so that
 * table must be loaded first. IsDefenseUnit identifies defense item boxes that carry exactly one
 * unit id.
 */
using System;
using UnityEngine;
using System.Globalization;

public class ItemData : BuffData
{
    public string name;
    public string explanation;
    public ItemModeType mode;
    public uint disableKey;
    public ItemMethodType method;
    public ItemType type;
    public string typeVal1;
    public string typeVal2;
	public DefUnitType defUnitType;
    public int[] typeVal2Array;
    public int typeVal3;
    public int max;
    public float effectivetime;

    public override int GetId()
    {
        return id;
    }

    public override string GetName()
    {
        return name;
    }

    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        // BuffData reads its own columns from the same row before the item columns below.
        base.CSV_Parser(headers, inputData, lineCount);

        for (int i = 0; i < headers.Length; ++i)
        {
            switch (headers[i])
            {
                case "id":
                    id = int.Parse(inputData[i]);
                    break;
                // namelink is recognized but ignored; the name comes from nameid through the text
                // table.
                case "namelink":
                    break;
				case "nameid":
					name = Singleton<GameDataManager>.Instance.textDataHandler.GetText(int.Parse(inputData[i]));
					break;
                case "mode":
                    // Enum.Parse throws on an unknown name, so a bad mode, method or type value
                    // aborts this row, unlike FriendMailData's IsDefined check.
                    mode = (ItemModeType)Enum.Parse(typeof(ItemModeType), inputData[i]);
                    break;
                case "disablekey":
                    disableKey = uint.Parse(inputData[i]);
                    break;
                case "method":
                    method = (ItemMethodType)Enum.Parse(typeof(ItemMethodType), inputData[i]);
                    break;
                case "type":
                    type = (ItemType)Enum.Parse(typeof(ItemType), inputData[i]);
                    break;
                case "type_val1":
                    typeVal1 = inputData[i];
                    break;
                case "type_val2":
                    // A semicolon list such as "101;102" becomes {101, 102}; an empty cell splits
                    // to one empty string, and int.Parse throws on it.
                    string[] strArray = inputData[i].Split(';');
                    typeVal2Array = new int[strArray.Length];
                    for (int j = 0; j < strArray.Length; ++j)
                    {
                        typeVal2Array[j] = int.Parse(strArray[j]);
                    }
                    break;
                case "type_val3":
                    typeVal3 = int.Parse(inputData[i]);
                    break;
                case "max":
                    max = int.Parse(inputData[i]);
                    break;
                case "effectivetime":
                    // Invariant culture keeps "1.5" parsing as 1.5 whatever the device locale is.
                    effectivetime = float.Parse(inputData[i], CultureInfo.InvariantCulture);
                    break;
				case "explanationid":
					explanation = Singleton<GameDataManager>.Instance.textDataHandler.GetText(int.Parse(inputData[i]));
					break;
			}
        }

		// Runs after the loop, so it works whichever column comes first. For defense boxes,
		// typeVal1 must name a DefUnitType member, or Enum.Parse throws.
		if (type == ItemType.DefItemBox || type == ItemType.DefRandomItemBox)
		{
			defUnitType = (DefUnitType)Enum.Parse(typeof(DefUnitType), typeVal1);
		}

		buffConationerType = BuffContainerType.ItemBuffContainer;
        return true;
    }

    public bool IsDefenseUnit()
    {
        if (mode != ItemModeType.Defense)
            return false;

        if (type != ItemType.DefItemBox)
            return false;

        // Exactly one unit id is required; FindDefUnitIDByItemID and GachaFakeGroup read that
        // single element after this check.
        if (typeVal2Array.IsNullOrEmpty() || typeVal2Array.Length != 1)
            return false;

        return true;
    }
}
