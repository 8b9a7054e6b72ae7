/// <summary>
/// Item method kinds numbered from zero, with PASSIVE first and default.
/// </summary>
public enum ItemMethodType
{
	PASSIVE,
	ACTIVE,
	SPECIAL,
	DEFENSE,
	BeforeBattle,
	OverHead

}
