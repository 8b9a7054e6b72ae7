/// <summary>
/// Looks up notice text by id, returning an empty string for unknown ids.
/// </summary>
public class SocialNoticeDataHandler : GenericDataHandler<SocialNoticeData>
{
    public SocialNoticeDataHandler(EDataType dataType, string filePath) : base( dataType, filePath, false)
    { }

    public string GetText(int id)
    {
        SocialNoticeData data = GetData(id);
        if (data == null)
            return string.Empty;

        return data.text;
    }

    public string GetText(int id, params object[] args)
    {
        SocialNoticeData data = GetData(id);
        if (data == null)
            return string.Empty;

        // With no format arguments the stored text is returned as is, so braces in it are never
        // treated as placeholders.
        if (args.Length <= 0)
            return data.text;

        return string.Format(data.text, args);
    }
}
