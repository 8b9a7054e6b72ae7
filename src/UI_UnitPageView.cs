using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of units that are not in a slot (castle defense or boss deck), filtered by unitFilter:
/// unit type, race and, with EmptyUnitShow, the units not owned yet as preview cards. Deck screens
/// move units in and out with RemoveUnit / AddUnit and redraw with UpdateList.
/// </summary>
public class UI_UnitPageView : UIBase
{
	public UI_UnitCard prefabUnitCard;
	public Transform transCardRoot;
	public UIGrid gridUnitCard;
	public UIUnitFilter unitFilter;
	public TweensPlayer tweensPlayer_UnitInfo;
	public float cardScale = 1f;

	public Action<UI_UnitCard> OnUpdateCardEventListener;
	public Action<UI_UnitCard> OnSelectCardEventListener;

	private UnitPageViewOpenType _openType = UnitPageViewOpenType.CastleDefence;
	private List<cCastleDefenseUnit> _unitList = new List<cCastleDefenseUnit>();
	private List<UI_UnitCard> _cardList = new List<UI_UnitCard>();
	private bool _activeStatus = false;

	/// <summary>
	/// Takes every unequipped unit of the chosen deck that passes the filter.
	/// </summary>
	public void InitUnitList(UnitPageViewOpenType openType)
	{
		_openType = openType;
		_unitList.Clear();

		cCastleDefenseUnit[] unitArray = (openType == UnitPageViewOpenType.Boss)
			? Singleton<NetDataManager>.Instance.Boss.unitArray
			: Singleton<NetDataManager>.Instance.CastleDefense.unitArray;

		if (null != unitArray)
		{
			for (int i = 0; i < unitArray.Length; ++i)
			{
				cCastleDefenseUnit unit = unitArray[i];
				if (null == unit || DefUnitSlotType.NotAssigned != unit.slot)
				{
					continue;
				}

				if (IsShowUnit(Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(unit.unitNo)))
				{
					_unitList.Add(unit);
				}
			}
		}

		UpdateList();
	}

	public void RemoveUnit(int index)
	{
		if (index < 0 || index >= _unitList.Count)
		{
			return;
		}
		_unitList.RemoveAt(index);
	}

	/// <summary>
	/// Takes the card's unit as it is now; callers reuse the card for another unit right after.
	/// </summary>
	public void AddUnit(UI_UnitCard unitCard)
	{
		if (null == unitCard || null == unitCard.unitInfo || _unitList.Contains(unitCard.unitInfo))
		{
			return;
		}
		_unitList.Add(unitCard.unitInfo);
		_unitList.Sort(Singleton<NetDataManager>.Instance.CastleDefense.SortByUnit);
	}

	/// <summary>
	/// Redraws the cards: one per listed unit (its list index is the card index), then the preview
	/// cards of units not owned when the filter asks for them.
	/// </summary>
	public void UpdateList()
	{
		List<DefUnitData> previewList = new List<DefUnitData>();
		if (null != unitFilter && unitFilter.HasFlag(UnitFilter.EmptyUnitShow))
		{
			List<DefUnitData> dataList = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetDataList();
			for (int i = 0; null != dataList && i < dataList.Count; ++i)
			{
				if (!IsOwnedUnit(dataList[i].id) && IsShowUnit(dataList[i]))
				{
					previewList.Add(dataList[i]);
				}
			}
		}

		int count = _unitList.Count + previewList.Count;
		while (_cardList.Count < count)
		{
			_cardList.Add(CreateCard());
		}
		while (_cardList.Count > count)
		{
			UI_UnitCard last = _cardList[_cardList.Count - 1];
			_cardList.RemoveAt(_cardList.Count - 1);
			Destroy(last.gameObject);
		}

		for (int i = 0; i < count; ++i)
		{
			UI_UnitCard card = _cardList[i];
			card.index = i;
			card.OnSelectEventListener = OnSelectCardEventListener;

			if (i < _unitList.Count)
			{
				card.cardFlag = UnitCardFlag.NoneUnit;
				if (null != OnUpdateCardEventListener)
				{
					OnUpdateCardEventListener(card);
				}
				card.SetData(_unitList[i]);
				card.dragEnable = true;
			}
			else
			{
				card.cardFlag = UnitCardFlag.NoneUnit;
				card.SetData(previewList[i - _unitList.Count]);
				card.dragEnable = false;
			}
			card.activeStatus = _activeStatus;
			card.Load();
		}

		if (null != gridUnitCard)
		{
			gridUnitCard.Reposition();
		}
	}

