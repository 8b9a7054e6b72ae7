/*
 * Fills one gacha result slot from a GachaInfo and opens a detail window when the slot is clicked.
 * SetData stores the info and picks one of two layouts. The defense-unit layout shows a hero
 * portrait, a race frame, a grade sprite and a grade glow. The item layout shows the item icon and
 * hides those extras. OnNotify_Click reads the same stored info, so SetData must run before any
 * click.
 */
using UnityEngine;

public class UIShopGachaSlot : MonoBehaviour
{ 
    public UITexture textureIcon;
    public UITexture textureRaceIcon;
    public UILabel labelCount;

    public UISprite spriteGrade;

    public GameObject fxRare;
    public GameObject fxLegend;

    static Color nameDefaultColor = Color.white;

    /// <summary>
    /// Null until SetData runs; OnNotify_Click dereferences it.
    /// </summary>
    GachaInfo gachaInfo;

    public void SetData(GachaInfo data)
    {
        gachaInfo = data;
        // The unit layout needs both a unit record and an item flagged as a defense unit; an item
        // without that flag uses the icon path even when defUnitData is set.
        if(null != data.defUnitData && data.itemData.IsDefenseUnit())
        {
            // Static unit table row looked up by unitId; it is used only to load the race frame.
            UnitData unitdata = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(data.defUnitData.unitId);
            textureIcon.mainTexture = CastleDefenseUtil.LoadHeroPortrait(data.defUnitData);
            // Only heroes and archers show the race frame and grade sprite; other defense units
            // hide both but still get a grade glow from UdpateGradeFx below.
            if(data.defUnitData.IsHeroUnit() || data.defUnitData.IsArcher())
            {
                textureRaceIcon.mainTexture = CastleDefenseUtil.LoadRaceFrame(unitdata);
                spriteGrade.spriteName = data.defUnitData.gradeIcon;
                if (false == textureRaceIcon.gameObject.activeSelf)
                {
                    textureRaceIcon.gameObject.SetActive(true);
                }
                if (false == spriteGrade.gameObject.activeSelf)
                {
                    spriteGrade.gameObject.SetActive(true);
                }
            }
            else
            {
                if (true == textureRaceIcon.gameObject.activeSelf)
                {
                    textureRaceIcon.gameObject.SetActive(false);
                }
                if (true == spriteGrade.gameObject.activeSelf)
                {
                    spriteGrade.gameObject.SetActive(false);
                }
            }
            UdpateGradeFx(data.defUnitData.unitGrade);
        }
        else
        {
            // Both glows are switched off here; without this, calling SetData again on a slot that
            // showed a Rare or Legend unit would leave its glow on.
            fxRare.SetActive(false);
            fxLegend.SetActive(false);
            textureIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(data.itemData.icon);
            if (true == textureRaceIcon.gameObject.activeSelf)
            {
                textureRaceIcon.gameObject.SetActive(false);
            }
            if (true == spriteGrade.gameObject.activeSelf)
            {
                spriteGrade.gameObject.SetActive(false);
            }
        }
        // gachaInfo equals data at this point, so the count always comes from the packet of the
        // info just set.
        labelCount.text = gachaInfo.packetInfo.itemCount.ToString();
    }
    /// <summary>
    /// Leaves at most one glow active: Rare turns on fxRare only, Legend turns on fxLegend only,
    /// and every other grade turns both off.
    /// </summary>
    public void UdpateGradeFx(DefUnitGradeType gradeType)
    {
        switch(gradeType)
        {
            case DefUnitGradeType.Rare:
                fxRare.SetActive(true);
                fxLegend.SetActive(false);
                break;
            case DefUnitGradeType.Legend:
                fxRare.SetActive(false);
                fxLegend.SetActive(true);
                break;
            default:
                fxRare.SetActive(false);
                fxLegend.SetActive(false);
                break;
        }
    }

	public void OnNotify_Click()
	{
        // Uses the same test as SetData, so a unit slot opens UnitInfo and an item slot opens
        // ItemInfo, matching what the slot shows.
        if(null != gachaInfo.defUnitData && gachaInfo.itemData.IsDefenseUnit())
        {
            UI_UnitInfo ui = Singleton<UIManager>.Instance.CreateUI<UI_UnitInfo>("UnitInfo", false, true);
            // When CreateUI returns null, nothing opens and the click is ignored.
            if(null != ui)
            {
                ui.Init(gachaInfo.defUnitData, false);
            }
        }
        else if(null != gachaInfo.itemData)
        {
            UI_ItemInfo ui = Singleton<UIManager>.Instance.CreateUI<UI_ItemInfo>("ItemInfo", false, true);
            if(null != ui)
            {
                ui.Init(gachaInfo.itemData);
            }
        }
	}
}
