/// <summary>
/// A key returned by TimeManager.SetTimeScale, converted back to the int that ReleaseTimeScale
/// takes.
/// </summary>
public struct ETimeScaleKey
{
	int _key;

	public static explicit operator ETimeScaleKey(int key)
	{
		ETimeScaleKey result;
		result._key = key;
		return result;
	}

	public static implicit operator int(ETimeScaleKey key)
	{
		return key._key;
	}
}
