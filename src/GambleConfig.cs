/// <summary>
/// Enums for gamble reward grades, gamble lifecycle states and gamble notification kinds.
/// </summary>
public enum GambleRewardGrade
{
	Grade1,
	Grade2,
	Grade3,
	Grade4,
	Grade5,
	Grade6
}

public enum GambleState
{
	NotOpen,
	Preparing,
	Proceeding,
	Processing,
	Calculation
}

public enum GambleNotify
{
	BestScoreExceed,
	RewardGroupExceed
}
