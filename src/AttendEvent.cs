/// <summary>
/// One attendance event from /event/checkattendevent or /event/getclientevent: the reward per day
/// (itemnos/itemcounts), how many days the user has attended out of the maximum, and whether today's
/// reward was sent (sendrewardflag) and received (userreceiveflag, 0 = not yet).
/// </summary>
public class AttendEvent
{
	public int eventidx;
	public int attendtype;
	public int maxachievecount;
	public int userachievecount;
	public int[] itemnos;
	public int[] itemcounts;
	public bool sendrewardflag;
	public int userreceiveflag;
}

/// <summary>
/// AttendEvent.attendtype: a run of consecutive days, or days attended within the week.
/// </summary>
public enum eAttendEventType
{
	None = 0,
	Continuity_Event = 1,
	Weekly_Event = 2,
}
