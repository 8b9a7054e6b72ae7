using System;
using System.Xml;

using UnityEngine;

/// <summary>
/// CSV, XML에서 읽어온 데이타에 대한 핸들러
/// (자식클래스에서 상세 파일에 대해 구현)
/// </summary>
public class DataHandlerBase
{
	private EDataType _dataType;			// 읽어온 데이타의 타입
	public string _filePath;				// 읽어온 파일의 경로
	
	/// <summary>
	/// 데이타를 읽어오기 위한 클래스
	/// </summary>
	/// <param name="dataType">데이타 타입</param>
	/// <param name="filePath">상대 경로</param>
	/// <param name="loadImmediatley">로드 할것인가 말것인가.. 입력안하면 즉시 로드한다. true, false가 아니면 즉시 실행시기를 결정하지 말 것</param>
	public DataHandlerBase(EDataType dataType, string filePath, bool loadImmediatley = true)
	{
		_dataType = dataType;
		_filePath = filePath;
		
		// Calls virtual methods before derived constructors finish running.
		Load();
	}
	
	/// <summary>
	/// CSV 파일을 파싱한다.
	/// </summary>	
	/// <param name="headers">헤더(컬럼설명)</param>
	/// <param name="inputData">데이터</param>
	/// <returns>성공/실패 여부</returns>	
	public virtual bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		return true;
	}
	
	/// <summary>
	/// XmlNode를 받아와 파싱한다.
	/// </summary>
	/// <param name="rootNode">rootNode</param>
	/// <returns>성공/실패 여부</returns>
	public virtual bool XML_Parser(XmlNode rootNode)
	{
		return true;
	}

	public virtual bool Json_Parser( string jsonString )
	{
		return true;
	}
	
	/// <summary>
	/// Data Load 후 실행되는 이벤트
	/// </summary>
	public virtual void LoadComplete() { }
	
	//#############################################
	// Accessor 및 기본 기능 함수
	//#############################################
	/// <summary>
	/// Data Type (CSV, XML) 반환
	/// </summary>
	/// <returns>data type</returns>
	public EDataType GetDataType()
	{
		return _dataType;
	}
	
	/// <summary>
	/// 상대 경로 반환
	/// </summary>
	/// <returns>path</returns>
	public string GetFilePath()
	{
		return _filePath;
	}
	
	/// <summary>
	/// 절대 경로 반환
	/// </summary>
	/// <returns>path</returns>
	public string GetFullFilePath()
	{
		// Returns the same relative path as GetFilePath.
		return _filePath;
	}
	
	/// <summary>
	/// 데이타를 Load한다.
	/// </summary>
	public virtual void Load()
	{
		switch(_dataType)
		{
			case EDataType.CSV :
				// CSVParser is expected to call CSV_Parser once for each row.
				CSVParser parser = new CSVParser(_filePath, CSV_Parser);
				break;
			case EDataType.XML :
				TextAsset txtAsset = GameDataManager.GetTextData(_filePath);
				if (txtAsset == null) txtAsset = Resources.Load(_filePath) as TextAsset;
				if (txtAsset == null) return;
				XmlDocument xmlDoc = new XmlDocument();
				// With no resolver, external entities and DTDs are not fetched.
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(txtAsset.text);

				// LastChild is used so that a leading XML declaration or comment is skipped.
				XmlNode rootNode = xmlDoc.LastChild;
				XML_Parser(rootNode);
				break;
			case EDataType.Json :
				var jsonAsset = GameDataManager.GetTextData( _filePath );
				if ( jsonAsset == null ) jsonAsset = Resources.Load( _filePath ) as TextAsset;
				if ( jsonAsset == null ) return;
				Json_Parser( jsonAsset.text );
				break;
		}
		
		LoadComplete();
	}
	
	/// <summary>
	/// 데이타를 저장한다.
	/// </summary>
	public virtual void Save() { }
	
	/// <summary>
	/// 데이타를 새로운 파일이름으로 저장한다.
	/// </summary>
	/// <param name="newFileName">새로운 파일 이름</param>
	public virtual void SaveAsNewFile(string newFileName) { }
}
