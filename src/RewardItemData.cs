/// <summary>
/// Holds one queued reward, either an item or a defense unit; IsItem and IsDefUnit are true only
/// when the type matches and its data was found.
/// </summary>
public class RewardItemData
{
    public int itemID;          //아이템ID
    public int count;
    public RewardType type;       //아이템 유형
    public RewardItemType reason;        //보상 이유
    public ItemData itemData;
	public DefUnitData defUnitData;

    public bool IsItem { get { return type == RewardType.Item && false == (null == itemData); } }
	public bool IsDefUnit { get { return type == RewardType.DefUnit && false == (null == defUnitData); } }
}
