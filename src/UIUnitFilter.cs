/*
 * Keeps a UnitFilter bit mask in sync with a set of toggle buttons: one per race, an all-races
 * button and an empty-unit button. UpdateFilter copies button states into the mask, and
 * UpdateFilterByFlag copies the mask back onto the buttons. Button clicks arrive through
 * OnNotify_UpdateFilter, which first applies the all-races button to every race button and then
 * rebuilds the mask.
 */
using UnityEngine;
using System.Collections.Generic;

/// =====================================================
///  @file UIUnitFilter.cs
///  @brief 캐릭터 필터
/// 
/// =====================================================


/// =====================================================
///  @class UIUnitFilter
///  @brief 캐릭터 필터
/// 
/// =====================================================

public class UIUnitFilter : MonoBehaviour
{

	/// =====================================================
	///  variable
	/// =====================================================

	[EnumFlag]
	public UnitFilter activeFilter;

	public UIUnitFilterButton emptyUnitShowFilter;
	public UIUnitFilterButton allRaceFilter;
	public List<UIUnitFilterButton> raceFilterList = new List<UIUnitFilterButton>();


	public bool checkRaceFilter = true;


	/// =====================================================
	///  function
	/// =====================================================


	/// <summary>
	/// 필터의 상태에 따라 필터 값을 업데이트합니다.
	/// </summary>
	public void UpdateFilter()
	{
		// The all-races button ends up checked only when every race button is active, which also
		// holds for an empty list; its own flag is never added to or removed from the mask here.
		bool allRace = true;
		for (int i = 0; i < raceFilterList.Count; i++)
		{
			if(!raceFilterList[i].active)
			{
				allRace = false;
			}
			UpdateFlag(raceFilterList[i]);
		}
		allRaceFilter.SetActive(allRace);

		UpdateFlag(emptyUnitShowFilter);
	}

	public void UpdateFilterByFlag()
	{
		bool allRace = true;
		for (int i = 0; i < raceFilterList.Count; i++)
		{
			UIUnitFilterButton filter = raceFilterList[i];
			if (null == filter) continue;
			filter.SetActive(HasFlag(filter.flag));

			if (!filter.active)
			{
				allRace = false;
			}
		}
		allRaceFilter.SetActive(allRace);
		emptyUnitShowFilter.SetActive(HasFlag(emptyUnitShowFilter.flag));
	}

	public void AddFlag(UnitFilter flag)
	{
		activeFilter = (UnitFilter)DirtyFlagInt.Add((int)activeFilter, (int)flag);
	}

	public bool HasFlag(UnitFilter flag)
	{
		// A zero flag always reports false, so a button whose flag is unset never shows as
		// checked.
		if ((int)flag == 0) return false;
		return DirtyFlagInt.Has((int)activeFilter, (int)flag);
	}


	private void UpdateFlag(UIUnitFilterButton filter)
	{
		if (filter.active)
		{
			activeFilter = (UnitFilter)DirtyFlagInt.Add((int)activeFilter, (int)filter.flag);
		}
		else
		{
			activeFilter = (UnitFilter)DirtyFlagInt.Remove((int)activeFilter, (int)filter.flag);
		}
	}


	/// =====================================================
	///  event
	/// =====================================================

	public void OnNotify_UpdateFilter(UIUnitFilterButton filterButton)
	{
		// Toggling the all-races button forces every race button to its new state; the mask is
		// rebuilt afterwards in either case.
		if (filterButton == allRaceFilter)
		{
			for (int i = 0; i < raceFilterList.Count; i++)
			{
				raceFilterList[i].SetActive(allRaceFilter.active);
			}
		}

		UpdateFilter();
	}


	public void OnNotify_Toggle()
	{
		gameObject.SetActive(!gameObject.activeSelf);
	}

	public void OnNotify_Close()
	{
		gameObject.SetActive(false);
	}
}
