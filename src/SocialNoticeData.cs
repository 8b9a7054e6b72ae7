/// <summary>
/// Parses one social-notice row into an id and a text string; the textid cell is looked up right
/// away in the game text handler, and the textlink column is skipped.
/// </summary>
public class SocialNoticeData : BaseData
{
    public string text;

    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        int headerLength = headers.Length;
        for (int i = 0; i < headerLength; i++)
        {
            switch (headers[i])
            {
                case "id": id = int.Parse(inputData[i]); break;
                case "textlink": break; // do nothing
                case "textid": text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(int.Parse(inputData[i])); break;
            }
        }
        return true;
    }
}
