/// <summary>
/// Bit flags kept in an int.
/// </summary>
public static class DirtyFlagInt
{
	public static int Add(int value, int flag)
	{
		return value | flag;
	}

	public static int Remove(int value, int flag)
	{
		return value & ~flag;
	}

	/// <summary>
	/// True when every bit of flag is set in value.
	/// </summary>
	public static bool Has(int value, int flag)
	{
		return (value & flag) == flag;
	}
}
