/// <summary>
/// A number of seconds split into whole days, hours and minutes (seconds dropped, negative as 0).
/// </summary>
public class RemainTime
{
	public int days;
	public int hours;
	public int mins;

	public RemainTime(long remainSecs)
	{
		if (remainSecs < 0)
			remainSecs = 0;

		days = (int)(remainSecs / 86400);
		hours = (int)(remainSecs / 3600 % 24);
		mins = (int)(remainSecs / 60 % 60);
	}
}
