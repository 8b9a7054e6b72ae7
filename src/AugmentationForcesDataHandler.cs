/*
 * Parses rows straight into a list of min, max and probability entries, keeping file order, and
 * serves them by position.
 */
using System.Collections.Generic;

/// <summary>
/// // 병력 증강 퀘스트 엔드 컨텐츠 데이터에 대한 핸들러 입니다.
/// </summary>
public class AugmentationForcesDataHandler : DataHandlerBase
{
    // 병력 증강 퀘스트 엔드 컨텐츠 리스트 핸들러
    List<AugmentationForcesData> augmentationForcesData = new List<AugmentationForcesData>();

    ////Constructor//////////////////////////////////////////////////////////
    public AugmentationForcesDataHandler(EDataType dataType, string filePath) : base(dataType, filePath, false)
    {
    }

    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        AugmentationForcesData data = new AugmentationForcesData();

        // Starting at -1 lets each pre-increment read columns 0, 1 and 2 in turn; header names are
        // never consulted.
        int index = -1;

        data.min = int.Parse(inputData[++index]);
        data.max = int.Parse(inputData[++index]);
        data.probability = int.Parse(inputData[++index]);

        augmentationForcesData.Add(data);

        return true;
    }
    ////Public Methods///////////////////////////////////////////////////////
    public int GetCount()
    {
        return augmentationForcesData.Count;
    }

    public AugmentationForcesData GetAugmentationForcesData(int id)
    {
        return null;
    }

    public AugmentationForcesData GetAugmentationForcesDataByIndex(int index)
    {
        // An index outside the list makes List throw ArgumentOutOfRangeException.
        return augmentationForcesData[index];
    }
}
