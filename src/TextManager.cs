/*
 * Loads tab-separated localized text tables for every language and answers lookups either by table
 * type and numeric id or by a string id made of a table prefix followed by a number. Init loads
 * everything and subscribes to language changes, so the tables are rebuilt when the language
 * actually changes. Data is kept as one list per language holding one dictionary per configured
 * table, in the order of settingVariable.textTableArray. Lookups index that list by casting
 * TextType to int, so the table array order has to match the enum order. Missing ids give an empty
 * string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProjectA;

public class TextManager : Singleton<TextManager>
{
    #region Variables
    private const string TextFileExt = ".txt";
    /// <summary>
    /// Sentinel row text that marks the end of a table; ParseTextID appends such a row when the
    /// highest id is not already one.
    /// </summary>
    private readonly string Eof = "EOF";

	/// <summary>
	/// Its textTableArray defines every table, its prefix and its file; Load, IsTextID and the
	/// string lookups all walk it.
	/// </summary>
	public TextManagerSettingVar	settingVariable;
    #endregion
    
    #region Variables
    /// <summary>
    /// Indexed first by language index, then by table position; each dictionary maps a numeric id
    /// to its parsed row.
    /// </summary>
    private List<Dictionary<int, TextData>>[] textDataDictListArray;
    #endregion

    #region Text Type
    public enum TextType
    {
        Scenario,
        ChapterName,
        SceneName,
		CharacterName,
        NetworkMessage,
    }
    /// <summary>
    /// One configured table: the TextType slot it fills, the prefix used in string ids, the file
    /// name inside each language folder, and the highest id found by the last parse.
    /// </summary>
    [Serializable]
    public class TextTableData
    {
        public TextManager.TextType	textType;
        public string   headName;
        public string   fileName;
        [HideInInspector]
        public int      latestId;
    }
    #endregion

    #region Properties
    
    #endregion

    #region MonoBehavior
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Loads every language's tables at once, then reloads them all whenever the language changes.
    /// </summary>
    public void Init()
    {
		Load();
		Singleton<LocalizeManager>.Instance.LanguageChangeListener += OnLanguageChanged;
	}
    #endregion
	
	#region Methods
	void OnLanguageChanged(bool isChanged)
	{
		// The tables are rebuilt only when the listener reports a real change.
		if (isChanged == false)
			return;

		Load();
	}
	
    void Load()
    {
        // A new array replaces the old one on each load, and its length follows the current
        // language count.
        textDataDictListArray = new List<Dictionary<int, TextData>>[Singleton<LocalizeManager>.Instance.languageDataHandler.GetCount()];

        // 언어별 Text 로딩
        int languageCsvDataCount = Singleton<LocalizeManager>.Instance.languageDataHandler.GetCount();
        for (int i = 0; i < settingVariable.textTableArray.Length; ++i)
        {
            TextTableData tableData = settingVariable.textTableArray[i];
            // Each table is parsed once per language and appended to that language's list, so
            // after both loops list[j][i] holds table i in language j.
            for (int j = 0; j < languageCsvDataCount; ++j)
            {
                LanguageData langData = Singleton<LocalizeManager>.Instance.languageDataHandler.GetLanguageDataByIndex(j);

                Dictionary<int, TextData> textDataDict = new Dictionary<int, TextData>();
                // tableData is a class reference, so latestId is overwritten on every language
                // pass and keeps the value from the last language parsed.
                ParseTextID(tableData.fileName, langData.tag, textDataDict, out tableData.latestId);

                if (textDataDictListArray[j] == null)
                    textDataDictListArray[j] = new List<Dictionary<int, TextData>>();
                textDataDictListArray[j].Add(textDataDict);
            }
        }
    }

    string GetDataFilePath(string languageTag)
    {
        return string.Format("{0}/ProjectA/Resources/{1}/{2}/",
			Application.dataPath,
			"7.GameDatas/Localize",
			languageTag);
    }

    /// <summary>
    /// Overload that parses a table for the current language tag.
    /// </summary>
    Dictionary<int, TextData> ParseTextID(string fileName, Dictionary<int, TextData> textDataDict, out int latestID)
    {
        return ParseTextID(fileName, Singleton<LocalizeManager>.Instance.GetLanguageTag(), textDataDict, out latestID);
    }

    Dictionary<int, TextData> ParseTextID(string fileName, string languageTag, Dictionary<int, TextData> textDataDict, out int newId)
    {
        // The dictionary is cleared first, so a missing asset gives an empty table and newId 1.
        textDataDict.Clear();
        newId = 1;

        int eofId = 1;
        string filePath = string.Format("{0}/{1}/{2}", "7.GameDatas/Localize", languageTag, fileName);
        TextAsset textAsset = GameDataManager.GetTextData(filePath);

        if (null == textAsset)
        {
            return textDataDict;
        }            

        // Splitting on both CR and LF leaves an empty entry between the two halves of a CRLF
        // ending, which the empty check below skips; index 0 is skipped as the header row.
        string[] lines = textAsset.text.Split('\r', '\n');
        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i];

            if (String.IsNullOrEmpty(line))
            {
                continue;
            }

            // Each row is an id, a tab and the text; only the first two columns are read, "&#xA;"
            // becomes a newline and "//" becomes the [WaitTap] marker.
            string[] splits = line.Split('\t');
            TextData data = new TextData();
            data.id = Int32.Parse(splits[0]);
            data.text = splits[1];
            data.text = data.text.Replace("&#xA;", "\n");
            data.text = data.text.Replace("//", "[WaitTap]");
            data.text = data.text.Replace("//", "\t");
			
            textDataDict.Add(data.id, data);
            
            if(data.text.Equals(Eof))
            {
                eofId = data.id;
            }
            
            // newId tracks the largest id seen, while eofId holds the id of a row whose text is
            // exactly EOF.
            if(newId < data.id)
            {
                newId = data.id;
            }
        }
        
        
        // Example: ids 1 to 5 with no EOF row leave eofId 1 and newId 5, so an EOF row with id 6
        // is added and newId becomes 6; if row 5 is EOF, eofId equals newId and newId stays 5.
        if(eofId < newId)
        {
            // 2010.06.09 eofID가 없으면 추가한다.
            TextData endData = new TextData();
            endData.id = newId + 1;
            endData.text = Eof;
            textDataDict.Add(endData.id, endData);
            newId = endData.id;
            
        }else
        {
            // 2010.06.09 newId를 eofID로 맞춘다. 끝에 추가하는 알고리즘을 사용한다.
            newId = eofId;
        }
        
        return textDataDict;
    }

    /// <summary>
    /// True when the text starts with any configured prefix; false while no settings are assigned.
    /// </summary>
    public bool IsTextID(string text)
	{
		if (null == settingVariable)
			return false;

		foreach (var table in settingVariable.textTableArray)
		{
			if (text.StartsWith(table.headName))
				return true;
		}
		return false;
	}

	public string GetText(string textId)
    {
        return GetText(textId, Singleton<LocalizeManager>.Instance.GetLanguageTag());
    }

    /// <summary>
    /// The first table whose prefix matches wins, so a short prefix listed before a longer one that
    /// starts with it takes those ids. The rest of the string has to parse as an int or Int32.Parse
    /// throws; with a table prefix "SC", the id "SC120" looks up 120 in that table's type.
    /// </summary>
    public string GetText(string textId, string languageTag)
    {
		TextTableData tableData = null;
		foreach (var table in settingVariable.textTableArray)
		{
			if (textId.StartsWith(table.headName))
			{
				tableData = table;
				break;
			}
		}

		// A string with no known prefix comes back unchanged.
		if (tableData == null)
			return textId;

		int id = Int32.Parse(textId.Substring(tableData.headName.Length));
		return GetText(tableData.textType, id, languageTag);
    }
    
    public string GetText(TextType textType, int id)
    {
        return GetText(textType, id, Singleton<LocalizeManager>.Instance.GetLanguageTag());
    }

    public string GetText(TextType textType, int id, string languageTag)
    {
        // Id 0 means no text and returns an empty string without any lookup.
        if (id == 0)
        {
            return string.Empty;
        }

        // The tag maps to the same language index used during loading, and the TextType value then
        // picks the table inside that language.
        int langageCsvDataIndex = Singleton<LocalizeManager>.Instance.languageDataHandler.GetLanguageDataIndexByTag(languageTag);
		Dictionary<int, TextData> textDataDict = textDataDictListArray[langageCsvDataIndex][(int)textType];
		TextData findTextData;
        if (textDataDict.TryGetValue(id, out findTextData))
        {
            return findTextData.text;
        }
        return string.Empty;
    }
    
    public bool HaveTextId(TextType textType, int id)
    {
        return HaveTextId(textType, id, Singleton<LocalizeManager>.Instance.GetLanguageTag());
    }
    
    public bool HaveTextId(TextType textType, int id, string languageTag)
    {
        int langageCsvDataIndex = Singleton<LocalizeManager>.Instance.languageDataHandler.GetLanguageDataIndexByTag(languageTag);
        Dictionary<int, TextData> textDataDict = textDataDictListArray[langageCsvDataIndex][(int)textType];
        // Unlike GetText, id 0 gets no special case here.
        return textDataDict.ContainsKey(id);
    }

    /// <summary>
    /// Uses the same prefix match as GetText but returns only the numeric part, or 0 when no prefix
    /// matches.
    /// </summary>
    public int GetTextId(string textId)
    {
		TextTableData tableData = null;
		foreach (var table in settingVariable.textTableArray)
		{
			if (textId.StartsWith(table.headName))
			{
				tableData = table;
				break;
			}
		}

		if (tableData == null)
			return 0;

		return Int32.Parse(textId.Substring(tableData.headName.Length));
    }
    #endregion
}
