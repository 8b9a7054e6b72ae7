public class PatchAssetBundleList
{
    /// <summary>
    /// 요구용량
    /// </summary>
    public long totalSize;

    /// <summary>
    /// 버전정보
    /// </summary>
    public string version;

    /// <summary>
    /// PatchFiles.txt에 등록할 파일정보
    /// </summary>
    public System.Collections.Generic.List<PatchAssetBundle> patchAssetBundles;

    /// <summary>
    /// 삭제필요한 PatchFile정보
    /// </summary>
    public System.Collections.Generic.List<PatchAssetBundle> removeAssetBundles;

    /// <summary>
    /// PatchAssetBundle이 Group화된 정보
    /// </summary>
    public System.Collections.Generic.List<PatchAssetBundle> patchAssetBundleGroups;

    /// <summary>
    /// Starts at version "0.0.0" with empty lists, so the lists are never null until something
    /// replaces them.
    /// </summary>
    public PatchAssetBundleList()
    {
        version = "0.0.0";
        patchAssetBundles = new System.Collections.Generic.List<PatchAssetBundle>();
        removeAssetBundles = new System.Collections.Generic.List<PatchAssetBundle>();
        patchAssetBundleGroups = new System.Collections.Generic.List<PatchAssetBundle>();
    }
}
