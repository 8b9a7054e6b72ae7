/// <summary>
/// Int-backed server tiers, with BDev as zero and the default.
/// </summary>
public enum ServerType : int
{
	BDev,
	Dev,
	Alpha,
	Beta,
	Release,
}
