/// <summary>
/// Pairs unitInfo (level, exp) with unitData (id, cost, gained stage order ID). Each property reads
/// 0 when its source is null, and noneUnit tests only unitInfo.
/// </summary>
public class UnitCardData
{
	public cCastleDefenseUnit unitInfo;
	public DefUnitData unitData;
	
	public bool noneUnit
	{
		get {
			return null == unitInfo;
		}
	}
	
	public int gainedStageOrderID
	{
		get {
			return (unitData != null) ? unitData.gainStageOderIDArray.First() : 0;
		}
	}
	public int charID
	{
		get {
			return (unitData != null) ? unitData.id : 0;
		}
	}
	public int cost
	{
		get {
			return (unitData != null) ? unitData.cost : 0;
		}
	}
	public int level
	{
		get {
			return (unitInfo != null) ? unitInfo.level : 0;
		}
	}
	public int exp 
	{
		get {
			return (unitInfo != null) ? unitInfo.exp : 0;
		}
	}
}
