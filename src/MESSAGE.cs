/// <summary>
/// MessageData ids, named after their number.
/// </summary>
public enum MESSAGE
{
	STORE_PURCHACE_MSG_33 = 33,
	STORE_GOLD_GOTO_GOLD_SHOP_MSG_34 = 34,
	STORE_PURCHACE_MSG_1315 = 1315,
}
