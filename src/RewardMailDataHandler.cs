/*
 * Loads reward-mail rows and, once loading completes, builds two indexes over the SOCIAL-condition
 * rows: a per-condition list of those rows and a sorted array of their distinct condition values.
 * The getters read these indexes, so LoadComplete must have run before they are used.
 */
using System;
using System.Collections.Generic;

public class RewardMailDataHandler : GenericDataHandler<RewardMailData>
{
	/// <summary>
	/// Sorted distinct conditionValue numbers of SOCIAL rows; null until LoadComplete runs.
	/// </summary>
	private int[] _socialConditionValueArray;

	/// <summary>
	/// Only ever receives the SOCIAL key, because LoadComplete skips every other condition type;
	/// other types therefore report a count of zero and a null row.
	/// </summary>
	private Dictionary<RewardConditionType, List<RewardMailData>> _rewardMailDictionary = new Dictionary<RewardConditionType, List<RewardMailData>>();



	public RewardMailDataHandler(EDataType dataType, string filePath) : base(dataType, filePath, false)
	{
	}

	public override void LoadComplete()
	{
		base.LoadComplete();

		List<int> conditionArray = new List<int>();


		List<RewardMailData> dataList = GetDataList();
		foreach(RewardMailData data in dataList)
		{
			if (data.conditionType != RewardConditionType.SOCIAL)	continue;

			// Linear duplicate search: if the loop runs to the end, i equals the count and the
			// value is new, so values 5, 3, 5 give the list 5, 3.
			int i = 0;
			for (i = 0; i < conditionArray.Count; i++)
			{
				if (conditionArray[i] == data.conditionValue)
				{
					break;
				}
			}
			if(i == conditionArray.Count)
			{
				conditionArray.Add(data.conditionValue);
			}

			if(_rewardMailDictionary.ContainsKey(data.conditionType) == false)
			{
				_rewardMailDictionary.Add(data.conditionType, new List<RewardMailData>());
			}
			_rewardMailDictionary[data.conditionType].Add(data);
		}

		// Copied to an array and sorted ascending, so the list 5, 3 is read back by index as 3, 5.
		_socialConditionValueArray = new int[conditionArray.Count];
		for(int i = 0; i < conditionArray.Count; i++)
		{
			_socialConditionValueArray[i] = conditionArray[i];
		}

		Array.Sort<int>(_socialConditionValueArray);
	}

	public int GetRewardCountByConditionType(RewardConditionType conditionType)
	{
		return _rewardMailDictionary.ContainsKey(conditionType) == true ? _rewardMailDictionary[conditionType].Count : 0;
	}
	public RewardMailData GetRewardMailDataByConditionType(RewardConditionType conditionType, int index)
	{
		// index is not range-checked; it must be below GetRewardCountByConditionType for the same
		// type.
		return _rewardMailDictionary.ContainsKey(conditionType) == true ? _rewardMailDictionary[conditionType][index] : null;
	}

	public int GetSocialConditionValueCount()
	{
		return _socialConditionValueArray.Length;
	}
	public int GetSocialConditionValue(int index)
	{
		return _socialConditionValueArray[index];
	}

	public RewardMailData GetRewardMailDataByIndex(int index)
	{
		return GetDataByIndex(index);
	}

	public RewardMailData GetRewardMailData(int id)
	{
		return GetData(id);
	}
}
