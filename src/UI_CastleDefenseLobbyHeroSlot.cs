/*
 * Fills one hero slot of the castle defense lobby from a unit-level record. SetUI looks up the
 * unit definition through the game data manager, switches between the empty icon and the hero
 * portrait, and picks a sprite for each of the two skill icons. A skill icon is Empty when its
 * buff is missing or has id zero. Otherwise it is Active or Deactive, depending on whether the
 * buff's first condition passes for this slot against the equipped hero array. SetUI ends by
 * refreshing the new-unit badge, which can also be refreshed alone.
 */
using UnityEngine;

public class UI_CastleDefenseLobbyHeroSlot : MonoBehaviour
{
    private enum SkillIconType
    {
        Empty,
        Active,
        Deactive
    }

    public DefUnitData _UnitData {get; private set;}
    public DefUnitLevelData UnitLevelData {get; private set;}

    public UISprite _EmptyIcon = null;
    public UISprite _CharImageIcon = null;
    public UISprite _Skill0Icon = null;
    public UISprite _Skill1Icon = null;
    public UISprite _GradeFrame = null;

    public GameObject _ObjNewImage = null;
    public string[] _GradeSpriteName;

    public void SetUI(DefUnitLevelData unitLevelData, int slotNumber)
    {
        UnitLevelData = unitLevelData;
        if (unitLevelData != null)
        {
            _UnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(UnitLevelData.defUnitId);
        }
        else
        {
            _UnitData = null;
        }

        // This tests the looked-up definition, not the argument, so a level record whose unit id
        // has no definition is still drawn as an empty slot.
        if (_UnitData == null)
        {
            //emptySlot
            if (_EmptyIcon != null) _EmptyIcon.gameObject.SetActive(true);
            _CharImageIcon.gameObject.SetActive(false);

            if (_Skill0Icon != null) _Skill0Icon.spriteName = string.Empty;
            if (_Skill1Icon != null) _Skill1Icon.spriteName = string.Empty;
        }
        else
        {
            if (_EmptyIcon != null) _EmptyIcon.gameObject.SetActive(false);
            _CharImageIcon.gameObject.SetActive(true);
            _CharImageIcon.atlas = Singleton<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasName.Heroes);
            _CharImageIcon.spriteName = _UnitData.icon;

            // buffData2 drives the first skill icon and buffData3 the second, and both checks use
            // the same slot number.
            setSkillIcon(_Skill0Icon, slotNumber, unitLevelData.buffData2);
            setSkillIcon(_Skill1Icon, slotNumber, unitLevelData.buffData3);
        }

        UpdateNewUnitState();
    }

    private void setSkillIcon(UISprite skillIcon, int slotNum, DefUnitLevelData.BuffData buffData)
    {
        cCastleDefenseUnit[] castleDefenseUnitListArray = Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray;
        if (skillIcon == null)
            return;

        if (buffData == null || buffData.buffId == 0)
        {
            skillIcon.spriteName = getSkillIconName(SkillIconType.Empty);
            return;
        }

        // Starting at true means a buff with no first condition counts as active.
        bool conditionCheck = true;
        if (buffData.buffFirstConditionData != null)
        {
            conditionCheck &= buffData.buffFirstConditionData.conditionValueData.Check(slotNum, castleDefenseUnitListArray);
        }

        skillIcon.spriteName = getSkillIconName(conditionCheck ? SkillIconType.Active : SkillIconType.Deactive);
    }

    private string getSkillIconName(SkillIconType type)
    {
        // The enum name goes into the sprite name, e.g. Deactive gives
        // DefBattle_HeroSkillDeactive_Img, so renaming a member changes the sprite looked up.
        return string.Format("DefBattle_HeroSkill{0}_Img", type.ToString());
    }

    public void UpdateNewUnitState()
    {
        bool isNewUnit = (_UnitData == null) ? false : Singleton<CastleDefenseManager>.Instance.IsNewUnit(_UnitData.id);

        if (_ObjNewImage.activeSelf != isNewUnit)
        {
            _ObjNewImage.SetActive(isNewUnit);
        }

        if (isNewUnit)
        {
            // While the badge shows, the unit's category is flagged too, after the data unit type
            // is converted to the server enum.
            eCastleDefenseUnitType unitType = CastleDefenseManager.UnitTypeToServerUnitType(_UnitData.unitType);
            Singleton<CastleDefenseManager>.Instance.SetUnitCategory(unitType, true, false);
        }
    }
}
