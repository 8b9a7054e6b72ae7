/*
 * Parses one stage-layout row into fixed slots: title positions and seal sides for six stages,
 * plus sprite names and positions for five ways. Each header is routed by the switch. getIndex
 * strips the header's fixed text to get a zero-based slot, and a setter then checks that slot and
 * fills it. Headers not in the switch are ignored.
 */
using LitJson;
using System;
using System.Globalization;
using UnityEngine;

public class ArrangeStageData : BaseData
{
    /// <summary>
    /// These sizes fix the array lengths and are the upper bounds every setter checks slot numbers
    /// against.
    /// </summary>
    private const int StageCount = 6;
    private const int WayCount = 5;
    
    public Vector2[] spotTitlePosArray;
    public bool[] spotSealLeftPosArray;
    public string[] waySpriteNameArray;
    public Vector2[] wayPosArray;
    

    public ArrangeStageData()
    {
    }


    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        // Arrays are rebuilt on every parse, so any slot whose column is missing keeps its
        // default: zero vector, false, or null.
        spotTitlePosArray = new Vector2[StageCount];
        spotSealLeftPosArray = new bool[StageCount];
        waySpriteNameArray = new string[WayCount];
        wayPosArray = new Vector2[WayCount];

        for (int i = 0; i < headers.Length; i++)
        {
            switch (headers[i])
            {
                case "id":
                    id = int.Parse(inputData[i]); break;
                // 스팟 타이틀 위치값
                case "stage1_spottitlepos":
                case "stage2_spottitlepos":
                case "stage3_spottitlepos":
                case "stage4_spottitlepos":
                case "stage5_spottitlepos":
                case "stage6_spottitlepos":
                    {
                        // For example, "stage3_spottitlepos" loses "stage", then "_spottitlepos",
                        // leaving "3", which becomes slot 2.
                        int stageNumber = getIndex(headers[i], "stage", "_spottitlepos");
                        setSpotTitlePosData(stageNumber, inputData[i]);
                        break;
                    }
                // 스팟 봉인물 위치 (좌,우)
                case "stage1_sealposition":
                case "stage2_sealposition":
                case "stage3_sealposition":
                case "stage4_sealposition":
                case "stage5_sealposition":
                case "stage6_sealposition":
                    {
                        int stageNumber = getIndex(headers[i], "stage", "_sealposition");
                        setSpotSealPosData(stageNumber, inputData[i]);
                        break;
                    }
                // 경로 스프라이트 이름
                case "way1":
                case "way2":
                case "way3":
                case "way4":
                case "way5":
                    {
                        // "way4" becomes "4", giving slot 3; "way4pos" reaches its own case, where
                        // "pos" is also stripped.
                        int wayNumber = getIndex(headers[i], "way");
                        setWaySpriteNameData(wayNumber, inputData[i]);
                        break;
                    }
                // 경로 스프라이트 위치
                case "way1pos":
                case "way2pos":
                case "way3pos":
                case "way4pos":
                case "way5pos":
                    {
                        int wayNumber = getIndex(headers[i], "way", "pos");
                        setWayPosData(wayNumber, inputData[i]);
                        break;
                    }
            }
        }
        return true;
    }

    /// <summary>
    /// Removes every occurrence of each given string in order, then parses what remains as a
    /// one-based number. A leftover that is not an integer makes int.Parse throw.
    /// </summary>
    private int getIndex(string header, params string[] replaceStrings)
    {
        string replacingString = header;
        for(int i = 0; i < replaceStrings.Length; i++)
        {
            replacingString = replacingString.Replace(replaceStrings[i], string.Empty);
        }
        return int.Parse(replacingString) - 1;
    }

    // 스팟 타이틀 Pos 데이터 세팅
    private void setSpotTitlePosData(int stageNumber, string data)
    {
        // A slot outside 0..5 or a cell of exactly "0" aborts the parse with an exception.
        if (stageNumber < 0 || stageNumber >= StageCount || data.Equals("0"))
        {
            throw new Exception("ArrangeStageData Parsing Error");
        }
        else if (data.IndexOf(';') != -1)
        {
            // A value like "12.5;-3" becomes (12.5, -3); the invariant culture keeps '.' as the
            // decimal point on any device locale.
            string[] stringData = data.Split(';');
            spotTitlePosArray[stageNumber] = new Vector2(float.Parse(stringData[0], CultureInfo.InvariantCulture), float.Parse(stringData[1], CultureInfo.InvariantCulture));
        }
        else
        {
            // Any non-"0" value without a semicolon falls back to the origin instead of failing.
            spotTitlePosArray[stageNumber] = Vector2.zero;
        }
    }

    // 스팟 봉인물 Pos 데이터 세팅
    private void setSpotSealPosData(int stageNumber, string data)
    {
        if (stageNumber < 0 || stageNumber >= StageCount || data.Equals("0"))
        {
            throw new Exception("ArrangeStageData Parsing Error");
        }
        // Only the exact, case-sensitive text "Left" sets true; every other value counts as the
        // right side.
        spotSealLeftPosArray[stageNumber] = (data.Equals("Left"))? true: false;
    }

    // 경로 스프라이트 이름 세팅
    private void setWaySpriteNameData(int wayNumber, string data)
    {
        if (wayNumber < 0 || wayNumber >= WayCount || data.Equals("0"))
        {
            throw new Exception("ArrangeStageData Parsing Error");
        }
        // The sprite name is stored as given, with no trimming or check beyond rejecting "0".
        waySpriteNameArray[wayNumber] = data;
    }

    // 경로 스프라이트 위치값 세팅
    private void setWayPosData(int wayNumber, string data)
    {
        if (wayNumber < 0 || wayNumber >= WayCount || data.Equals("0"))
        {
            throw new Exception("ArrangeStageData Parsing Error");
        }

        else if (data.IndexOf(';') != -1)
        {
            string[] stringData = data.Split(';');
            wayPosArray[wayNumber] = new Vector2(float.Parse(stringData[0], CultureInfo.InvariantCulture), float.Parse(stringData[1], CultureInfo.InvariantCulture));
        }
        else
        {
            wayPosArray[wayNumber] = Vector2.zero;
        }
    }

}
