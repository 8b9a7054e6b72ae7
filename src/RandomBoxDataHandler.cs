/// <summary>
/// Typed wrapper over GenericDataHandler for RandomBoxData, offering lookup by list position and by
/// id through the base class.
/// </summary>
public class RandomBoxDataHandler : GenericDataHandler<RandomBoxData>
{
	public RandomBoxDataHandler(EDataType dataType, string filePath) : base(dataType, filePath, false)
	{
	}

	public RandomBoxData GetRandomBoxData(int index)
	{
		return GetDataByIndex(index);
	}

	public RandomBoxData GetRandomBoxDataById(int id)
	{
		return GetData(id);
	}
}
