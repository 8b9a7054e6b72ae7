/*
 * Wraps the store table with lookups by id, position, item type, product id and item id. Every
 * search walks the list in load order; the type and product searches return the first match, and
 * misses give null or 0.
 */
using System.Collections.Generic;

public class StoreDataHandler : GenericDataHandler<StoreData>
{
    public StoreDataHandler(EDataType dataType, string filePath) : base(dataType, filePath, false)
    {
    }
    public StoreData GetStoreDataByIndex(int index)
    {
        return GetDataByIndex(index);
    }

    public StoreData GetStoreData(int id)
    {
        return GetData(id);
    }

    public StoreData FindFirstStoreDataByType(StoreItemType type)
    {
        List<StoreData> dataList = GetDataList();
		foreach (StoreData data in dataList)
		{
			if (data.type == type)
				return data;
		}

        return null;
    }

	public int GetStoreDataId(string productId)
	{
		List<StoreData> dataList = GetDataList();
		for (int i = 0; i < dataList.Count; i++)
		{
			StoreData data = dataList[i];
			// One product id string is checked against all three product id columns, so the same
			// call finds a row whichever column holds it; the match is case-sensitive.
			if (data.oneProductId.Equals(productId) || data.aosProductId.Equals(productId) || data.iosProductId.Equals(productId))
				return data.id;
		}

		return 0;
	}

	public StoreData GetStoreDataByProductName(string productName)
	{
		List<StoreData> dataList = GetDataList();
		for (int i = 0; i < dataList.Count; i++)
		{
			StoreData data = dataList[i];
			if (data.oneProductId.Equals(productName) || data.aosProductId.Equals(productName) || data.iosProductId.Equals(productName))
				return data;
		}

		return null;
	}

	/// <summary>
	/// Returns the price of the first row of that type and ignores later rows of the same type;
	/// returns 0 when no row has that type.
	/// </summary>
	public int FindStorePriceByType(StoreItemType type)
	{
		List<StoreData> dataList = GetDataList();
		foreach (StoreData data in dataList)
		{
			if (data.type == type)
				return data.price;
		}

		return 0;
	}

    /// <summary>
    /// FindFirstStoreDataByType 함수는 가장 처음 나온 데이터를 리턴해주니 이 함수를 사용.
    /// </summary>
    /// <returns>무조건 numer가 가장 작은 데이터</returns>
    public StoreData FindMinNumDataByItemID(int itemID)
    {
        StoreData resultData = null;

        List<StoreData> dataList = GetDataList();
        foreach (StoreData data in dataList)
        {
            // Only rows whose typeVal1 equals itemID are candidates; null is returned when there
            // are none.
            if (data.typeVal1 != itemID)    continue;

            // The first candidate seeds the result, and a later one replaces it only when its
            // number is strictly smaller, so on ties the earlier row stays.
            if (resultData == null)     resultData = data;

            else if (data.number < resultData.number)
                resultData = data;
        }
        return resultData;
    }
}
