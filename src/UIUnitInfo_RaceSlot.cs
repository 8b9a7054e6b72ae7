/*
 * Shows one race's mark, frame and name; Init fills all three from the DefRaceType through
 * CastleDefenseUtil and can be called again to switch the slot to another race.
 */
using UnityEngine;

/// =====================================================
///  @file UIUnitInfo_RaceSlot.cs
///  @brief 영웅 정보,종족 슬롯
/// 
/// =====================================================


/// =====================================================
///  @class UIUnitInfo_RaceSlot
///  @brief 영웅 정보,종족 슬롯
/// 
/// =====================================================

public class UIUnitInfo_RaceSlot : UIBase
{
	/// =====================================================
	///  variable
	/// =====================================================

	
	public UITexture textureRaceFrame;
	public UITexture textureRaceIcon;
	public UILabel   labelRaceName;


	/// =====================================================
	///  function
	/// =====================================================


	public void Init(DefRaceType defRaceType)
	{
		textureRaceIcon.mainTexture = CastleDefenseUtil.LoadRaceMark(defRaceType);
		textureRaceFrame.mainTexture = CastleDefenseUtil.LoadRaceFrame(defRaceType);
		labelRaceName.text = CastleDefenseUtil.GetUnitRaceName(defRaceType);
	}
}
