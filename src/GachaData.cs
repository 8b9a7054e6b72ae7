/*
 * Parses one gacha row by first mapping lowercased header names to their cell text, then reading
 * each field by key through TryParse helpers; the display name goes through the localize helper
 * from the namelink column.
 */
using System;
using System.Collections.Generic;

public class GachaData : BaseData
{
    public GachaType gachaType;
    public int groupID;
    public int itemID;
    public string name;
    public int probability;
    public int value;

    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        var dataDic = new Dictionary<string, string>();
        for (int i = 0; i < headers.Length; ++i)
        {
            // Lowercasing makes header lookup case-insensitive, and a repeated header keeps its
            // last cell.
            dataDic[headers[i].ToLower()] = inputData[i];
        }

        dataDic.TryParse("id", out id);
        dataDic.TryParse<string, GachaType>("gachatype", out gachaType);
        dataDic.TryParse("groupid", out groupID);
        dataDic.TryParse("itemid", out itemID);
        dataDic.TryParse("probability", out probability);
        dataDic.TryParse("value1", out value);
        dataDic.TryParse_Localize("namelink", out name);

        return true;
    }
}