	public void UpdateUnitInfo(int unitNo)
	{
		for (int i = 0; i < _cardList.Count; ++i)
		{
			UI_UnitCard card = _cardList[i];
			if (null != card && null != card.unitInfo && card.unitInfo.unitNo == unitNo)
			{
				card.UpdateData();
			}
		}
	}

	public void OnNotify_ToggleStatus(bool value)
	{
		_activeStatus = value;
		for (int i = 0; i < _cardList.Count; ++i)
		{
			if (null != _cardList[i])
			{
				_cardList[i].SetActiveStatus(value);
			}
		}
	}

	private UI_UnitCard CreateCard()
	{
		Transform parent = (null != transCardRoot) ? transCardRoot : ((null != gridUnitCard) ? gridUnitCard.transform : transform);

		UI_UnitCard card = GameObject.Instantiate(prefabUnitCard) as UI_UnitCard;
		card.transform.SetParent(parent);
		card.transform.localScale = new Vector3(cardScale, cardScale, 1f);
		card.transform.localPosition = Vector3.zero;
		card.gameObject.SetActive(true);
		card.name = string.Format("Unit_{0}", _cardList.Count + 1);
		return card;
	}

	private bool IsOwnedUnit(int unitNo)
	{
		cCastleDefenseUnit[] unitArray = (_openType == UnitPageViewOpenType.Boss)
			? Singleton<NetDataManager>.Instance.Boss.unitArray
			: Singleton<NetDataManager>.Instance.CastleDefense.unitArray;

		for (int i = 0; null != unitArray && i < unitArray.Length; ++i)
		{
			if (null != unitArray[i] && unitArray[i].unitNo == unitNo)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Type flags must match; race flags only narrow the list when at least one is set and the
	/// filter checks races.
	/// </summary>
	private bool IsShowUnit(DefUnitData defUnitData)
	{
		if (null == defUnitData || null == unitFilter)
		{
			return null != defUnitData;
		}

		UnitFilter typeFlag = UnitFilter.None;
		switch (defUnitData.unitType)
		{
			case DefUnitType.Hero:		typeFlag = UnitFilter.Hero; break;
			case DefUnitType.Archer:	typeFlag = UnitFilter.Archer; break;
			case DefUnitType.Gate:		typeFlag = UnitFilter.Gate; break;
		}
		if (!unitFilter.HasFlag(typeFlag))
		{
			return false;
		}

		if (!unitFilter.checkRaceFilter || 0 == ((int)unitFilter.activeFilter & (int)UnitFilter.AllRace))
		{
			return true;
		}

		UnitFilter raceFlag = UnitFilter.EtcRace;
		DefRaceType race = DefRaceType.MILITIA;
		if (Singleton<CastleDefenseManager>.Instance.GetDefUnitRace(defUnitData, ref race))
		{
			switch (race)
			{
				case DefRaceType.MILITIA:		raceFlag = UnitFilter.Militia; break;
				case DefRaceType.EMPIRE:		raceFlag = UnitFilter.Empire; break;
				case DefRaceType.GOBLIN:		raceFlag = UnitFilter.Goblin; break;
				case DefRaceType.ELF:			raceFlag = UnitFilter.Elf; break;
				case DefRaceType.LYCANTHROPE:	raceFlag = UnitFilter.Lycanthrope; break;
			}
		}
		return unitFilter.HasFlag(raceFlag);
	}
}
