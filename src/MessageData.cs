/*
 * Parses message rows into MessageData and serves them by id through MessageDataHandler,
 * optionally formatting them with arguments. A row's text comes from a text or description column,
 * or from a column whose header is a known language tag in lower case. Later matching columns
 * overwrite earlier ones.
 */
using System;

public class MessageData : BaseData
{
    public const int ePURCHASE_FAIL = 550;
    public int type;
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
                case "type":
                    type = int.Parse(inputData[i]);
                    break;
                case "text":
				case "description":
                    text = inputData[i];
                    break;
                default:
                    // Language ids are taken as 1 to GetCount(), so the language table must be
                    // loaded first with consecutive ids from 1; an id with no entry gives null,
                    // and data.tag then throws.
                    for (int j = 0, jend = Singleton<LocalizeManager>.Instance.languageDataHandler.GetCount(); j < jend; ++j)
                    {
                        LanguageData data = Singleton<LocalizeManager>.Instance.languageDataHandler.GetLanguageData(j + 1);
                        if (data.tag.ToLower().Equals(headers[i]))
                        {
                            text = inputData[i];
                            break;
                        }
                    }
                    break;
            }
        }

        // Turns a literal backslash-n from the sheet into a real newline. text must have been set
        // by some column, or Replace throws on null.
        text = text.Replace("\\n", "\n");

        return true;
    }
}

public class MessageDataHandler : GenericDataHandler<MessageData>
{
    public enum MessageType
    {
        Ok,
        YesNo,
        LightText,
        Tooltip,
        ToastPopup,
    }

    //LOBBY 및 GAME MESSAGE를 출력시 MESSAGE 기본코드 테이블에 저장된 결과가 아닌 Excel에 저장된 원본을 참고하기 위한 것입니다.
    public const string MessageHeaderString = "MID_";

    public MessageDataHandler(EDataType dataType, string filePath) : base(dataType, filePath, false) { }

    public MessageData GetMessageDataByIndex(int index)
    {
        return GetDataByIndex(index);
    }

    public MessageData GetMessageData(int id)
    {
        return GetData(id);
    }

    public string GetMessage(int id)
    {
        MessageData data = GetData(id);
        if (data == null)
            return string.Empty;

        return data.text;
    }

    // MessageID에서 포맷에 사용된 {0},{1} 형식을 args에 넣어주면 계산됩니다.
    public string GetMessage(int id, params object[] args)
    {
        MessageData data = GetData(id);
        if (data == null)
            return string.Empty;

        // With no args the text is returned as stored, so braces in it are not treated as format
        // items.
        if (args.Length <= 0)
            return data.text;

        // For example, "Got {0} gold" with args 50 gives "Got 50 gold"; a placeholder with no
        // matching argument throws FormatException.
        return string.Format(data.text, args);
    }


	public  bool IsMessageHeader(string text)
	{
		if (text.StartsWith(MessageHeaderString) == true)
		{
			return true;
		}

		return false;
	}

	public string GetMessageByHeader(string textId)
	{
		// For example, "MID_12" has its prefix stripped and parses to 12. A non-numeric remainder
		// throws FormatException, and an unknown id returns an empty string.
		int id = int.Parse(textId.Substring(MessageHeaderString.Length));
		MessageData data = GetMessageData(id);

		if (data == null)
		{
			return string.Empty;
		}

		return data.text;
	}

}
