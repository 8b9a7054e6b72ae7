using UnityEngine;

/// <summary>
/// AssetBundle is 0, so an unset field defaults to a single-file download.
/// </summary>
public enum DownloadPatchAssetBundleType
{
	AssetBundle, // 단일 에셋 번들 파일 
	AssetBundleGroup, // 부모 에셋 번들 (내부에 연결된 에셋 번들들을 다운로드)
};
