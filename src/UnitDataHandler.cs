/// <summary>
/// Typed handler for UnitData rows, built with the base's third flag true, unlike TextDataHandler.
/// </summary>
public class UnitDataHandler : GenericDataHandler<UnitData>
{
	public const int DataVersion = 1;
	
	public UnitDataHandler( EDataType dataType, string filePath)  : base(dataType, filePath, true)
	{
	}

	public UnitData GetUnitData(int unitIdx)
	{
		UnitData unitData;
		unitData = GetData(unitIdx);

		
		return unitData;
	}
}
