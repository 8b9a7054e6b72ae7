/// <summary>
/// The part every reply packet shares, read first to get its result code.
/// </summary>
public class cTempResult
{
	public int resultCode;
}
