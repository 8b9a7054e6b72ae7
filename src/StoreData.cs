/// <summary>
/// Parses one store row: each known header fills its field, nameid is resolved to text through the
/// game text handler, the type cell is mapped through a fixed name table, and the payment cell must
/// name a PaymentType member. The three product id columns are kept as raw strings.
/// </summary>
public class StoreData : BaseData
{
	public string name;

	/// <summary>
	/// Set through getStoreItemType, so an unknown or empty type cell becomes StoreItemType.None
	/// instead of throwing.
	/// </summary>
	public StoreItemType type;

	/// <summary>
	/// Meaning depends on type; StoreDataHandler.FindMinNumDataByItemID treats typeVal1 as an item
	/// id.
	/// </summary>
	public int typeVal1;
	public int typeVal2;

	/// <summary>
	/// StoreDataHandler.FindMinNumDataByItemID picks the row with the smallest number among rows
	/// sharing an item id.
	/// </summary>
	public int number;

	public PaymentType payment;
	public int price;

	public string aosProductId;
	public string iosProductId;
	public string oneProductId;

	public string icon;
	/// <summary>
	/// Kept as the raw text id; unlike nameid, it is not resolved to text here.
	/// </summary>
	public int explanationId;

	public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
	{
		for(int i = 0; i < headers.Length; i++)
		{
			switch(headers[i])
			{
				case "id": id = int.Parse(inputData[i]); break;
				case "namelink": break; // do nothing
				case "nameid": name = Singleton<GameDataManager>.Instance.textDataHandler.GetText(int.Parse(inputData[i])); break;
				case "type": type = getStoreItemType(inputData[i]); break;
				case "type_val1": typeVal1 = int.Parse(inputData[i]); break;
				case "type_val2": typeVal2 = int.Parse(inputData[i]); break;
				case "number": number = int.Parse(inputData[i]); break;
				case "payment": payment = (PaymentType)System.Enum.Parse(typeof(PaymentType), inputData[i]); break;
				case "price": price = int.Parse(inputData[i]); break;
				case "aos_productid": aosProductId = inputData[i]; break;
				case "ios_productid": iosProductId = inputData[i]; break;
				case "one_productid": oneProductId = inputData[i]; break;
				case "icon": icon = inputData[i]; break;
				case "explanationlink": break; // do nothing
				case "explanationid": explanationId = int.Parse(inputData[i]); break;
			}
		}

		return true;
	}

	/// <summary>
	/// Case-insensitive match on the resolved display name.
	/// </summary>
	public override bool IsMyData(string name)
	{
		return string.Compare(this.name, name, true) == 0 ? true : false;
	}

	/// <summary>
	/// Maps the cell to StoreItemType by case-insensitive comparison against a fixed list of
	/// spellings, several of which differ from the enum names, e.g. "support_item" gives
	/// SupportItem and "Def_Sword" gives DefenseSoldier. An unmatched cell returns None.
	/// </summary>
	private StoreItemType getStoreItemType(string inputData)
	{
		StoreItemType storeItemType = StoreItemType.None;
		// Null or empty input skips the whole chain and keeps None.
		if (string.IsNullOrEmpty(inputData) == false)
		{
			if (string.Compare(inputData, "Ruby", true) == 0)
			{
				storeItemType = StoreItemType.Ruby;
			}
			else if (string.Compare(inputData, "Heart", true) == 0)
			{
				storeItemType = StoreItemType.Heart;
			}
			else if (string.Compare(inputData, "Support_Item", true) == 0)
			{
				storeItemType = StoreItemType.SupportItem;
			}
            else if (string.Compare(inputData, "Support_Item_Slot", true) == 0)
            {
                storeItemType = StoreItemType.SupportItemSlot;
            }
            else if (string.Compare(inputData, "VIP", true) == 0)
            {
                storeItemType = StoreItemType.VIP;
            }
            else if (string.Compare(inputData, "Gold", true) == 0)
            {
                storeItemType = StoreItemType.Gold;
            }
			else if (string.Compare(inputData, "Add_Soldier", true) == 0)
			{
				storeItemType = StoreItemType.AddSoldier;
			}
			else if (string.Compare(inputData, "Add_ConqSoldier", true) == 0)
			{
				storeItemType = StoreItemType.AddConqSoldier;
			}
            else if (string.Compare(inputData, "ConqItem", true) == 0)
            {
                storeItemType = StoreItemType.ConqItem;
            }
            else if (string.Compare(inputData, "Roulette", true) == 0)
            {
                storeItemType = StoreItemType.Roulette;
            }
            else if (string.Compare(inputData, "ThemeOpen", true) == 0)
            {
                storeItemType = StoreItemType.ThemeOpen;
            }
			else if (string.Compare(inputData, "Def_Sword", true) == 0)
			{
				storeItemType = StoreItemType.DefenseSoldier;
			}
			else if (string.Compare(inputData, "Defense_Box", true) == 0)
			{
				storeItemType = StoreItemType.DefenseBox;
			}
			else if (string.Compare(inputData, "NormalTicket", true) == 0)
			{
				storeItemType = StoreItemType.NormalTicket;
			}
			else if (string.Compare(inputData, "RareTicket", true) == 0)
			{
				storeItemType = StoreItemType.RareTicket;
			}
			else if (string.Compare(inputData, "InitializeTicket", true) == 0)
			{
				storeItemType = StoreItemType.InitializeTicket;
			}
			else if (string.Compare(inputData, "BossTicket", true) == 0)
			{
				storeItemType = StoreItemType.BossTicket;
			}
		}

		return storeItemType;
	}
}
