/// <summary>
/// Reads loading tip rows by header name, keeping the id, two image names and a text id, and
/// ignoring other columns such as textlink. LoadingTipDataHandler returns a tip by id or a random
/// one. The random pick draws an integer in [0, count) and adds one, so with 12 rows it asks for an
/// id from 1 to 12. That means ids have to run consecutively from 1.
/// </summary>
public class LoadingTipData : BaseData
{
    public string jpnImage;
    public string globalImage;
    public int textid;

    private static readonly string Header = "id\tjpn_image\tglobal_image\ttextlink\ttextid";
    private static readonly string[] Headers = Header.Split('\t');

    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        for (int j = 0; j < headers.Length; ++j)
        {
            switch (headers[j])
            {
                case "id":
                    id = int.Parse(inputData[j]);
                    break;
                case "jpn_image":
                    jpnImage = inputData[j];
                    break;
                case "global_image":
                    globalImage = inputData[j];
                    break;
                case "textid":
                    textid = int.Parse(inputData[j]);
                    break;
                default:
                    break;
            }
        }

        return true;
    }
}

public class LoadingTipDataHandler : GenericDataHandler<LoadingTipData>
{
    public LoadingTipDataHandler(EDataType dataType, string filePath) : base(dataType, filePath) { }

    public LoadingTipData GetLoadingTipData(int id)
    {
        return GetData(id);
    }

    public LoadingTipData GetRandomLoadingTipData()
    {
        int index = UnityEngine.Random.Range(0, GetCount()) + 1;

        return GetLoadingTipData(index);
    }
}
