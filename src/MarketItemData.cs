/// <summary>
/// One store listing, stored by productId in BenzeneManager.dicMarketItemData.
/// </summary>
public class MarketItemData
{
	public string title;
	public string currencyCode;
	public string price;
	public string description;
	public string productId;
}
