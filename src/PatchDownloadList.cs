/// <summary>
/// Data holder: a type code defaulting to 0, version strings, PatchAssetBundleLatest entries, a
/// latest version and an index.
/// </summary>
public class PatchDownloadList
{
    public int downloadPatchAssetBundleType = 0;
    public System.Collections.Generic.List<string> updatePatchVersionList = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<PatchAssetBundleLatest> patchAssetBundleLatestList = new System.Collections.Generic.List<PatchAssetBundleLatest>();
    public string latestVersion;
    public int downloadingCountIdx;
}
