/// <summary>
/// UI names (keys of UIManager's uiPathArray) of the castle defense screens.
/// </summary>
public enum GDEUIType
{
	DefLeagueEnterAlarm,
	DefWaveFeedback,
	DefWaveNumber,
	GateCard,
	HeroCard,
	HeroCardGain,
}
