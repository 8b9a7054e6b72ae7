/// <summary>
/// Suffixes of a parts' action names ("partsName_Die", "partsName_Hit").
/// </summary>
public enum BattleStageActionType
{
	Die,
	Hit,
}
