/// <summary>
/// A game-shop purchase event, listed in BenzeneClientEvent.gameshopevent.
/// </summary>
public class GameShopEvent : EventBase
{
}
