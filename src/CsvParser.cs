/*
 * Loads a text asset, first through GameDataManager and then from Resources, and splits it into
 * non-empty lines and tab-separated fields. The first line is lowercased and stored as the header.
 * Each later line is passed with the header and its line index to the parser delegate.
 */
using System;
using UnityEngine;

public class CSVParser
{

	public delegate bool Parser( string[] header, string[] inputData, int lineCount );
	private event Parser _parser;

	protected TextAsset _txtFile;

	protected string[] _header;

	public CSVParser( string filePath, Parser parser )
	{
		_parser = parser;

		LoadFile( filePath );
	}

	~CSVParser()
	{
		_txtFile = null;
		_header = null;
	}


	//ファイル名や解析関数を渡して、ファイルをロードして解析する
	public void LoadFile( string filePath )
	{
		TextAsset textAsset = GameDataManager.GetTextData( filePath );
		
		//失敗ならResources下から探す
		if( textAsset == null ) textAsset = (TextAsset)Resources.Load( filePath );
		if( textAsset == null ) return;

		string rawData = textAsset.text;
		
		char[] charSeparators = new char[] {'\r', '\n'};

		// RemoveEmptyEntries drops blank lines and the empty piece between \r and \n, so lineCount
		// counts only non-empty lines.
		string[] lineData = rawData.Split( charSeparators, StringSplitOptions.RemoveEmptyEntries );
		
		for( int i=0; i < lineData.Length; i++ )
		{
			string parseLine = lineData[i];

			string[] splitData = parseLine.Split( new char[]{'\t'} );
			if( splitData.Length == 0 ) continue;
		
			if ( i == 0 ) 
			{
				_header = splitData;

				//ヘッダは全て小文字
				for( int j=0; j < _header.Length; j++ ) _header[j] = _header[j].ToLower();
			}
			else if( _parser != null )
			{
				// The first data row arrives with lineCount 1, because index 0 is the header.
				_parser( _header, splitData, i );
			}
		}

		textAsset = null;
	}
}
