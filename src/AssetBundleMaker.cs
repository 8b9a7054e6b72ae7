/*
 * Holds settings, editable in the inspector, that describe which folders and files go into asset
 * bundles; AssetBundleMaker only stores an array of them.
 */
using UnityEngine;
using ProjectA;
using UnityEngine.Serialization;

[System.Serializable]
public class AssetBundleMakeInfo
{
    public bool isNotImportResources;
    public bool isRecursive; // 하위 폴더 & 파일
    public bool isFolder;
    public bool isForceParentFolder;
    public string forceParentFolder;
    public string fileSearchPatten; //*을 파일명에 넣으면 특정 확장자만 읽기
    public string forceAbname;
    public string[] folderPaths;
}

public class AssetBundleMaker : MonoBehaviour
{
    public AssetBundleMakeInfo[] assetBundleMakeInfos;

}
