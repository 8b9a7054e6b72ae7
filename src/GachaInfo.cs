/// <summary>
/// One entry of a gacha list as the server sent it (packetInfo), its place in the list, and the item
/// row it names; a single-unit defence box also carries that unit's row.
/// </summary>
public class GachaInfo
{
	public int index;
	public cGachaItemInfo packetInfo;
	public ItemData itemData;
	public DefUnitData defUnitData;

	public GachaInfo(int index, cGachaItemInfo packetInfo)
	{
		this.index = index;
		this.packetInfo = packetInfo;

		itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(packetInfo.itemNo);
		if (null != itemData && itemData.IsDefenseUnit())
		{
			defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(itemData.typeVal2Array[0]);
		}
	}
}
