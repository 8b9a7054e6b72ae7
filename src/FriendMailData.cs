/*
 * Turns each friend-mail CSV row into a FriendMailData by matching header names, and
 * FriendMailDataHandler returns those rows by position or by id through its generic base.
 */
using System;

public class FriendMailData : BaseData
{
    public FriendMailType type;
    public int value;
    public int time;
    public string btnImage;

    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        // Columns with headers not listed below are ignored, so the column order in the file does
        // not matter.
        for (int i = 0; i < headers.Length; ++i)
        {
            switch (headers[i])
            {
                case "id":
                    id = int.Parse(inputData[i]);
                    break;
                case "type":
                    // A type name not defined in FriendMailType leaves type at its default instead
                    // of throwing, while the numeric columns throw on bad text through int.Parse.
                    if (Enum.IsDefined(typeof(FriendMailType), inputData[i]))
                        type = (FriendMailType)Enum.Parse(typeof(FriendMailType), inputData[i]);
                    break;
                case "value":
                    value = int.Parse(inputData[i]);
                    break;
                case "time":
                    time = int.Parse(inputData[i]);
                    break;
                case "btn_image":
                    btnImage = inputData[i];
                    break;
            }
        }
        return true;
    }
}

public class FriendMailDataHandler : GenericDataHandler<FriendMailData>
{
    public FriendMailDataHandler(EDataType dataType, string filePath) : base(dataType, filePath) { }

    public FriendMailData GetFriendMailDataByIndex(int index)
    {
        return GetDataByIndex(index);
    }

    public FriendMailData GetFreindMailData(int id)
    {
        return GetData(id);
    }
}
