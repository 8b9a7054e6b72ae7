/// <summary>
/// An item-use event, found by idx in BenzeneClientEvent.itemuseevent.
/// </summary>
public class ItemUseEvent : EventBase
{
}
