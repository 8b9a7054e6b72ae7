/// <summary>
/// A CameraManager.PlayZoom color correction curve index.
/// </summary>
public struct ZoomCorrectType
{
	int _index;

	ZoomCorrectType(int index)
	{
		_index = index;
	}

	public static readonly ZoomCorrectType NONE = new ZoomCorrectType(0);

	public static implicit operator int(ZoomCorrectType type)
	{
		return type._index;
	}
}
