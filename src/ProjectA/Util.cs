using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using zlib;
using System.Text;
using System.Reflection;
using System.Linq;
using System.Security.Cryptography;

namespace ProjectA
{
    /// <summary>
    /// 콜라이더 태그 이름들
    /// </summary>
    public class Tag
    {
        public const string Enemy = "Enemy";
        public const string Structure = "Structure";
        public const string Hexagon = "Hexagon";
        public const string DragView = "DragView";
        public const string StageMapIcon = "StageMapIcon";
        public const string ScoreBall = "ScoreBall";
        public const string ChannelBar = "ChannelBar";
        public const string IgnoreRaycastUI = "IgnoreRaycastUI";
        public const string TutorialObject = "TutorialObject";
        public const string Player = "Player";
    }

    /// <summary>
    /// Tutorial 튜턴얼 관련 path
    /// </summary>
    public class Tutorial
    {
        public const string EnterLobby = "Tutorial_EnterLobby";
        public const string EnterStage1 = "Tutorial_EnterStage1";

        public const string ScenarioItemGuide = "Tutorial_ScenarioItemGuide";
        public const string ScenarioInGameItemGuide = "Tutorial_ScenarioInGameItemGuide";
        public const string CastleDefenseLobby = "Tutorial_CastleDefenseLobby";
        public const string CastleDefenseBarrack = "Tutorial_CastleDefenseBarrack";
        public const string CastleDefenseArcher = "Tutorial_CastleDefenseArcher";
        public const string CastleDefenseGate = "Tutorial_CastleDefenseGate";
        public const string CastleDefenseLeague = "Tutorial_CastleDefenseLeague";
        public const string CastleDefenseHeroInfo = "Tutorial_CastleDefenseHero";
        public const string GambleLobby = "Tutorial_GambleLobby";
        public const string BossLobby = "Tutorial_BossLobby";
        public const string BossBarrack = "Tutorial_BossBarrack";

        public const string ScenarioInGameItemGuideStrengthen = "Tutorial_ScenarioInGameItemGuideStrengthen";
        public const string ScenarioInGameItemGuideExplosion = "Tutorial_ScenarioInGameItemGuideExplosion";
        public const string ScenarioInGameItemGuideLightning = "Tutorial_ScenarioInGameItemGuideLightning";
    }

    public static class Util
    {

        #region UnityUtil

        public static void Destroy(UnityEngine.Object obj)
        {
            if (Application.isPlaying)
            {
                UnityEngine.Object.Destroy(obj);
            }
            else
            {
                UnityEngine.Object.DestroyImmediate(obj, true);
            }
        }

        public static void Destroy(UnityEngine.Object obj, float t)
        {
            if (Application.isPlaying)
            {
                UnityEngine.Object.Destroy(obj, t);
            }
            else
            {
                UnityEngine.Object.DestroyImmediate(obj, true);
            }
        }

        /// <summary>
        /// 해당 transform 해당하는 오브젝트 안에 있나
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="recursive">부모의 부모의 부모 까지</param>
        /// <returns></returns>
        public static bool IsParent_MainStage(Transform trans, bool recursive)
        {
            GameObject go = GameObject.Find("ProjectA/MainStage");
            return Util.IsParent(trans, go.transform, recursive);
        }
        
        /// <summary>
        /// parents 있는지 않있는지 체크
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="parentTrans"></param>
        /// <param name="recursive">부모의 부모의 부모 까지</param>
        /// <returns></returns>
        public static bool IsParent(Transform trans, Transform parentTrnas, bool recursive)
        {
            if (parentTrnas == null)
                return false;

            Transform parent = trans.parent;
            if (parent == null)
                return false;

            if (parent == parentTrnas)
                return true;

            if (recursive)
                return IsParent(parent, parentTrnas, recursive);

            return false;
        }

        public static T CopyComponent<T>(T original, GameObject destination) where T : Component
        {
            System.Type type = original.GetType();
            Component copy = destination.AddComponent(type);
            System.Reflection.FieldInfo[] fields = type.GetFields();
            foreach (System.Reflection.FieldInfo field in fields)
            {
                field.SetValue(copy, field.GetValue(original));
            }
            return copy as T;
        }

