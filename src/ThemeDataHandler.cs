/*
 * Wraps the generic handler for theme rows and, once the base constructor has run, copies every
 * row into an array sorted by themeOrder. Lookups by theme order and sorted position use that
 * array. Lookups by id, index or stage use the base's GetDataList order and
 * ThemeData.GetOrderByStageID. The stage-order lookup first maps the order id to a stage through
 * the stage table held by GameDataManager.
 */
using System;
using System.Collections.Generic;

//테마 데이터 핸들러.
public class ThemeDataHandler : GenericDataHandler<ThemeData>
{
	public const string FileName = "ThemeData";
	
	private ThemeData[] _themeDataArray;

	public ThemeDataHandler(EDataType dataType, string filePath)  : base(dataType, filePath, false)
	{
		CreateSortedThemeData();
	}

	public ThemeData GetThemeDataByIndex(int index)
	{
		return GetDataByIndex(index);
	}
	
	// 선형 검색
	public ThemeData GetThemeDataByThemeOrderId(int themeOrderId)
	{
		// Order 0 is treated as none; when the sorted array holds orders 1..N without gaps, order
		// k is found directly at index k-1 (e.g. order 3 at index 2), and otherwise the loop below
		// scans the whole array.
		if(themeOrderId == 0)
			return null;
		
		//nasty하지만 index - 1 처리
		if(themeOrderId > 0 && themeOrderId <= _themeDataArray.Length && _themeDataArray[themeOrderId-1].themeOrder == themeOrderId)
			return _themeDataArray[themeOrderId-1];
		
		for(int i = 0; i < _themeDataArray.Length; ++i) {
			if(_themeDataArray[i].themeOrder == themeOrderId)
				return _themeDataArray[i];
		}
		
		return null;
	}

	public ThemeData GetThemeData(int id)
	{
		return GetData(id);
	}
	
	/// <summary>
	/// Returns the row's position in GetDataList order, or -1 when no row has the id; index always
	/// equals i.
	/// </summary>
	public int GetThemeIndexByID(int id) {
		List<ThemeData> themeDataList = GetDataList();
		int index = 0;
		
		for(int i = 0; i < themeDataList.Count; ++i) {
			ThemeData themeData = themeDataList[i] as ThemeData;
			if(themeData.id == id)
				return index;
			index++;
		}
		
		return -1;
	}
	

	/// <summary>
	/// Position in the themeOrder-sorted array, not in GetDataList order; -1 when absent.
	/// </summary>
	public int GetShortedThemeDataIndex( int themeID ) {
		for(int i = 0; i < _themeDataArray.Length; i++) {
			if(_themeDataArray[i].id == themeID)
				return i;
		}
		return -1;
	}


	/// <summary>
	/// Largest id in the list; 0 when the list is empty or no id is above 0.
	/// </summary>
	public int GetFinalThemeId() {
		List<ThemeData> themeDataList = GetDataList();		
		int retId = 0;
		for(int i = 0; i < themeDataList.Count; ++i) {
			ThemeData themeData = themeDataList[i] as ThemeData;
			if(retId < themeData.id)
				retId = themeData.id;
		}
		
		return retId;
	}
	
	/// <summary>
	/// Takes the first theme in list order that holds the stage; the outputs stay null and 0 when
	/// none does.
	/// </summary>
	public void GetThemeDataAndStageOrderByStageId( int stageId, out ThemeData themeData, out int stageOrder ) {
		List<ThemeData> themeDataList = GetDataList();
		
		themeData = null;
		stageOrder = 0;
		
		foreach(ThemeData data in themeDataList) {
			int currOrder = data.GetOrderByStageID( stageId );
			
			if(currOrder != 0) {
				themeData = data;
				stageOrder = currOrder;
				return;
			}
		}
	}
	
	public ThemeData GetThemeDataByStageId( int stageId) {
		List<ThemeData> themeDataList = GetDataList();
		ThemeData retThemeData = null;

		for(int i = 0; i < themeDataList.Count; i++ ) {
			ThemeData themeData = (ThemeData)themeDataList[i];
			if(themeData.GetOrderByStageID(stageId) != 0) {
				retThemeData = themeData;
				return retThemeData;
			}
		}
		
		return null;
	}
	
	public ThemeData GetThemeDataByStageOrderId(int stageOrderId)
	{
		// A stage order id unknown to the stage table gives null before any theme is searched.
		StageData stageData = GameDataManager.Instance.StageTable.GetStageData_OrderID( stageOrderId );
		if(stageData == null)
			return null;
		
		List<ThemeData> themeDataList = GetDataList();
		ThemeData retThemeData = null;
		
		for( int i = 0; i < themeDataList.Count; ++i ) {
			ThemeData themeData = themeDataList[i];
			
			if( themeData.GetOrderByStageID(stageData.id) != 0) {
				retThemeData = themeData;
				return retThemeData;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns the handler's own array, so changes to it change what the order lookups see.
	/// </summary>
	public ThemeData[] GetSortedThemeDataArray() {
		return _themeDataArray;
	}
	
	/// <summary>
	/// Filled through GetCount and GetThemeDataByIndex, so it reflects the rows present at
	/// construction only.
	/// </summary>
	private void CreateSortedThemeData() {
		_themeDataArray = new ThemeData[GetCount()];
		for(int i = 0; i < GetCount(); ++i) {
			_themeDataArray[i] = GetThemeDataByIndex(i);
		}
		
		// Array.Sort is not stable, so themes sharing a themeOrder may end up in either order.
		Array.Sort(_themeDataArray, new Comparison<ThemeData>(CompareThemeOrder));
	}

	/// <summary>
	/// Sorts ascending by themeOrder.
	/// </summary>
	public int CompareThemeOrder( ThemeData data1, ThemeData data2 ) {
		return data1.themeOrder.CompareTo(data2.themeOrder);
	}
}
