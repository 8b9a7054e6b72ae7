/// <summary>
/// Holds an int resultCode and one cGameCheatInfo object named cheat.
/// </summary>
public class cGC_DEV_CHEAT_RES : cClientResBasePacketBody
{
	public int resultCode;
    public cGameCheatInfo cheat;
}
