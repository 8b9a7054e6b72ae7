using UnityEngine;

/// <summary>
/// Holds a 3D hero card (or gate card) for a unit: set defUnitScriptData, optionally
/// defUnitLevelData, then LoadHeroCard replaces any earlier card with one for that unit.
/// </summary>
public class UIHeroSlot : MonoBehaviour
{
	public UILabel labelLevel;

	// Set at run time only; the card is created by LoadHeroCard.
	[System.NonSerialized] public UI_HeroCard heroCard;
	[System.NonSerialized] public DefUnitData defUnitScriptData;
	[System.NonSerialized] public DefUnitLevelData defUnitLevelData;

	public void LoadHeroCard()
	{
		if (null != heroCard)
		{
			Destroy(heroCard.gameObject);
			heroCard = null;
		}

		if (null == defUnitScriptData)
		{
			return;
		}

		// Without level data, or with data of another unit, the level 1 row is shown.
		DefUnitLevelData levelData = defUnitLevelData;
		if (null == levelData || levelData.defUnitId != defUnitScriptData.id)
		{
			levelData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(defUnitScriptData.id, 1);
		}
		if (null == levelData)
		{
			return;
		}

		string uiName = "GateCard";
		if (!defUnitScriptData.IsGateUnit())
		{
			DefRaceType race = DefRaceType.MILITIA;
			Singleton<CastleDefenseManager>.Instance.GetDefUnitRace(defUnitScriptData, ref race);
			uiName = Singleton<CastleDefenseManager>.Instance.GetHeroCardUIName(race);
		}

		// Not unique, so several slots can each hold a card of the same kind.
		heroCard = Singleton<UIManager>.Instance.CreateUI<UI_HeroCard>(uiName, true, false);
		if (null == heroCard)
		{
			return;
		}

		heroCard.transform.parent = transform;
		heroCard.transform.localPosition = Vector3.zero;
		heroCard.useDisable = false;
		heroCard.copyMaterial = !defUnitScriptData.IsGateUnit();
		heroCard.Init(defUnitScriptData, levelData, null);

		if (null != labelLevel)
		{
			labelLevel.text = levelData.level.ToString();
		}
	}
}
