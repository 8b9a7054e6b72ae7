/// <summary>
/// Slot of an in-game item in UI_ItemActive.itemActiveInfos and in
/// GameConstant.Scenario.ItemTutorialStageOrderNumber (the two share one order).
/// </summary>
public enum ETutorialItemType
{
	NuclearBomb,
	Radar,
	Medikit,
}
