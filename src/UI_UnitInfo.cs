using UnityEngine;

/// <summary>
/// Unit information popup opened from a map spot, a gacha slot or a unit slot: portrait, grade,
/// name, race and description, and the stage where the unit can be recruited.
/// </summary>
public class UI_UnitInfo : UIBase
{
	public UITexture textureCharacter;
	public UILabel labelGrade;
	public UILabel labelName;
	public UILabel labelForce;
	public UILabel labelTip;

	private DefUnitData _defUnitData = null;

	/// <summary>
	/// Showing the same unit again does nothing unless force is set.
	/// </summary>
	public void Init(DefUnitData defUnitData, bool force)
	{
		if (null == defUnitData || (_defUnitData == defUnitData && !force))
		{
			return;
		}
		_defUnitData = defUnitData;

		Color gradeColor = UIConfig_CastleDefense.GetUnitGradeNameColor(defUnitData.unitGrade);
		labelGrade.color = gradeColor;
		labelName.color = gradeColor;
		labelGrade.text = string.Format("<{0}>", defUnitData.GradeName());
		labelName.text = defUnitData.name;

		if (defUnitData.IsHeroUnit())
		{
			labelForce.text = string.Format("[{0}: {1}]", CastleDefenseUtil.GetUnitRaceName(defUnitData), defUnitData.explanation);
		}
		else
		{
			labelForce.text = string.Format("[{0}]", defUnitData.explanation);
		}

		textureCharacter.mainTexture = CastleDefenseUtil.LoadHeroPortrait(defUnitData);

		// Same tip texts as the unit simple view: the recruiting stage, or the general hint.
		int gainStageOderID = (null != defUnitData.gainStageOderIDArray && defUnitData.gainStageOderIDArray.Length > 0) ? defUnitData.gainStageOderIDArray[0] : 0;
		if (gainStageOderID > 0)
		{
			labelTip.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10028, gainStageOderID);
		}
		else
		{
			labelTip.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10029);
		}
	}

	public void OnClose()
	{
		Singleton<UIManager>.Instance.DestroyUI("UnitInfo");
	}

	public override bool AndroidBackButton()
	{
		OnClose();
		return true;
	}
}
