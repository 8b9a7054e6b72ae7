// Stand-in for Unity's AssetBundleManager sample (as this game extends it): bundles are switched off, so nothing is ever loaded from a bundle; levels load as plain scenes and assets come from Resources/ or not at all.
using System.Collections;
using System.IO;
using UnityEngine;

public class LoadedAssetBundle
{
    public AssetBundle m_AssetBundle;
}

public abstract class AssetBundleLoadOperation : IEnumerator
{
    public object Current => null;
    public bool MoveNext() => !IsDone();
    public void Reset() { }
    public abstract bool IsDone();
}

public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
{
    public override bool IsDone() => true;
}

class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
{
    readonly AsyncOperation m_op;
    public AssetBundleLoadLevelOperation(AsyncOperation op) { m_op = op; }
    public override bool IsDone() => m_op == null || m_op.isDone;
}

public class BaseLoader : MonoBehaviour
{
    public static string GetPlatformFolderForAssetBundles(RuntimePlatform platform)
    {
        return platform == RuntimePlatform.Android ? "Android" : platform == RuntimePlatform.IPhonePlayer ? "iOS" : platform.ToString();
    }
}

public class AssetBundleManager : MonoBehaviour
{
    public static string GetAssetBundlePath() => Path.Combine(Application.persistentDataPath, "AssetBundles");

    // No manifest is read; the returned operation is already done.
    public static AssetBundleLoadManifestOperation Initialize(string manifestAssetBundleName) => new AssetBundleLoadManifestOperation();

    public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
    {
        error = null;
        return null;
    }

    // The bundle name is the lower-cased Resources path plus ".unity3d"; the asset is looked up there in Resources/.
    public static T LoadAsset<T>(string assetBundleName, string assetName) where T : Object
    {
        string path = assetBundleName.EndsWith(".unity3d") ? assetBundleName.Substring(0, assetBundleName.Length - 8) : assetBundleName;
        return Resources.Load<T>(path);
    }

    public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
    {
        return new AssetBundleLoadLevelOperation(isAdditive ? Application.LoadLevelAdditiveAsync(levelName) : Application.LoadLevelAsync(levelName));
    }

    public static void UnloadAllAssetBundle() { }

    // Writes downloaded bundle bytes under GetAssetBundlePath(); 0 on success, -1 on failure.
    public static int SaveAssetBundle(byte[] bytes, string key)
    {
        try
        {
            string path = Path.Combine(GetAssetBundlePath(), key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            return 0;
        }
        catch (IOException) { return -1; }
        catch (System.UnauthorizedAccessException) { return -1; }
    }
}