        public static Component CopyComponent(Component original, GameObject destination)
        {
            System.Type type = original.GetType();
            Component copy = destination.AddComponent(type);
            System.Reflection.FieldInfo[] fields = type.GetFields();
            foreach (System.Reflection.FieldInfo field in fields)
            {
                field.SetValue(copy, field.GetValue(original));
            }
            return copy;
        }

        public static T GetOrAddComponent<T>(this UnityEngine.Component child) where T : UnityEngine.Component
        {
            T result = child.GetComponent<T>();
            if (result == null)
            {
                result = child.gameObject.AddComponent<T>();
            }
            return result;
        }

        public static T GetOrAddComponent<T>(this UnityEngine.GameObject gameObject) where T : UnityEngine.Component
        {
            T result = gameObject.GetComponent<T>();
            if (result == null)
            {
                result = gameObject.AddComponent<T>();
            }

            return result;
        }

        public static bool CheckOperater<T>(EOperatorType operType, T lVal, T rVal) where T : System.IComparable<T>
        {
            switch (operType)
            {
                case EOperatorType.Greater: 
                    if(lVal.CompareTo(rVal) < 0)
                        return true;
                    break;
                case EOperatorType.GreaterEqual: 
                    if(lVal.CompareTo(rVal) <= 0)
                        return true;
                    break;
                case EOperatorType.Equal: 
                    if(lVal.CompareTo(rVal) == 0)
                        return true;
                    break;
                case EOperatorType.Less: 
                    if(lVal.CompareTo(rVal) > 0)
                        return true;
                    break;
                case EOperatorType.LessEqual: 
                    if(lVal.CompareTo(rVal) >= 0)
                        return true;
                    break;
            }

            return false;
        }

        public static float ContAngle(UnityEngine.Vector3 fwd, UnityEngine.Vector3 targetDir)
        {
            float angle = UnityEngine.Vector3.Angle(fwd, targetDir);
           
            if (AngleDir(fwd, targetDir, UnityEngine.Vector3.up) == -1)
            {
                angle = 360.0f - angle;
                if (angle > 359.9999f)
                {
                    angle -= 360.0f;
                }

                return angle;
            }
            else
            {
                return angle;
            }
        }

        public static int AngleDir(UnityEngine.Vector3 fwd, UnityEngine.Vector3 targetDir, UnityEngine.Vector3 up)
        {
            UnityEngine.Vector3 perp = UnityEngine.Vector3.Cross(fwd, targetDir);
            float dir = UnityEngine.Vector3.Dot(perp, up);

            if (dir > 0.0) {
                return 1;
            }
            else if (dir < 0.0) {
                return -1;
            }
            else {
                return 0;
            }
        }

        public static void SetLayer(bool child, GameObject gameObject, int layer)
        {
            if (gameObject == null)
                return;

            gameObject.layer = layer;

            if (child)
            {
                int childrenCount = gameObject.transform.childCount;
                for (int i = 0; i < childrenCount; i++)
                {
                    Util.SetLayer(child, gameObject.transform.GetChild(i).gameObject, layer);
                }
            }
        }

        /// <summary>
        /// 자식 찾기
        /// </summary>
        /// <param name="current"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Transform SearchHierarchyNode(this Transform current, string name)
        {
            if (current == null)
                return null;

            if (current.name == name)
                return current;

            for (int i = 0; i < (int)current.GetChildCount(); i++)
            {
                Transform res = Util.SearchHierarchyNode(current.GetChild(i), name);
                if (res != null) return res;
            }

            return null;
        }

        #endregion
        #region Common

        public static int ClampMax(int value, int max)
        {
            return max < value ? max : value;
        }
        public static long ClampMax(long value, long max)
        {
            return max < value ? max : value;
        }
        public static float ClampMax(float value, float max)
        {
            return max < value ? max : value;
        }

        public static int Clamp(int value, int min)
        {
            return (min > value) ? min : value;
        }
        public static long Clamp(long value, long min)
        {
            return (min > value) ? min : value;
        }
        public static float Clamp(float value, float min)
        {
            return (min > value) ? min : value;
        }

        public static long MinusToZero(long value)
        {
            if (value < 0)
                return 0;
            return value;
        }

        public static int MinusToZero(int value)
        {
            if (value < 0)
                return 0;
            return value;
        }

        public static float MinusToZero(float value)
        {
            if (value < 0)
                return 0;
            return value;
        }

