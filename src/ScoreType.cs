/// <summary>
/// Score tiers numbered from zero: Clear, then Hero, then Legend.
/// </summary>
public enum ScoreType
{
	Clear = 0,
	Hero,
	Legend
}
