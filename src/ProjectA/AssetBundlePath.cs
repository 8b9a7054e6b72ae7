namespace ProjectA
{
	public class AssetBundlePath
	{
		public const string SCENE = "scene";
	}

	public class ResourceTypePath
	{
#if PROJECT_DOWNLOADABLE_RESOURCE
		public const string Resource = "Data";
#else
		public const string Resource = "ProjectA/Resources";
#endif
		public const string AssetBundle = "ProjectA/AssetBundle_Resources";
		public const string NotImportResources = "ProjectA/Not_Import_Resources";
	}

	public class PathFromAssets
	{
		public const string AssetBundle_Resources_FX = "ProjectA/AssetBundle_Resources/11.FX/1.Prefabs";
		public const string AssetBundle_Resources_Sound = "ProjectA/AssetBundle_Resources/6.Sounds";
	}
}
