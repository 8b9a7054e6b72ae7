/// <summary>
/// Item guids of the three in-game (kiosk) items, as in UI_ItemActive.
/// </summary>
public enum IngameItemType
{
	RageOfGod = UI_ItemActive.Scenario_ItemRage,
	Bomb = UI_ItemActive.Scenario_ItemBomb,
	Lightning = UI_ItemActive.Scenario_Lightning,
}
