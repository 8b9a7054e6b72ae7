/// <summary>
/// Index into a buff's three values (buff_val1..3).
/// </summary>
public enum BuffTypeIdx
{
	VAL1,
}
