/// <summary>
/// None is 0, so an unset box has no type.
/// </summary>
public enum RandomBoxType
{
	None,
	Buff, //Â·Â£Â´ArmyBoxÂ¹Ã
	Item,  //Â¾Ã†ÃŒÃÃŠBoxÂ¹Ã
}
