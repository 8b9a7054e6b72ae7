/// <summary>
/// TextData ids, named after their number (not TextManager.TextType, which lists text tables).
/// </summary>
public static class TextType
{
	public const int TEXT_MESSAGE_179 = 179;
	public const int TEXT_DEFENCE_78001 = 78001;
	public const int TEXT_SCORE_CHALLENGE_78009 = 78009;
	public const int TEXT_SCORE_CHALLENGE_78010 = 78010;
}
