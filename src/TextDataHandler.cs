/*
 * Looks up localized text rows by numeric id, and turns "TID_"-prefixed string keys into those
 * ids. The string overload of GetText parses the key and hands the number to the int overload.
 * Every lookup that finds no row, or gets a key it cannot parse, yields an empty string rather
 * than null.
 */
using System;

//텍스트 데이터
public class TextDataHandler : GenericDataHandler<TextData> {
	private const string Header = "TID_";

	public TextDataHandler( EDataType dataType,  string filePath) : base( dataType,  filePath, false)
	{
	}

	public TextData GetTextDataByIndex(int index)
	{
		return GetDataByIndex(index);
	}

	public TextData GetTextData(int id)
	{
		return GetData(id);
	}

	public bool IsTextID(string textId)
	{
		return textId.Length > Header.Length;
	}

	/// <summary>
	/// Returns the number after the prefix, or 0 when the prefix is absent or the rest is not an
	/// integer; e.g. "TID_1234" gives 1234 and "TID_abc" gives 0.
	/// </summary>
	public int GetTextId(string textId) {
		if(textId.StartsWith(Header) == false)
			return 0;

		int parseResult = 0;
		if(int.TryParse(textId.Substring(Header.Length), out parseResult) == false)
			return 0;

		return parseResult;
	}

	/// <summary>
	/// Example: "TID_77" passes both checks, the substring "77" parses to 77, and the text of row
	/// 77 is returned.
	/// </summary>
	public string GetText( string textId)
	{
		int result;
		if (textId.Length < Header.Length) {
			return string.Empty;
		}
	
		if (textId.StartsWith(Header) == false)
			return string.Empty;
	
		if (int.TryParse (textId.Substring (Header.Length), out result) == false)
			return string.Empty;
	
		return GetText ( result);
	}

	public string GetText( int id)
	{
		TextData textData = GetData(id);
		
		if(textData == null)
			return string.Empty;
		
		string text = textData.text;
		
		return text;
	}

	public string GetText( int id, params object[] args)
	{
		TextData textData = GetData(id);
		
		if(textData == null)
			return string.Empty;
		
		string text;
		
		// With no arguments the stored text is returned as is, so braces in it are not read as
		// format placeholders.
		if( args.Length > 0 ) {
			text = string.Format(textData.text, args);
		}
		else {
			text = textData.text;
		}
		return text;
	}
}
