// ArrangeStageData 리스트 핸들러
public class ArrangeStageDataHandler : GenericDataHandler<ArrangeStageData>
{
    public ArrangeStageDataHandler(EDataType dataType, string filePath)
        : base(dataType, filePath, false)
    {
    }

    /// <summary>
    /// Fetches by position in the loaded list.
    /// </summary>
    public ArrangeStageData GetArrangeStageData(int index)
    {
        return GetDataByIndex(index);
    }

    /// <summary>
    /// Fetches by the row's id column, unlike the positional lookup above.
    /// </summary>
    public ArrangeStageData GetArrangeStageDataByID(int id)
    {
        return GetData(id);
    }
}