        public static double MinusToZero(double value)
        {
            if (value < 0)
                return 0;
            return value;
        }

        #endregion

        #region Cryptography

        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[2048]; // fairly arbitrary size
            int bytesRead;
            while ((bytesRead = input.Read(buffer, 0, 2048)) > 0)
            {
                output.Write(buffer, 0, bytesRead); // <-- write
            }
            output.Flush();
        }

        public static byte[] CompressZlib(byte[] data)
        {
            MemoryStream src = new MemoryStream(data);
            MemoryStream dst = new MemoryStream();
            ZOutputStream outStream = new ZOutputStream(dst, zlibConst.Z_DEFAULT_COMPRESSION);
            CopyStream(src, outStream);
            outStream.finish();

            byte[] compressed = dst.ToArray();

            return compressed;
        }

        public static byte[] DecompressZlib(byte[] data)
        {
            MemoryStream src = new MemoryStream(data);
            MemoryStream dst = new MemoryStream();
            ZOutputStream outStream = new ZOutputStream(dst);
            CopyStream(src, outStream);
            outStream.finish();

            byte[] decompressed = dst.ToArray();

            return decompressed;
        }

        public static byte[] CreateSHA256Hash(byte[] data)
        {
            SHA256Managed crypt = new SHA256Managed();
            return crypt.ComputeHash(data);
        }

        public static byte[] CreateSHA256Hash(string filePath)
        {
            TextAsset txt = Resources.Load(filePath) as TextAsset;
            if (txt == null)
                return null;

            return CreateSHA256Hash(txt.bytes);
        }

        public static bool IsBytesCompare(byte[] src, byte[] dst)
        {
            if (src.Length != dst.Length)
                return false;

            for (int i = 0; i < src.Length; i++)
            {
                if (src[i] != dst[i])
                    return false;
            }
            return true;
        }

        public static string RemoveUnityTagAlias(string filePath)
        {
            StringBuilder builder = new StringBuilder(string.Empty);

            //Yaml doesn't understands the Unity custom tags, let's remove them first
            string[] lines = File.ReadAllLines(filePath);
            foreach (string line in lines)
            {
                if (line.StartsWith("--- !u!"))
                {
                    builder.AppendLine("--- " + line.Split(' ')[2]);
                }
                else
                {
                    builder.AppendLine(line);
                }
            }
            return builder.ToString();
        }

        #endregion

        #region Loader

        /// <summary>
        /// AssetName만 주면 확장자는 unity3d로 인식된다.
        /// </summary>
        public static string GetAssetBundlePath(string assetBundlePrefix, string assetName)
        {
            if (string.IsNullOrEmpty(assetBundlePrefix))
                return (assetName + ".unity3d").ToLower();
            else
                return (assetBundlePrefix + "/" + assetName + ".unity3d").ToLower();
        }

        public static T ResourceLoad<T>(ResourceType resourceType, string assetFullPath) where T : UnityEngine.Object
        {
            T res = null;

            if (resourceType == ResourceType.Anything || resourceType == ResourceType.Resource)
            {
                res = UnityEngine.Resources.Load<T>(assetFullPath);
            }

            if (res != null)
                return res;

            if (resourceType == ResourceType.Anything || resourceType == ResourceType.AssetBundle)
            {
                // Assets/Resources이하에서부터의 경로로. 확장자는 없음.
                // 에셋 이름이 아닌 경로로. 
                string abName;
                string assetName;
                int pathEnd = assetFullPath.LastIndexOf("/");
                if (pathEnd != -1)
                {
                    pathEnd += 1;
                    assetName = assetFullPath.Substring(pathEnd, assetFullPath.Length - pathEnd);
                }
                else
                {
                    assetName = assetFullPath;
                }

                string assetBundlePath = GetAssetBundlePath(null, assetFullPath);

                LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(assetBundlePath, out abName);

                if (bundle == null)
                {
                    res = AssetBundleManager.LoadAsset<T>(assetBundlePath, assetName);
                }
                else
                {
                    res = bundle.m_AssetBundle.LoadAsset<T>(assetName);
                }
            }

            return res;
        }

