/// <summary>
/// UI sort layers; a layer's value is also the color correction curve index that UIBase plays.
/// </summary>
public static class MainUIManager
{
	public enum LAYER_SORT
	{
		FIXED,
		NOFIXED,
	}
}
