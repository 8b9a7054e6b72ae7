/*
 * Keeps one LanguageData per CSV row in a list, in file order. Entries are looked up by id, index,
 * tag or Unity SystemLanguage with linear scans that return the first match. Because rows are
 * stored here rather than in a generic handler, ids are not indexed, and duplicate ids or tags
 * resolve to the earliest row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProjectA;

public class LanguageData
{
    public int id;
    public string language;
    public string tag;
    public string code;
    public int fontId;
    public int adjustSize;
    public float dialogueSpeedRate;
    public SystemLanguage sysEnum;
    public LanguageState state;
    public string changeGuide;
    public string apply;
    public string cancel;
}

public class LanguageDataHandler : DataHandlerBase
{
    /// <summary>
    /// Filled only by CSV_Parser; positions follow file row order, which GetLanguageDataByIndex and
    /// GetLanguageDataIndexByTag rely on.
    /// </summary>
    List<LanguageData> languageDataArray = new List<LanguageData>();

    public LanguageDataHandler(EDataType dataType, string filePath) : base(dataType, filePath) { }


    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        var data = new LanguageData();

        // Only these header names are read. The outer loop goes over refs, and the inner loop
        // finds the first column with that header; columns missing from the file leave their
        // fields at default.
        string[] refs = { "id", "language", "tag", "code", "sysenum", "fontid", "adjustsize", "dialoguespeedrate", "state","guide","apply","cancel"};


        for (int tempCount = 0; tempCount < refs.Length; ++tempCount)
        {
            for (int headerCount = 0; headerCount < headers.Length; ++headerCount)
            {
                if (refs[tempCount].Equals(headers[headerCount]))
                {
                    // The guide column is stored in changeGuide.
                    switch (refs[tempCount])
                    {
                        case "id":
                            data.id = int.Parse(inputData[headerCount]);
                            break;
                        case "language":
                            data.language = inputData[headerCount];
                            break;
                        case "tag":
                            data.tag = inputData[headerCount];
                            break;
                        case "code":
                            data.code = inputData[headerCount];
                            break;
                        case "sysenum":
                            // sysenum must name a UnityEngine.SystemLanguage member, or Enum.Parse
                            // throws.
                            data.sysEnum = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), inputData[headerCount]);
                            break;
                        case "fontid":
                            data.fontId = int.Parse(inputData[headerCount]);
                            break;
                        case "adjustsize":
                            data.adjustSize = int.Parse(inputData[headerCount]);
                            break;
                        case "dialoguespeedrate":
                            data.dialogueSpeedRate = float.Parse(inputData[headerCount], System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "state":
                            data.state = (LanguageState)Enum.Parse(typeof(LanguageState), inputData[headerCount]);
                            break;
                        case "guide":
                            data.changeGuide = inputData[headerCount];
                            break;
                        case "apply":
                            data.apply = inputData[headerCount];
                            break;
                        case "cancel":
                            data.cancel = inputData[headerCount];
                            break;
                        default:
                            break;
                    }

                    break;
                }
            }
        }

        // Each call appends a row; nothing removes duplicates.
        languageDataArray.Add(data);
        return true;
    }

    public int GetCount()
    {
        return languageDataArray.Count;
    }

    public LanguageData GetLanguageData(int id)
    {
        foreach (var data in languageDataArray)
        {
            if (data.id.Equals(id))
            {
                return data;
            }
        }

        return null;
    }

    public LanguageData GetLanguageDataByIndex(int index)
    {
        // Throws ArgumentOutOfRangeException outside 0 to GetCount() - 1.
        return languageDataArray[index];
    }

    public LanguageData GetLanguageDataByTag(string languageTag)
    {
        for (int nIndex = 0; nIndex < languageDataArray.Count; ++nIndex)
        {
            LanguageData data = languageDataArray[nIndex];
            // Requires every earlier row to have a tag; a null tag throws NullReferenceException
            // here.
            if (data.tag.Equals(languageTag))
            {
                return data;
            }
        }

        return null;
    }

    public int GetLanguageDataIndexByTag(string languageTag)
    {
        for (int nIndex = 0; nIndex < languageDataArray.Count; ++nIndex)
        {
            LanguageData data = languageDataArray[nIndex];
            if (data.tag.Equals(languageTag))
            {
                return nIndex;
            }
        }

        // Returns -1 when no tag matches.
        return -1;
    }

    public List<LanguageData> GetLanguageDataList()
    {
        return languageDataArray;
    }

    public int GetLanguageIdBySystemLanguage(SystemLanguage language)
    {
        LanguageData data = GetLanguageDataBySystemLanguage(language);
        // Returns -1 when no entry uses that system language.
        if (data == null)
            return -1;
        return data.id;
    }

    public LanguageData GetLanguageDataBySystemLanguage(SystemLanguage language)
    {
        for (int nIndex = 0; nIndex < languageDataArray.Count; ++nIndex)
        {
            LanguageData data = languageDataArray[nIndex];
            if (data.sysEnum.Equals(language))
            {
                return data;
            }
        }

        return null;
    }
}
