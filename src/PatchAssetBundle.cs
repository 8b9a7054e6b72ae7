/// <summary>
/// 지정된 PatchAssetBundle 을 보관할 그룹(?)
/// </summary>
public class PatchAssetBundleGroup : PatchAssetBundle
{
    /// <summary>
    /// 지정된 PatchAssetBundle 리스트
    /// </summary>
    public System.Collections.Generic.List<PatchAssetBundle> patchAssetBundles = new System.Collections.Generic.List<PatchAssetBundle>();
}

/// <summary>
/// One downloadable bundle entry, identified by key and hash and carrying its size in bytes.
/// </summary>
public class PatchAssetBundle
{
    /// <summary>
    /// 에셋번들 파일 실제명의 Hash값
    /// name_xxx...xxx.unity3d의 xxx...xxx만 추출하면 됨
    /// 다운로드 및 저장할때 아래와 같이 자동으로 변경시켜준다
    /// name.unity3d => name_xxx...xxx.unity3d
    /// </summary>
    public string key;

    public string hash;

    /// <summary>
    /// 해당 파일의 용량
    /// </summary>
    public long size;

    /// <summary>
    /// 에셋번들 그룹화
    /// </summary>
    public int group;
}

/// <summary>
/// A bundle entry with a flag that says whether it is the newest copy.
/// </summary>
public class PatchAssetBundleLatest : PatchAssetBundle
{
    public bool latest;
    
    public PatchAssetBundleLatest()
    {
        
    }

    public PatchAssetBundleLatest(PatchAssetBundle patchAssetBundle, bool latest)
    {
        SetPatchAssetBundleLatest(patchAssetBundle, latest);
    }

    /// <summary>
    /// Copies the four fields one by one, so any field added to PatchAssetBundle must also be added
    /// here.
    /// </summary>
    public void SetPatchAssetBundleLatest(PatchAssetBundle patchAssetBundle, bool latest)
    {
        key             = patchAssetBundle.key;
        hash            = patchAssetBundle.hash;
        size            = patchAssetBundle.size;
        group           = patchAssetBundle.group;
        this.latest     = latest;
    }
}
