/// <summary>
/// A CameraManager.PlayZoom slow-motion curve index.
/// </summary>
public struct ZoomInType
{
	int _index;

	ZoomInType(int index)
	{
		_index = index;
	}

	public static readonly ZoomInType SetZoomPointZoom = new ZoomInType(0);

	public static implicit operator int(ZoomInType type)
	{
		return type._index;
	}
}
