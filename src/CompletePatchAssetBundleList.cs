/// <summary>
/// Data holder with a total size, a version string that starts as "0.0.0", and an empty list of
/// bundle groups.
/// </summary>
public class CompletePatchAssetBundleList
{
    public long totalSize;
    public string version;

    public System.Collections.Generic.List<PatchAssetBundleGroup> patchAssetBundleGroups;

    public CompletePatchAssetBundleList()
    {
        version = "0.0.0";
        patchAssetBundleGroups = new System.Collections.Generic.List<PatchAssetBundleGroup>();
    }
}
