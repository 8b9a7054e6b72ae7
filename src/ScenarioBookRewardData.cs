/// <summary>
/// Parses one scenario-book reward row into theme, required star count, item id and count. Any
/// header outside the five known names makes it return false at once, leaving later columns unread.
/// </summary>
public class ScenarioBookRewardData : BaseData
{
	public int themeId;
	public int condStarCount;
	public int itemId;
	public int itemCount;

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		for(int i = 0; i < headers.Length; i++)
		{
			switch(headers[i])
			{
				case "id": id = int.Parse(inputData[i]); break;
				case "theme": themeId = int.Parse(inputData[i]); break;
				case "rewardcondition": condStarCount = int.Parse(inputData[i]); break;
				case "itemid": itemId = int.Parse(inputData[i]); break;
				case "count": itemCount = int.Parse(inputData[i]); break;
				default: return false;
			}
		}
		return true;
	}
}
