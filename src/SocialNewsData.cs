/*
 * Parses one social-news row by first mapping lowercased headers to their cell values, so header
 * case does not matter and a repeated header keeps its last value. Each field is then read through
 * TryParse extension calls on that dictionary.
 */
using System;
using System.Collections.Generic;

public class SocialNewsData : BaseData
{
	public ESocialNewsMode	Mode;
	public ESocialNewsType	Type;
	public string			TextLink;
	public int				TextID;

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		Dictionary<string, string> dataDic = new Dictionary<string, string>();
		for(int i = 0; i < headers.Length; i++)
		{
			dataDic[headers[i].ToLower()] = inputData[i];
		}

		dataDic.TryParse("id", ref id);
		dataDic.TryParse("mode", ref Mode);
		dataDic.TryParse("type", ref Type);
		dataDic.TryParse("textlink", ref TextLink);
		dataDic.TryParse("textid", ref TextID);

		return true;
	}
}
