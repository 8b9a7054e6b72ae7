/// <summary>
/// Developer switches. StageEnterDebug makes a map spot tap skip the stage-enter window.
/// </summary>
public static class DevCommand_Cheat
{
	public static bool StageEnterDebug = false;
}
