/// <summary>
/// Places a stage entry can be opened from; NONE comes last with value 5, not zero.
/// </summary>
public enum StageEnterOpenType
{
	Lobby,
	PauseMenu,
	Defeat,
	PlayNext,
	PlayAgain,
	NONE
}
