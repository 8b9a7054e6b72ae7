/*
 * Fills a caller-supplied BuffData from a CSV row using a fixed list of shared buff columns, and
 * records how many of the row's headers matched that list. Derived handlers call
 * CSV_Parser_BuffData for the common columns and can read GetCommonColumnCount afterwards. The
 * count belongs to the last call only.
 */
using System;
using System.Globalization;



/// <summary>
/// BuffData를 CSV로 불러와서 파싱해주는 클래스
/// </summary>
public abstract class BuffDataHandler : DataHandlerBase
{
	/// <summary>
	/// Matching against headers ignores case, but the switch uses these exact spellings.
	/// ExplanationLink is matched and counted yet assigns nothing.
	/// </summary>
	private string[] _column = {
		/*00*/"Icon","BuffType","Target","Time","Interval","Mix","MixGroup","OnFX","KeepFX","Shader",
        /*10*/"Buff_val1","Buff_val2","Buff_val3","ExplanationLink","ExplanationID"
	};
	
	private int _processColumnCount = 0;
	
	/// <summary>
	/// 버프 CSV 파일을 Load한다.
	/// </summary>
	/// <param name="dataType">CSV 타입</param>
	/// <param name="filePath">파일 경로</param>
	public BuffDataHandler(EDataType dataType, string filePath) : base(dataType, filePath, false) { }	
	
	/// <summary>
	/// 버프 데이터 타입들을 각각 파싱한다.
	/// </summary>
	/// <param name="headers">헤더(컬럼설명)</param>
	/// <param name="inputData">데이터</param>
	/// <param name="buffData">버프 데이터</param>
	public void CSV_Parser_BuffData(string[] headers, string[] inputData, BuffData buffData)
	{
		if (buffData == null) return;
		
		// Reset on every call so the count covers only the current row; a null buffData returns
		// before this and leaves the previous count.
		_processColumnCount = 0;
		
		// column 순서대로 파싱
		for (int c = 0; c < _column.Length; c++)
		{
			// header 순서대로 정의된 column 찾는다
			for (int h = 0; h < headers.Length; h++)
			{
				// Fields are assigned in _column order, not header order, and a header that
				// appears twice is counted and applied twice. Example: headers
				// {"time","ICON","Foo"} give a count of 2.
				if (headers[h].ToLower() == _column[c].ToLower())
				{
					_processColumnCount++;
					
					switch (_column[c])
					{
						case "Icon":			buffData.icon = inputData[h];															break;
						// Enum.Parse and the number parsers throw on text that is not a valid name
						// or number, so one bad cell aborts the whole row.
						case "BuffType":		buffData.buffType = (BuffType) Enum.Parse(typeof(BuffType), inputData[h]);				break;
						case "Target":			buffData.target = (BuffTargetType) Enum.Parse(typeof(BuffTargetType), inputData[h]);	break;
						case "Time":			buffData.time = float.Parse(inputData[h], CultureInfo.InvariantCulture);												break;
						case "Interval":		buffData.interval = float.Parse(inputData[h], CultureInfo.InvariantCulture);											break;
						case "Mix":				buffData.mix = (BuffMixType) Enum.Parse(typeof(BuffMixType), inputData[h]);				break;
						case "MixGroup":		buffData.mixGroup = int.Parse(inputData[h]);											break;
						case "OnFX":			buffData.onFxInfo = new FxInfo(inputData[h]);											break;
						case "KeepFX":			buffData.keepFxIfno = new FxInfo(inputData[h]);											break;
						case "Shader":			buffData.shaderInfo = new ShaderInfo(inputData[h]);										break;
						
						// 구간 파라미터 사용 가능.....
						case "Buff_val1":		buffData.buffVal1 = int.Parse(inputData[h]);											break;
						case "Buff_val2":		buffData.buffVal2 = int.Parse(inputData[h]);											break;
						case "Buff_val3":		buffData.buffVal3 = int.Parse(inputData[h]);											break;
						case "ExplanationID":	buffData.explanation = Singleton<GameDataManager>.Instance.textDataHandler.GetText(int.Parse(inputData[h]));	break;
					}
				}
			}
		}
	}
	
	public int GetCommonColumnCount()
	{
		return _processColumnCount;
	}
}
