namespace ProjectA
{
	public class AssetsPath
	{
#if PROJECT_DOWNLOADABLE_RESOURCE
		public const string Resources = "Assets/Data";
#else
		public const string Resources = "Assets/ProjectA/Resources";
#endif
		public const string NotImportedResources = "Assets/ProjectA/Not_Import_Resources";
		public const string AssetBundleResources = "Assets/ProjectA/AssetBundle_Resources";
	}
}
