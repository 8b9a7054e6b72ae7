/*
 * One CSV row of the grade icon table, mapping a cost to an icon name. CSV_Parser indexes the row
 * by lower-cased header, reads cost and gradeicon, and uses cost as the record id.
 */
using System.Collections.Generic;

public class DefUnitGradeIconData : BaseData
{
	public int cost;
	public string icon;
	
	public static Dictionary<int,Dictionary<int,DefUnitData>> costDict =new Dictionary<int,Dictionary<int,DefUnitData>>();
	
	public DefUnitGradeIconData() { }

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
		// Lower-casing lets column names match whatever their case; inputData needs at least as
		// many entries as headers.
		for(int i=0;i<headers.Length;++i){
			dic[headers[i].ToLower()] = inputData[i];
		}

        dic.TryParse("cost", ref cost);
		dic.TryParse("gradeicon", ref icon);

        // set auto num.
        this.id = this.cost;

		return true;
	}
}
