/*
 * Fills one reward entry with its icon, name, amount and reason label, branching on whether the
 * reward is an item or a defense unit. SetData first resets the shared parts (amount label, name,
 * icon, race frame hidden), then lets InitItem or InitDefUnit fill the type-specific parts, so a
 * slot can be reused for another reward. The reason label and the effect object are set last for
 * every reward.
 */
using UnityEngine;

/// =====================================================
//
///  @file  UIRewardItemSlot.cs
///  @brief 아이템 보상 표시
/// 
/// =====================================================


public class UIRewardItemSlot : MonoBehaviour
{
	/// =====================================================
	///  variable
	/// =====================================================

	public UITexture textureIcon;
	public UITexture textureRaceFrame;
	public UILabel labelValue;
	public UILabel labelName;
	public UILabel labelReason;
	public GameObject objEffect;

	public RewardItemData data;
	private string _tooltipText = string.Empty;


	// --------------------------------------------------
	// funtion
	// --------------------------------------------------

	/// <summary>
	/// 데이터 셋팅
	/// </summary>
	/// <param name="rewardData">보상 아이템 데이터</param>
	public void SetData(RewardItemData rewardData)
	{
		data = rewardData;

		// The amount shows only above one; a count of 12345 prints as 12,345 with the current
		// culture's group separator, while a count of 1 hides the label.
		bool isShowValue = (rewardData.count > 1);
		if (labelValue.gameObject.activeSelf != isShowValue)
			labelValue.gameObject.SetActive(isShowValue);
		
		if (isShowValue)
			labelValue.text = string.Format("{0:n0}", rewardData.count);

		labelName.gameObject.SetActive(true);
		textureIcon.gameObject.SetActive(true);
		if (null != textureRaceFrame) textureRaceFrame.gameObject.SetActive(false);


		// A reward that is neither an item nor a unit leaves the name label and icon with whatever
		// they showed before, though both were just switched on.
		if (rewardData.IsItem)
		{
			InitItem(rewardData.itemData);
		}
		else if (rewardData.IsDefUnit)
		{
			InitDefUnit(rewardData.defUnitData);
		}

		UpdateReasonText(rewardData.reason);

		if (null != objEffect) objEffect.SetActive(true);
		
	}
	
	
	
	
	// --------------------------------------------------
	// funtion
	// --------------------------------------------------
	
	/// <summary>
	/// 아이템으로 초기화
	/// </summary>
	/// <param name="itemData">아이템 정보</param>
	private void InitItem(ItemData itemData)
	{
		if (itemData == null) return;

		labelName.text = itemData.name;
		textureIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(itemData.icon);
	}

	/// <summary>
	/// 캐릭터로 초기화
	/// </summary>
	/// <param name="defUnitData">캐릭터 정보</param>
	private void InitDefUnit(DefUnitData defUnitData)
	{
		if (defUnitData == null) return;
        
		labelName.text = defUnitData.name;
        textureIcon.mainTexture = CastleDefenseUtil.LoadHeroPortrait(defUnitData);

		// The race frame depends on the unit's UnitData; without it the frame stays hidden as
		// SetData left it.
		UnitData unitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(defUnitData.unitId);
		if (unitData != null)
		{
			// The race frame is turned on here; SetData turns it off before each reward is shown.
			textureRaceFrame.gameObject.SetActive(true);
			textureRaceFrame.mainTexture = CastleDefenseUtil.LoadRaceFrame(unitData);
		}
	}

	public void UpdateReasonText(RewardItemType reason)
	{
		// Only FirstClear and NewRecord show the label, each with its own text id; every other
		// reason hides it.
		switch(reason)
		{
		case RewardItemType.FirstClear:
			labelReason.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(16201);
			labelReason.gameObject.SetActive(true);
			break;
		case RewardItemType.NewRecord:
			labelReason.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(16200);
			labelReason.gameObject.SetActive(true);
			break;
		default :
			labelReason.gameObject.SetActive(false);
			break;
		}
	}


	public void OnShowTooltip()
	{
		if (_tooltipText.Length == 0 && data.IsItem == true)
		{
			_tooltipText = data.itemData.explanation;
		}
	}

	public void OnHideTooltip()
	{
	}
}
