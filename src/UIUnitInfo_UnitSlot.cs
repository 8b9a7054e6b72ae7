/*
 * Shows one defense unit's portrait, race frame, grade icon and a name colored by grade, and opens
 * the unit info window when clicked. Init loads the unit by id and its level 1 data;
 * OnNotify_Click reuses the unit stored by Init.
 */
using UnityEngine;

/// =====================================================
///  @file UIUnitInfo_UnitSlot.cs
///  @brief 영웅 정보, 각 캐릭터에 대한 정보 슬롯
/// 
/// =====================================================


/// =====================================================
///  @class UIUnitInfo_UnitSlot
///  @brief 영웅 정보, 각 캐릭터에 대한 정보 슬롯
/// 
/// =====================================================

public class UIUnitInfo_UnitSlot : MonoBehaviour
{	
	public UITexture textureRace;
	public UITexture textureChacter;
	public UISprite  spriteGrade;
	public UILabel labelName;
	
	
	/// =====================================================
	///  variable
	/// =====================================================
	
	
    private DefUnitData _defUnitData = null;


	/// =====================================================
	///  function
	/// =====================================================	
	
	public void Init(int charID)
	{
		_defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(charID);
		// A missing unit leaves the slot's visuals unchanged, and clicks then do nothing.
		if (_defUnitData == null) return;

		DefUnitLevelData defUnitLevelData = DefUnitLevelDataHandlerExtention.GetDataByCharIDLevel(Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler,charID, 1);
		// Missing level 1 data also leaves the visuals unchanged, but the unit is already stored,
		// so a click still opens its info.
		if (defUnitLevelData == null) return;

		textureChacter.mainTexture = CastleDefenseUtil.LoadHeroPortrait(_defUnitData);
		textureRace.mainTexture = CastleDefenseUtil.LoadRaceFrame(defUnitLevelData.unitData);
		spriteGrade.spriteName = _defUnitData.gradeIcon;
		labelName.text = _defUnitData.name;
		labelName.color = UIConfig_CastleDefense.GetUnitGradeColor(_defUnitData.unitGrade);
	}


	public void OnNotify_Click()
    {
		if (_defUnitData == null) return;

		UI_UnitInfo ui = Singleton<UIManager>.Instance.GetUI<UI_UnitInfo>("UnitInfo");
		if (null == ui) return;

		ui.Init(_defUnitData, false);
	}
}
