using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 기본 데이타 핸들러.
/// GenericDataHandler<CSV_File_For_Management> csvManager = new GenericDataHandler<CSV_File_For_Management>(EDataType.CSV, "CSV_File_For_Management.csv")
/// 위 형식으로 생성하시면 됩니다.
/// </summary>
/// <typeparam name="T">BaseData를 상속 받은 데이타 핸들러.</typeparam>
public class GenericDataHandler<T> : DataHandlerBase where T : BaseData, new()
{
	private List<T> _dataArrayList = new List<T>();
	
	//data-driven Dictionary
	private Dictionary<int, T> _dataDic = new Dictionary<int, T>();

	/// <summary>
	/// CSV 파일을 읽을 수 있는 생성자
	/// </summary>
	/// <param name="dataType">CSV</param>
	/// <param name="filePath">경로</param>
	public GenericDataHandler(EDataType dataType, string filePath, bool loadImmediatley = true) : base(dataType, filePath, loadImmediatley) { }

	/// <summary>
	/// CSV 파일을 파싱한다.
	/// </summary>
	/// <param name="headers">헤더(컬럼설명)</param>
	/// <param name="inputData">데이터</param>
	/// <returns>성공/실패 여부</returns>
	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		// A fresh T is created for every row. Rejected rows are dropped.
		T newData = new T();
		bool found = newData.CSV_Parser(headers, inputData, lineCount);
		if (found)
		{
			_dataArrayList.Add(newData);
			// The first row with a given id wins for GetData, while every accepted row stays in
			// the list.
			if (!_dataDic.ContainsKey(newData.id))
			{
				_dataDic.Add(newData.id, newData);
			}
		}
		return found;
	}

	/// <summary>
	/// 데이타의 갯수를 반환한다.
	/// </summary>
	/// <returns>데이타의 갯수</returns>
	public int GetCount()
	{
		return _dataArrayList.Count;
	}

	/// <summary>
	/// 특정 아이디의 데이타를 반환한다.
	/// </summary>
	/// <param name="id">아이디</param>
	/// <returns>아이디에 해당하는 데이타, 없을 경우에는 null을 반환한다.</returns>
	public T GetData(int id)
	{
		T result = null;
		
		_dataDic.TryGetValue(id, out result);
		return result;
	}

	/// <summary>
	/// index 0부터 (GetCount() - 1)까지 호출 가능하다.
	/// </summary>
	/// <param name="index">인덱스</param>
	/// <returns>인덱스에 해당하는 데이타</returns>
	public T GetDataByIndex(int index)
	{
		// Throws on an index outside 0 through GetCount()-1.
		return (T)_dataArrayList[index];
	}

	/// <summary>
	/// [주의]무분별하게 사용될 경우 성능에 악영향을 줌
	/// 모든 데이터를 리스트로 가져옴
	/// List 추가시 _dataArrayList.AddRange(dataHandler.GetDataList());
	/// </summary>
	/// <returns>The data list.</returns>
	public List<T> GetDataList()
	{
		// Returns the live list, so callers that change it change the handler's data.
		return _dataArrayList;
	}

	/// <summary>
	/// 해당 name값을 데이타에 맞게 해석해서 반환한다.
	/// </summary>
	/// <param name="name">이름</param>
	/// <returns>이름에 해당하는 데이타, 없을 경우에는 null을 반환한다.</returns>
	public T GetDataByName(string name)
	{
		// Linear scan that returns the first row whose IsMyData matches.
		foreach (var data in _dataArrayList)
		{
			if (data.IsMyData(name)) return data;
		}

		return null;
	}
}
