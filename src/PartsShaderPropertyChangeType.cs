using System;

/// <summary>
/// Serializable so Unity can store the chosen value in assets.
/// </summary>
[Serializable]
public enum PartsShaderPropertyChangeType
{
	HP,			// ì²´ë ¥ê°ì íê°ë¥¼ íµí´ì íëí¹¼ê° ì§ì íì¬.
	Saturate = HP,
}
