/// <summary>
/// Screen type of the shop windows opened through UIManager.CreateShop.
/// </summary>
public class UIShop : UIBase
{
}
