/// <summary>
/// Thin wrapper that exposes the base handler's id and index lookups for effect rows, passing false
/// as the base constructor's third argument.
/// </summary>
public class EffectDataHandler : GenericDataHandler<EffectData>
{
	public EffectDataHandler(EDataType dataType, string filePath) : base(dataType, filePath, false ) {}

	public EffectData GetEffectData( int id )
	{
		return GetData( id );
	}

	public EffectData GetEffectDataByIndex( int index )
	{
		return GetDataByIndex( index );
	}
}
