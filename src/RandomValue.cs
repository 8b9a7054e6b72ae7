/// <summary>
/// Plain struct pairing an id with an integer probability value; both fields default to zero.
/// </summary>
public struct RandomValue
{
	public int id;
	public int probability;
}
