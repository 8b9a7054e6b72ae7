namespace ProjectA
{
	/// <summary>
	/// Where Util.ResourceLoad looks: Resources, asset bundles, or Resources first and then bundles.
	/// Local and InHouse are other names for Resource. GameFramework's resource type is never
	/// assigned, so it stays Resource (0): scenes and assets come from Resources.
	/// </summary>
	public enum ResourceType
	{
		Resource,
		AssetBundle,
		Anything,
		Local = Resource,
		InHouse = Resource,
	}
}
