/// <summary>
/// Parses notice rows into PublicNoticeData, resolving the text through the text table from the
/// textid column. PublicNoticeDataHandler returns a notice or its text by id, with an overload that
/// fills {0}-style placeholders through string.Format when arguments are given. The mode column is
/// compared case-insensitively with "Scenario", which sets ScenarioLobby; any other value leaves
/// mode at its default. An unknown id yields an empty string.
/// </summary>
public class PublicNoticeData : BaseData
{
    public GameModeType mode;
    public string text;

    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        for (int i = 0; i < headers.Length; ++i)
        {
            switch (headers[i])
            {
                case "id":
                    id = int.Parse(inputData[i]);
                    break;
                case "mode":
                    string modeEnumName = inputData[i];
                    if (string.Compare("Scenario", modeEnumName, true) == 0)
                    {
                        mode = GameModeType.ScenarioLobby;
                    }
                    break;
                case "textlink":
                    break;
				case "textid":
					text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(int.Parse(inputData[i]));
					break;
			}
        }
        return true;
    }
}

public class PublicNoticeDataHandler : GenericDataHandler<PublicNoticeData>
{
    public PublicNoticeDataHandler(EDataType dataType, string filePath) : base(dataType, filePath) { }

    public PublicNoticeData GetPublicNoticeData(int id)
    {
        return GetData(id);
    }

    public string GetText(int id)
    {
        PublicNoticeData data = GetData(id);
        if (data == null)
            return string.Empty;

        return data.text;
    }

    // Text ID에서 포맷에 사용된 {0},{1} 형식을 args에 넣어주면 계산됩니다.
    public string GetText(int id, params object[] args)
    {
        PublicNoticeData data = GetData(id);
        if (data == null)
            return string.Empty;

        if (args.Length <= 0)
            return data.text;

        return string.Format(data.text, args);
    }
}
