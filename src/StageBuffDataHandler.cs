/// <summary>
/// Typed handler for stage buffs with index and id lookups; it passes true as the third base
/// constructor argument, where most handlers here pass false.
/// </summary>
public class StageBuffDataHandler : GenericDataHandler<StageBuffData>
{
	public StageBuffDataHandler(EDataType dataType, string filePath) : base(dataType, filePath, true)
	{

	}
	public StageBuffData GetStageBuffDataByIndex(int index)
	{
		return GetDataByIndex(index);
	}

	public StageBuffData GetStageBuffData(int id)
	{
		return GetData(id);
	}
}
