/*
 * Keeps stage difficulties as a flat list of theme, stage and difficulty triples. The handler
 * parses rows by position and ignores headers, so the first three columns must be theme id, stage
 * id and difficulty in that order; each parsed row is appended. GetDifficulty scans for the first
 * matching pair and returns 0 when none matches.
 */
using System.Collections.Generic;

class StageDifficultyData
{
    public int themeID;
    public int stageID;
    public int difficulty;

    public StageDifficultyData() { }
}

public class StageDifficultyDataHandler : DataHandlerBase
{
    public delegate void Parser(string[] headers, string[] inputData, int lineCount);

    public const string FileName = "StageDifficulty";
    public const string FileExt = ".csv";

    private List<StageDifficultyData> difficultyArray = new List<StageDifficultyData>();

    public StageDifficultyDataHandler(EDataType dataType, string filePath)
        :base(dataType, filePath, false) { }

    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        StageDifficultyData newData = new StageDifficultyData();
        newData.themeID = int.Parse(inputData[0]);
        newData.stageID = int.Parse(inputData[1]);
        newData.difficulty = int.Parse(inputData[2]);

        difficultyArray.Add(newData);
        return true;
    }

    public int GetCount()
    {
        return difficultyArray.Count;
    }

    public int GetDifficulty(int themeID, int stageID)
    {
        for (int dataIndex = 0; dataIndex < difficultyArray.Count; dataIndex++)
        {
            StageDifficultyData data = difficultyArray[dataIndex];
            // If a theme and stage pair appears twice, the earlier row wins.
            if (themeID == data.themeID && stageID == data.stageID)
            {
                return data.difficulty;
            }
        }
        return 0;
    }
}