        public static T[] ResourceLoadAll<T>(ResourceType resourceType, string path) where T : UnityEngine.Object
        {
            if (resourceType == ResourceType.Anything || resourceType == ResourceType.Resource)
            {
                T[] res = UnityEngine.Resources.LoadAll<T>(path);
                if (res.Length != 0)
                    return res;
            }

            if (resourceType == ResourceType.Anything || resourceType == ResourceType.AssetBundle)
            {

                // 경로 관련
                StringBuilder assetPathBuilder = new StringBuilder(255);
                assetPathBuilder.Append(AssetBundleManager.GetAssetBundlePath());
                List<T> resList = new List<T>();
                assetPathBuilder.Append("/");
                assetPathBuilder.Append(path);
                string absolutePath = assetPathBuilder.ToString() + "/";
                absolutePath = absolutePath.Substring(0, absolutePath.LastIndexOf('/'));
                absolutePath = absolutePath.ToLower();
                if (!Directory.Exists(absolutePath))
                    return new T[0];
                string[] fileArray = Directory.GetFiles(absolutePath, "*.*", SearchOption.AllDirectories).Where(file => !file.EndsWith(".meta")).ToArray();
                foreach (string file in fileArray)
                {
                    // 파일 경로
                    string assetPath = file.Replace("\\", "/");

                    int lastIndexOfSlash = assetPath.LastIndexOf("/") + 1;

                    string assetName = assetPath.Substring(lastIndexOfSlash); // 전체파일
                    assetName = assetName.Substring(0, assetName.LastIndexOf("."));// 확장자 뺴기

                    int pathStartIndex = assetPath.ToLower().LastIndexOf(path.ToLower());
                    
                    string loadPath = path;
                    if (pathStartIndex != -1)
                    {
                        loadPath = assetPath.Substring(pathStartIndex, lastIndexOfSlash - 1 - pathStartIndex);
                    }

                    T res = Util.ResourceLoad<T>(resourceType, loadPath, assetName);
                    if (res != null)
                    {
                        resList.Add(res);
                    }
                }

                T[] tmp = new T[resList.Count];
                for (int i = 0, ii = resList.Count; i < ii; i++)
                {
                    tmp[i] = resList[i];
                }
                return tmp;
            }
            return new T[0];
        }

        public static T ResourceLoad<T>(ResourceType resourceType, string assetPath, string assetName) where T : UnityEngine.Object
        {
            T res = null;
            StringBuilder builder = new StringBuilder(128);

            // Assets/Resources이하에서부터의 경로로. 확장자는 없음.
            if (!string.IsNullOrEmpty(assetPath))
            {
                builder.Append(assetPath);
                builder.Append("/");
            }
            builder.Append(assetName);

            if (resourceType == ResourceType.Anything || resourceType == ResourceType.Resource)
            {
                res = UnityEngine.Resources.Load<T>(builder.ToString());
            }

            if (res != null)
                return res;

            if (resourceType == ResourceType.Anything || resourceType == ResourceType.AssetBundle)
            {
                builder.Append(".unity3d");

                string abName;
                string assetFilePath = builder.ToString().ToLower();
                LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(assetFilePath, out abName);

                if (bundle == null)
                {
                    res = AssetBundleManager.LoadAsset<T>(assetFilePath, assetName);
                }
                else
                {
                    res = bundle.m_AssetBundle.LoadAsset<T>(assetName);
                }
            }

            return res;
        }
        #endregion

        #region String

        public static string Md5(Stream data)
        {
            MD5 md5Hash = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] hash = md5Hash.ComputeHash(data);

