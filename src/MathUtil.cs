using System;

/// <summary>
/// Table sine and cosine by whole degree (the angle is rounded and wrapped into 0..359), plus small
/// comparison helpers.
/// </summary>
public static class MathUtil
{
	const int TableSize = 360;
	static float[] _sinTable;
	static float[] _cosTable;

	/// <summary>
	/// Builds the tables once; later calls do nothing. The table functions also build them on first
	/// use.
	/// </summary>
	public static void Init()
	{
		if (_sinTable != null)
			return;

		float[] sin = new float[TableSize];
		float[] cos = new float[TableSize];
		for (int i = 0; i < TableSize; i++)
		{
			double rad = i * Math.PI / 180.0;
			sin[i] = (float)Math.Sin(rad);
			cos[i] = (float)Math.Cos(rad);
		}
		_cosTable = cos;
		_sinTable = sin;
	}

	static int TableIndex(float degree)
	{
		int index = (int)Math.Round(degree) % TableSize;
		return (index < 0) ? index + TableSize : index;
	}

	public static float SinTable(float degree)
	{
		Init();
		return _sinTable[TableIndex(degree)];
	}

	public static float CosTable(float degree)
	{
		Init();
		return _cosTable[TableIndex(degree)];
	}

	public static bool NearlyEqual(float a, float b, float epsilon = 0.0001f)
	{
		return Math.Abs(a - b) <= epsilon;
	}

	public static double Abs(double value)
	{
		return (value < 0) ? -value : value;
	}

	public static long Max(long[] values)
	{
		long result = 0;
		for (int i = 0; i < values.Length; i++)
		{
			if (i == 0 || values[i] > result)
				result = values[i];
		}
		return result;
	}

	/// <summary>
	/// The smallest value that is not skipValue; skipValue itself when every value is skipValue.
	/// </summary>
	public static long Min(long[] values, long skipValue)
	{
		bool found = false;
		long result = skipValue;
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] == skipValue)
				continue;
			if (!found || values[i] < result)
				result = values[i];
			found = true;
		}
		return result;
	}
}
