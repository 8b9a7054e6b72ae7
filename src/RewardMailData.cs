/// <summary>
/// Parses one reward-mail row by matching each header exactly and filling the matching field;
/// unknown headers are skipped. The type and condition columns must name enum members or Enum.Parse
/// throws. rewardtextid is resolved at once through the game data manager's text handler, so text
/// data has to be loaded before this table.
/// </summary>
public class RewardMailData : BaseData
{
    public RewardMailType type;
    public int value;
    /// <summary>
    /// Holds the resolved text, not the text id read from the rewardtextid column.
    /// </summary>
    public string rewardText2;
    public RewardConditionType conditionType;
    public int conditionValue;
    public int time;
    public string btnImage;

    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        int headerLength = headers.Length;
        for (int i = 0; i < headerLength; i++)
        {
            switch (headers[i])
            {
                case "id": id = int.Parse(inputData[i]); break;
                case "type": type = (RewardMailType)System.Enum.Parse(typeof(RewardMailType), inputData[i]); break;
                case "value": value = int.Parse(inputData[i]); break;
                case "rewardtextid": rewardText2 = Singleton<GameDataManager>.Instance.textDataHandler.GetText(int.Parse(inputData[i])); break;
                case "conditiontype": conditionType = (RewardConditionType)System.Enum.Parse(typeof(RewardConditionType), inputData[i]); break;
                case "conditionvalue": conditionValue = int.Parse(inputData[i]); break;
                case "time": time = int.Parse(inputData[i]); break;
                case "btn_image": btnImage = inputData[i]; break;
            }
        }
        return true;
    }
}
