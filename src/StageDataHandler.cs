/*
 * Wraps the stage table with lookups by id, by list position and by order id, plus scans for the
 * tutorial stage and for stages that unlock a given hero. The scans walk the list in load order
 * and return the first match; the id and order-id conversions return 0 when nothing is found.
 */
using System.Collections.Generic;

public class StageDataHandler : GenericDataHandler<StageData>
{
	public readonly string FileName = "StageData";

	public StageDataHandler(EDataType dataType, string filePath) : base(dataType, filePath,false)
	{
	}
	public StageData GetStageDataByIndex(int index)
	{
		return GetDataByIndex(index);
	}

	public StageData GetStageData(int id)
	{
		return GetData(id);
	}


	/// <summary>
	/// Returns the first row with that order id; later rows with the same order id are never
	/// returned.
	/// </summary>
	public StageData GetStageData_OrderID(int orderID)
	{
		List<StageData> dataList = GetDataList();
		for(int i = 0; i < dataList.Count; i++)
		{
			StageData data = dataList[i];
			if (data.orderId == orderID)
				return data;
		}

		return null;
	}

	public StageData GetTutorialStage()
	{
		List<StageData> dataList = GetDataList();
		for(int i = 0; i < dataList.Count; i++)
		{
			StageData data = dataList[i];
			if (data.stageType == (int)StageType.TUTORIAL)
				return data;
		}

		return null;
	}

	public int GetStageOrderID(int id)
	{
		StageData data = GetStageData(id);
		if (data == null)
			return 0;

		return data.orderId;
	}
		
	public int GetStageGuid(int orderID)
	{
		StageData data = GetStageData_OrderID(orderID);
		if (data == null)
			return 0;

		return data.id;
	}

	/// <summary>
	/// Each newHeroOpenArray entry is an item id, converted to a unit id through the item handler
	/// before comparing. A stage is added once per matching entry, so order ids can repeat, and the
	/// result is null, not an empty array, when nothing matches.
	/// </summary>
	public int[] FindGainedHeroStageOrderID(int findCharID)
	{
		List<int> resultList = null;

		List<StageData> dataList = GetDataList();
		for(int i = 0; i < dataList.Count; i++)
		{
			StageData stageData = dataList[i];

			if(ListExtensions.IsNullOrEmpty(stageData.newHeroOpenArray) == true)	continue;
			for(int openHeroIndex = 0; openHeroIndex < stageData.newHeroOpenArray.Length; openHeroIndex++)
			{
				var defUnitID = Singleton<GameDataManager>.Instance.itemDataHandler.FindDefUnitIDByItemID(stageData.newHeroOpenArray[openHeroIndex]);
				if(defUnitID != findCharID)	continue;

				if(resultList == null)
				{
					resultList = new List<int>();
				}

				resultList.Add(stageData.orderId);
			}
		}
		return resultList != null ? resultList.ToArray() : null;
	}
}
