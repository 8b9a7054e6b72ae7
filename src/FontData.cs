/*
 * Holds per-language font names and size adjustments for one font row, matching each column header
 * against the tags in the language table. It answers font and adjustment queries by language tag,
 * falling back to the first stored pair. Language tags come from a LanguageDataHandler built from
 * the same path on each parse and on each IsMyData call.
 */
using System.Collections.Generic;

// 폰트와 언어는 1:1관계가 되야한다. ( 예 : NotSans_ko , NotSans_en )
public class FontData : BaseData
{
	public class	PairData
	{
		public string	languageTag;
		public string	fontName;
		public int		adjust;
	}

	private static readonly string 	Header 		= "id	kor	koradjust	eng	engadjust	jpn	jpnadjust";
	private static readonly string[] Headers 	= Header.Split('\t');

	/// <summary>
	/// One entry per language tag found in the row; entries are appended on each parse and never
	/// cleared.
	/// </summary>
	private List<PairData> _pairDataList = new List<PairData>();
	
	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		LanguageDataHandler dataHandler = new LanguageDataHandler(EDataType.CSV, "7.GameDatas/Localize/LanguageData");
		Dictionary<string, PairData> dict = new Dictionary<string, PairData>();

		// Only the first seven columns are read.
		for (int k = 0; k < Headers.Length; k++)
		{
			switch (headers[k])
			{
			case "id":
				id = int.Parse(inputData[k]);
				break;
				
			default:
				for (int i = 0; i < dataHandler.GetCount(); i++)
				{
					LanguageData data = dataHandler.GetLanguageDataByIndex( i );

					// A header equal to the lower-cased tag gives the font name and ends the tag
					// scan. "<tag>adjust", e.g. "koradjust" for tag "kor", gives the size
					// adjustment. languageTag is set only by the font column, so a tag that has
					// only an adjust column keeps it null.
					if ( data.tag.ToLower().Equals(headers[k]) )
					{
						if ( !dict.ContainsKey(data.tag) )
						{
							dict.Add(data.tag, new PairData());
						}

						dict[data.tag].languageTag = data.tag;
						dict[data.tag].fontName = inputData[k];
						break;
					}
					else if ( string.Format("{0}adjust", data.tag.ToLower()).Equals(headers[k]) )
					{
						if ( !dict.ContainsKey(data.tag) )
						{
							dict.Add(data.tag, new PairData());
						}
						
						dict[data.tag].adjust = int.Parse(inputData[k]);
					}

				}
				break;
			}
		}
		
		// Dictionary enumeration order sets the list order, and so decides which pair the lookups
		// fall back to.
		foreach( KeyValuePair<string, PairData> iter in dict )
		{
			_pairDataList.Add(iter.Value);
		}
		return true;
	}

	/// <summary>
	/// Compares name only with the file-name part of the font path for the language at index 0 of
	/// the language table.
	/// </summary>
	public override bool IsMyData(string name)
	{
		if ( string.IsNullOrEmpty(name) )
			return false;

		base.IsMyData(name);

		LanguageDataHandler dataHandler = new LanguageDataHandler(EDataType.CSV, "7.GameDatas/Localize/LanguageData");
		LanguageData default_data = dataHandler.GetLanguageDataByIndex(0);
		for (int i = 0; i < _pairDataList.Count; i++)
		{
			PairData pair = _pairDataList[i];

			if ( !pair.languageTag.Equals(default_data.tag) )
				continue;

			try
			{
				// Takes the text after the last '/', so "Fonts/NotoSans_ko" yields "NotoSans_ko",
				// and a path with no '/' is used whole. Exceptions here are swallowed and the loop
				// continues.
				int index = pair.fontName.LastIndexOf('/') + 1;
				string result = pair.fontName.Substring(index, pair.fontName.Length - index);
				if ( result.Equals(name) )
					return true;
			}
			catch(System.Exception)
			{
				
			}
		}

		return false;
	}

	/// <summary>
	/// Matches the tag with case-sensitive Equals. An unknown tag falls back to the first pair's
	/// font, and an empty list makes that index throw.
	/// </summary>
	public string GetFontName ( string languageTag )
	{
		for (int i = 0; i < _pairDataList.Count; i++)
		{
			PairData pair = _pairDataList[i];
			
			if ( pair.languageTag.Equals(languageTag) )
				return pair.fontName;
		}

		return _pairDataList[0].fontName;
	}

	/// <summary>
	/// Same lookup and fallback as GetFontName, for the size adjustment.
	/// </summary>
	public int GetAdjustSize ( string languageTag )
	{
		for (int i = 0; i < _pairDataList.Count; i++)
		{
			PairData pair = _pairDataList[i];
			
			if ( pair.languageTag.Equals(languageTag) )
				return pair.adjust;
		}

		return _pairDataList[0].adjust;
	}
}
