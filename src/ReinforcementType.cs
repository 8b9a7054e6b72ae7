/// <summary>
/// Reinforcement stages from zero; None is an alias of NotyetUse, so both equal zero.
/// </summary>
public enum ReinforcementType
{
	NotyetUse = 0,
	ReadyReinforcementUI,
	ShowReinforcementUI,
	UseReinforcement,
	None = NotyetUse,
}
