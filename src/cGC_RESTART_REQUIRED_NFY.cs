/// <summary>
/// Extends no base class, unlike the other bodies here, so its single resultCode is its only field.
/// </summary>
public class cGC_RESTART_REQUIRED_NFY
{
	public int resultCode;
}
