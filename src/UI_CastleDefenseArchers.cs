/*
 * Builds the archer-slot column of the castle defense barracks and keeps it in step with
 * drag-and-drop on unit cards. Start creates one empty frame card under each root transform. It
 * fills the cards whose slot is taken in the live equipped-archer array, then configures the
 * shared unit page view. Each drop event first writes the new slot into the live castle defense
 * data, then redraws the affected cards and the page view list, and plays a sound. The drag
 * listeners are added in Awake and removed in OnDestroy, which also flags the archer category once
 * through UpdateUnitNew.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_CastleDefenseArchers : UIBase
{
	public UI_UnitCard prefabUnitCard;
	public TweensPlayer tweensPlayer_UnitInfo;
	public float cardScale = 1.4f;
	public List<Transform> transActiveRootList;
	public UI_UnitPageView unitPageView;
	public UI_CastleDefenseBarracks barracks;
	/// <summary>
	/// Slot cards in root order; each card's index is its position plus one, and the equip handlers
	/// turn that index back into a data slot.
	/// </summary>
	private List<UI_UnitCard> activeCardList = new List<UI_UnitCard>();
	/// <summary>
	/// Set on the first UpdateUnitNew call so the category update runs once, although both the
	/// barracks close path and OnDestroy call it.
	/// </summary>
	private bool _updateUnitNew;

	private void Awake()
	{
		// All six handlers added here are removed again in OnDestroy.
		Singleton<UnitCardDragManager>.Instance.OnDragStartListener += OnNotify_DragStart;
		Singleton<UnitCardDragManager>.Instance.OnEmptyDragCardListener += OnNotify_EmptyDragCard;
		Singleton<UnitCardDragManager>.Instance.OnUnEquipCardListener += OnNotify_UnEquipCard;
		Singleton<UnitCardDragManager>.Instance.OnEquipCardListener += OnNotify_EquipCard;
		Singleton<UnitCardDragManager>.Instance.OnSwitchCardListener += OnNotify_SwitchCard;
		Singleton<UnitCardDragManager>.Instance.OnSwitchEquipCardListener += OnNotify_SwitchEquipCard;
	}

	private void Start()
	{
		for (int i = 0; i < transActiveRootList.Count; i++)
		{
			UI_UnitCard card = CreateUnit(transActiveRootList[i], Vector3.zero);
			card.dragEnable = true;
			card.cardFlag = UnitCardFlag.Frame;
			card.Load();
			// Indexes start at 1, so the first root gets index 1 and the name Active_1.
			card.index = activeCardList.Count + 1;
			card.name = $"Active_{activeCardList.Count + 1}";
			// Selection on a slot card goes to the barracks, which opens or closes the simple unit
			// view.
			card.OnSelectEventListener = barracks.OnNotify_SelectCard;
			activeCardList.Add(card);
		}
		for (int j = 0; j < Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray.Length; j++)
		{
			cCastleDefenseUnit data = Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray[j];
			if (data != null)
			{
				// Archer slots are numbered from 31 on the data side and from 1 on the card side:
				// slot 31 maps to card index 0 as passed to FindItem_Index, which is looked up
				// as a 0-based position in activeCardList, so it is card 1. A slot with no matching card is skipped.
				int index = data.slot - 31;
				UI_UnitCard uI_UnitCard = activeCardList.FindItem_Index(index);
				if (!(null == uI_UnitCard))
				{
					uI_UnitCard.cardFlag = UnitCardFlag.DefBarracks_Archer;
					uI_UnitCard.SetData(data);
					uI_UnitCard.Load();
				}
			}
		}
		// Scale, archer filter and callbacks go onto the page view before InitUnitList is called
		// with the castle defense open type.
		unitPageView.cardScale = cardScale;
		unitPageView.unitFilter.AddFlag(UnitFilter.Archer);
		unitPageView.OnUpdateCardEventListener = OnNotify_UpdateCard;
		unitPageView.OnSelectCardEventListener = barracks.OnNotify_SelectCard;
		unitPageView.InitUnitList(UnitPageViewOpenType.CastleDefence);
		PlayTutorial();
	}

	/// <summary>
	/// Starts the archer tutorial only while the archer-and-gate step of castle defense is not
	/// complete.
	/// </summary>
	public void PlayTutorial()
	{
		if (!Singleton<TutorialManager>.Instance.IsTutorialComplete_CastleDefense(TutorialState_CastleDefense.ArcherAndGate))
		{
			Singleton<TutorialManager>.Instance.PlayTutorial("Tutorial_CastleDefenseArcher");
		}
	}

	/// <summary>
	/// Instantiates a card under parent at the given local position, scaled by cardScale on x and y
	/// only (1.4 gives 1.4, 1.4, 1). Returns null if instantiation yields nothing.
	/// </summary>
	public UI_UnitCard CreateUnit(Transform parent, Vector3 location)
	{
		UI_UnitCard instance = Object.Instantiate(prefabUnitCard);
		if (null == instance)
		{
			return null;
		}
		instance.transform.SetParent(parent);
		instance.transform.localScale = new Vector3(cardScale, cardScale, 1f);
		instance.transform.localPosition = location;
		instance.gameObject.SetActive(value: true);
		return instance;
	}

	/// <summary>
	/// Refreshes the slot card showing charID; nothing happens when no slot holds that unit.
	/// </summary>
	public void UpdateUnitInfo(int charID)
	{
		UI_UnitCard uI_UnitCard = FindUnitCard(charID);
		if (!(null == uI_UnitCard))
		{
			uI_UnitCard.UpdateData();
		}
	}

	/// <summary>
	/// Linear scan of the slot cards for one whose unit number equals charID. Empty cards and
	/// destroyed entries are passed over, and null comes back when nothing matches.
	/// </summary>
	private UI_UnitCard FindUnitCard(int charID)
	{
		for (int i = 0; i < activeCardList.Count; i++)
		{
			if (!(null == activeCardList[i]) && activeCardList[i].unitInfo != null && activeCardList[i].unitInfo.unitNo == charID)
			{
				return activeCardList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Page view callback: every card it refreshes is marked as an archer card.
	/// </summary>
	public void OnNotify_UpdateCard(UI_UnitCard unitCard)
	{
		unitCard.cardFlag = UnitCardFlag.DefBarracks_Archer;
	}

	public void OnNotify_EquipCard(UI_UnitCard from, UI_UnitCard to)
	{
		// Inverse of the Start mapping: card index 1 gives slot 31, and index 3 gives slot 33.
		int slot = 31 + to.index - 1;
		Singleton<NetDataManager>.Instance.CastleDefense.SwitchArcherSlot(from.unitInfo.unitNo, slot);
		to.cardFlag = from.cardFlag;
		to.SetData(from.unitInfo);
		to.Load();
		// The dragged card came from the page view, so once its unit sits in the slot it is
		// removed from the list by its index.
		unitPageView.RemoveUnit(from.index);
		unitPageView.UpdateList();
		Singleton<SoundManager>.Instance.PlaySE(SoundName.SE_UnitCard_EquipArcher);
	}

	public void OnNotify_SwitchCard(UI_UnitCard from, UI_UnitCard to)
	{
		int slot = 31 + to.index - 1;
		Singleton<NetDataManager>.Instance.CastleDefense.SwitchArcherSlot(from.unitInfo.unitNo, slot);
		// The from card's flag and unit are saved before it is overwritten with the to card's, so
		// the two slots swap rather than both ending up with the same unit.
		UnitCardFlag cardFlag = from.cardFlag;
		cCastleDefenseUnit unitInfo = from.unitInfo;
		from.cardFlag = to.cardFlag;
		from.SetData(to.unitInfo);
		from.Load();
		to.cardFlag = cardFlag;
		to.SetData(unitInfo);
		to.Load();
		Singleton<SoundManager>.Instance.PlaySE(SoundName.SE_UnitCard_EquipArcher);
	}

	public void OnNotify_SwitchEquipCard(UI_UnitCard from, UI_UnitCard to)
	{
		int slot = 31 + to.index - 1;
		Singleton<NetDataManager>.Instance.CastleDefense.SwitchArcherSlot(from.unitInfo.unitNo, slot);
		// A list card dropped on a filled slot leaves the page view. The slot card is added to the
		// list while it still holds the unit being displaced, and only then takes the dragged
		// unit.
		unitPageView.RemoveUnit(from.index);
		unitPageView.AddUnit(to);
		to.cardFlag = from.cardFlag;
		to.SetData(from.unitInfo);
		to.Load();
		unitPageView.UpdateList();
		Singleton<SoundManager>.Instance.PlaySE(SoundName.SE_UnitCard_EquipArcher);
	}

	public void OnNotify_DragStart(UIDragCard dragCard)
	{
		if (!(null == dragCard))
		{
			dragCard.autoColor = true;
		}
	}

	public void OnNotify_EmptyDragCard(UI_UnitCard from)
	{
		// A drop onto no target unequips only cards that sit in a slot; a list card dropped there
		// is ignored.
		if (from.IsEquipCard)
		{
			OnNotify_UnEquipCard(from);
		}
	}

	public void OnNotify_UnEquipCard(UI_UnitCard from)
	{
		Singleton<NetDataManager>.Instance.CastleDefense.RemoveArcherSlot(from.unitInfo.unitNo);
		// The page view receives the card before ClearData empties it, so the list gets the
		// unequipped unit back. The card then shows as an empty frame.
		unitPageView.AddUnit(from);
		unitPageView.UpdateList();
		from.cardFlag = UnitCardFlag.Frame;
		from.ClearData();
		from.Load();
		Singleton<SoundManager>.Instance.PlaySE(SoundName.SE_UnitCard_UnequipArcher);
	}

	/// <summary>
	/// Passes the status toggle to every slot card, skipping destroyed entries.
	/// </summary>
	public void OnNotify_ToggleStatus(bool value)
	{
		for (int i = 0; i < activeCardList.Count; i++)
		{
			UI_UnitCard uI_UnitCard = activeCardList[i];
			if (!(null == uI_UnitCard))
			{
				uI_UnitCard.SetActiveStatus(value);
			}
		}
	}

	public void UpdateUnitNew()
	{
		// Does nothing when the castle defense manager does not exist, and in that case the flag
		// stays unset.
		if (Singleton<CastleDefenseManager>.IsExistInstance() && !_updateUnitNew)
		{
			_updateUnitNew = true;
			Singleton<CastleDefenseManager>.Instance.UpdateUnit(eCastleDefenseUnitType.eCastleDefenseUnitType_Archer);
			Singleton<CastleDefenseManager>.Instance.SetUnitCategory(eCastleDefenseUnitType.eCastleDefenseUnitType_Archer, false, true);
		}
	}

	protected override void OnDestroy()
	{
		if (Singleton<UnitCardDragManager>.IsExistInstance())
		{
			Singleton<UnitCardDragManager>.Instance.OnDragStartListener -= OnNotify_DragStart;
			Singleton<UnitCardDragManager>.Instance.OnEmptyDragCardListener -= OnNotify_EmptyDragCard;
			Singleton<UnitCardDragManager>.Instance.OnUnEquipCardListener -= OnNotify_UnEquipCard;
			Singleton<UnitCardDragManager>.Instance.OnEquipCardListener -= OnNotify_EquipCard;
			Singleton<UnitCardDragManager>.Instance.OnSwitchCardListener -= OnNotify_SwitchCard;
			Singleton<UnitCardDragManager>.Instance.OnSwitchEquipCardListener -= OnNotify_SwitchEquipCard;
		}
		// Runs after the listeners are removed; if OnClose already called it, the flag makes this
		// call a no-op.
		UpdateUnitNew();
	}
}