            string hashString = Benzene.Byte2Hex(hash);
            return hashString;
        }

        #endregion

        /// <summary>
        /// This is a useful debug tool what will draw a circle on
        /// the x/z axis around the world origin, with the specified segments
        /// and radius.
        /// </summary>
        public static void Circle(float x, float y, float xradius, float yradius, int segments, float angle, float duration)
        {
            float old_x = 0;
            float old_y = 0;
            float new_x = 0;
            float new_y = 0;

            for (int i = 0; i < segments + 1; i++)
            {
                new_x = Mathf.Sin(0.0174532925f * angle) * xradius;
                new_y = Mathf.Cos(0.0174532925f * angle) * yradius;

#if UNITY_EDITOR
                if (i > 0)
                {
                    Debug.DrawLine(new Vector3(old_x, 0, old_y), new Vector3(new_x, 0.0f, new_y), Color.green, duration);
                }
#endif

                old_x = new_x;
                old_y = new_y;
                angle += 360f / segments;
            }
        }

        public static bool IsPlatform_Andriod()
        {
#if UNITY_ANDROID
            return true;
#else
            return false;
#endif
        }

        public static bool IsPlatform_IOS()
        {
#if UNITY_IOS
            return true;
#else
            return false;
#endif
        }

        public static bool IsPlatform_Editor()
        {
#if UNITY_EDITOR
            return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
#else
            return false;
#endif
        }

        public static IEnumerator WaitForSecondsByUnscaledTime(float time)
        {
            float sumTime = 0;
            while (sumTime < time)
            {
                yield return null;
                sumTime += TimeManager.GetUnscaledDeltaTime();
            }
        }

        public static void SetActiveByActiveSelf(GameObject gameObject, bool active)
        {
            if (gameObject.activeSelf != active)
            {
                gameObject.SetActive(active);
            }
        }

        public static bool CheckingSpecialText(string text)
        {
            for (int i = 0; i < text.Length; ++i)
            {
                if (!System.Char.IsLetterOrDigit(text, i))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The file of that name in Application.persistentDataPath.
        /// </summary>
        public static string GetSaveFilePath(string fileName)
        {
            return System.IO.Path.Combine(Application.persistentDataPath, fileName);
        }

        // The stage played last (PlayDataManager.ScenarioBeginStageId) compared with its best clear
        // grade before that play (ScenarioBeginStageBestClear).
        public static bool IsNewCleared(int stageId)
        {
            PlayDataManager pdm = Singleton<PlayDataManager>.Instance;
            return stageId == pdm.ScenarioBeginStageId && pdm.ScenarioBeginStageBestClear == 0 && pdm.GetStageClearedGrade(stageId) > 0;
        }

        public static bool IsNewRecord(int stageId)
        {
            PlayDataManager pdm = Singleton<PlayDataManager>.Instance;
            return stageId == pdm.ScenarioBeginStageId && pdm.ScenarioBeginStageBestClear > 0 && pdm.GetStageClearedGrade(stageId) > pdm.ScenarioBeginStageBestClear;
        }

        public static bool IsGainedStar(int stageId)
        {
            PlayDataManager pdm = Singleton<PlayDataManager>.Instance;
            return stageId == pdm.ScenarioBeginStageId && pdm.GetStageClearedGrade(stageId) > pdm.ScenarioBeginStageBestClear;
        }

        /// <summary>
        /// Stars for a score: 0 below the clear score, then 1 (clear), 2 (hero score), 3 (legend score).
        /// </summary>
        public static int GetStageClearGrade(int stageId, int score)
        {
            StageData data = Singleton<GameDataManager>.Instance.StageTable.GetData(stageId);
            if (data == null || score < data.clearScore)
                return 0;
            if (score < data.heroScore)
                return 1;
            if (score < data.legendScore)
                return 2;
            return 3;
        }

        public static string GetStageTypeText(StageType stageType)
        {
            return stageType.ToString().ToUpper();
        }

        /// <summary>
        /// Hours do not wrap at 24: 90061 gives "25:01:01".
        /// </summary>
        public static string GetHourMinSecFromSecs(int secs)
        {
            secs = MinusToZero(secs);
            return string.Format("{0:00}:{1:00}:{2:00}", secs / 3600, secs / 60 % 60, secs % 60);
        }

        /// <summary>
        /// format gets the hours as {0} and the minutes as {1}.
        /// </summary>
        public static string GetHourMinFromSecs(int secs, string format)
        {
            secs = MinusToZero(secs);
            return string.Format(format, secs / 3600, secs / 60 % 60);
        }

        /// <summary>
        /// Pads with zeros to zeroCount digits: (7, 3) gives "007".
        /// </summary>
        public static string GetZeroNumberString(int number, int zeroCount)
        {
            return number.ToString().PadLeft(zeroCount, '0');
        }

        /// <summary>
        /// The clip names of the animation, in its order.
        /// </summary>
        public static string[] GetAnimationNameArray(Animation animation)
        {
            List<string> names = new List<string>();
            if (animation != null)
            {
                foreach (AnimationState state in animation)
                    names.Add(state.name);
            }
            return names.ToArray();
        }
    }

}
