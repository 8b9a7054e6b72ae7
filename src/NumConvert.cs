using System.Text;

/// <summary>
/// Number formatting helpers.
/// </summary>
public static class NumConvert
{
	static readonly int[] _romeValues = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
	static readonly string[] _romeDigits = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

	/// <summary>
	/// Roman numerals: 14 gives "XIV". Zero or less gives an empty string.
	/// </summary>
	public static string ArabToRome(int number)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < _romeValues.Length; i++)
		{
			while (number >= _romeValues[i])
			{
				sb.Append(_romeDigits[i]);
				number -= _romeValues[i];
			}
		}
		return sb.ToString();
	}
}
