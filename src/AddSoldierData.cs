/*
 * Turns one tab-separated row into an AddSoldier record whose order column also becomes its lookup
 * id.
 */
using UnityEngine;

/// <summary>
/// AddSoldier 데이터에 대한 클래스입니다.
/// </summary>
public class AddSoldierData : BaseData
{
    public int order;
    public int storeID;
    public int percent;

    private static readonly string Header = "order\tstoreid\tpercent";
    private static readonly string[] Headers = Header.Split(new char[] { '\t' });

    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        // Loops over the three known columns, not the incoming header count, so only the first
        // three incoming columns are matched by name; other names are skipped.
        for (int i = 0; i < Headers.Length; i++)
        {
            switch (headers[i])
            {
                case "order": id = order = int.Parse(inputData[i]); break;
                case "storeid": storeID = int.Parse(inputData[i]); break;
                case "percent": percent = int.Parse(inputData[i]); break;
            }
        }
        return true;
    }
}
