/// <summary>
/// ModelRenderingCount must stay last so it equals the number of rendering kinds, 3.
/// </summary>
public enum ModelRenderingType
{
	General		= 0,	// ì¼ë°ì ì¸ íë
	Shadow		= 1,	// ê·¸ë¦¼ì
	Behind		= 2,	// ì²´ë ¥ë°ë ìë ì²³ì ê·¸ë¤ì§ ì®ì§ê³  ì¤ìíëë¤.

	ModelRenderingCount	//! íëí¹¼ê°.. ì.
}
