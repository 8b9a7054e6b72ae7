/*
 * Bridges the game to a native Android plugin class. Static methods forward each call through
 * activityClass to a Java static method of the same name. Replies arrive as '$'-delimited strings
 * at the private benzene_on* methods of one persistent GameObject. A request that expects a reply
 * passes out a handler id taken from HandlerNum. benzene_onCallback parses the reply, looks that
 * id up in handlerMap, invokes the IBenzeneCallback stored there and then drops the entry. The
 * heartbeat path uses the same format without an id, and its single stored callback stays
 * registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class BenzeneUnityPluginController : MonoBehaviour {
    /// <summary>
    /// Created during static initialization, so the GameObject exists as soon as the class is first
    /// used. The Instance getter reuses the same name when it has to recreate the object.
    /// </summary>
    private static BenzeneUnityPluginController instance = new GameObject("BenzeneUnityPluginController").AddComponent<BenzeneUnityPluginController>();
    /// <summary>
    /// Next id to hand out. It starts at 0 and changes only through HandlerNum.
    /// </summary>
    private static int handlerNum = 0;
    /// <summary>
    /// Pending callbacks keyed by handler id. Nothing in this class adds entries;
    /// benzene_onCallback reads them and removes each one after invoking it.
    /// </summary>
    public static Dictionary<int, object> handlerMap = new Dictionary<int, object>();
    private static Benzene.IBenzeneCallback heartBeatCallback = null;
    private static AndroidJavaClass activityClass = new AndroidJavaClass("com.welvetor.unityplugin.BenzeneUnityPluginActivity");

    public static int HandlerNum {
        get {
            // Each read returns the counter and then increments it, so successive reads yield 0,
            // 1, 2 and so on. Reading the property only to inspect it still uses up an id. The
            // counter is not synchronized, and past int.MaxValue it wraps to negative values.
            return handlerNum++;
        }
    }

    private void Awake() {
        // Keeps the bridge object alive across scene loads, so later native replies still find
        // these methods.
        DontDestroyOnLoad(transform.gameObject);
    }

    // native callback: handlerId$isSuccess$code$messageLength$message$dataLength$data$
    private void benzene_onCallback(string res) {
        // The defaults stand whenever a field cannot be read, because the Get*Value helpers return
        // false without touching the ref when no '$' is left. For example, handlerId then stays -1
        // and matches no entry.
        int handlerId = -1;
        bool isSuccess = false;
        int code = -1;
        string message = string.Empty;
        string data = string.Empty;
        // Fields must be read in exactly this order. Tracing "7$true$0$2$ok$0$$" gives handlerId
        // 7, isSuccess true, code 0, message "ok" (length 2) and data "" (length 0), leaving an
        // empty string.
        GetIntValue(ref res, ref handlerId);
        GetBoolValue(ref res, ref isSuccess);
        GetIntValue(ref res, ref code);
        GetStringValue(ref res, ref message);
        GetStringValue(ref res, ref data);

        // Failures are reported only when the config value "sendbzlog" is exactly "true". The log
        // carries platformtype "1", the code, the message and the data.
        if (Benzene.Instance != null && !isSuccess) {
            string sendLog = Benzene.Instance.GetConfigData("sendbzlog");
            if (sendLog != null && string.Compare("true", sendLog) == 0) {
                Dictionary<string, string> logData = new Dictionary<string, string>();
                logData.Add("platformtype", "1");
                logData.Add("code", code.ToString());
                if (message != null) {
                    logData.Add("message", message);
                }
                if (data != null) {
                    logData.Add("data", data);
                }
                Benzene.Instance.SendLog("bz_clienterror", logData, null);
            }
        }

        object handler = null;
        // An unknown id is only logged. Nothing is invoked or removed for it.
        if (handlerMap.ContainsKey(handlerId)) {
            handler = handlerMap[handlerId];
        } else {
            Benzene.BenzeneLog(handlerId + " is not found !!!!!!!!!!!!!!!!!!!! ");
        }

        // An entry that is not an IBenzeneCallback is neither invoked nor removed.
        if (handler != null && handler is Benzene.IBenzeneCallback) {
            BenzeneResult result = new BenzeneResult(isSuccess, code, message);
            ((Benzene.IBenzeneCallback)handler).OnCallback(result, data);
            // Removal happens after OnCallback returns, so if the callback throws, the entry stays
            // in the map.
            handlerMap.Remove(handlerId);
        }
    }

    /// <summary>
    /// Same layout as benzene_onCallback but without a leading handler id. The stored callback is
    /// never removed, so it runs for every heartbeat until it is replaced.
    /// </summary>
    private void benzene_onHeartBeatCallback(string res) {
        bool isSuccess = false;
        int code = -1;
        string message = string.Empty;
        string data = string.Empty;
        GetBoolValue(ref res, ref isSuccess);
        GetIntValue(ref res, ref code);
        GetStringValue(ref res, ref message);
        GetStringValue(ref res, ref data);

        if (heartBeatCallback != null) {
            BenzeneResult result = new BenzeneResult(isSuccess, code, message);
            heartBeatCallback.OnCallback(result, data);
        }
    }

    private void benzene_onConsoleDebugLog(string message) {
        // Native debug, info and error messages map to Unity's Log, Warning and Error levels
        // respectively.
        Benzene.Instance.ConsoleLog(message, "benzene", LogType.Log);
    }

    private void benzene_onConsoleInfoLog(string message) {
        Benzene.Instance.ConsoleLog(message, "benzene", LogType.Warning);
    }

    private void benzene_onConsoleErrorLog(string message) {
        Benzene.Instance.ConsoleLog(message, "benzene", LogType.Error);
    }

    private static bool GetIntValue(ref string source, ref int resInt) {
        // Takes the text before the first '$', parses it, then drops that text and the '$' from
        // source. int.Parse throws FormatException if the text is not a number.
        int index = source.IndexOf("$");
        if (index == -1) {
            return false;
        }
        resInt = int.Parse(source.Substring(0, index));
        source = source.Remove(0, index + 1);
        return true;
    }

    private static bool GetLongValue(ref string source, ref long resLong) {
        int index = source.IndexOf("$");
        if (index == -1) {
            return false;
        }
        // Same consumption rule as GetIntValue, parsed as a long.
        resLong = long.Parse(source.Substring(0, index));
        source = source.Remove(0, index + 1);
        return true;
    }

    private static bool GetDoubleValue(ref string source, ref double resDouble) {
        int index = source.IndexOf("$");
        if (index == -1) {
            return false;
        }
        // Same consumption rule, parsed as a double; double.Parse uses the current culture's
        // number format.
        resDouble = double.Parse(source.Substring(0, index));
        source = source.Remove(0, index + 1);
        return true;
    }

    private static bool GetBoolValue(ref string source, ref bool resBool) {
        int index = source.IndexOf("$");
        if (index == -1) {
            return false;
        }
        // Only the exact lowercase text "true" counts as true; anything else yields false.
        resBool = source.Substring(0, index) == "true";
        source = source.Remove(0, index + 1);
        return true;
    }

    private static bool GetStringValue(ref string source, ref string resString) {
        int index = source.IndexOf("$");
        if (index == -1) {
            return false;
        }
        // Strings are length-prefixed, so they may contain '$'. For example, "4$a$bc$rest" yields
        // "a$bc" and leaves "rest". Substring throws if fewer characters remain than the stated
        // length.
        int length = int.Parse(source.Substring(0, index));
        source = source.Remove(0, index + 1);
        resString = source.Substring(0, length);
        // The extra 1 skips the '$' that follows the string body.
        source = source.Remove(0, length + 1);
        return true;
    }

    public static BenzeneUnityPluginController Instance {
        get {
            // Unity's overloaded null check is also true for a destroyed component, so a fresh
            // persistent object is created under the same name.
            if (instance == null) {
                instance = new GameObject("BenzeneUnityPluginController").AddComponent<BenzeneUnityPluginController>();
            }
            return instance;
        }
    }

    public static bool benzene_initialize(string gameId, string gameVersion) {
        return activityClass.CallStatic<bool>("benzene_initialize", gameId, gameVersion);
    }

    public static void benzene_setConfigData(string[] keys, string[] values) {
        // Wrapping the arrays in an explicit object[] keeps each array as a single argument
        // instead of letting params expand it into its elements.
        activityClass.CallStatic("benzene_setConfigData", new object[] { keys, values });
    }

    public static void benzene_login(int handleNum, int authType) {
        // handleNum is the id the reply will carry back to benzene_onCallback, so the matching
        // callback should already be in handlerMap under that id.
        activityClass.CallStatic("benzene_login", handleNum, authType);
    }

    public static int benzene_getAuthType() {
        return activityClass.CallStatic<int>("benzene_getAuthType");
    }

    public static string benzene_getAuthToken() {
        return activityClass.CallStatic<string>("benzene_getAuthToken");
    }

    public static void benzene_showAchievements(int handleNum) {
        activityClass.CallStatic("benzene_showAchievements", handleNum);
    }

    public static void benzene_unlockAchievement(string achievementId) {
        activityClass.CallStatic("benzene_unlockAchievement", achievementId);
    }

    public static void benzene_deviceLogin(int handleNum, int isDefaultDialog) {
        activityClass.CallStatic("benzene_deviceLogin", handleNum, isDefaultDialog);
    }

    public static void benzene_debugLogin(int handleNum, string name) {
        activityClass.CallStatic("benzene_debugLogin", handleNum, name);
    }

    public static void benzene_logout(int handleNum) {
        activityClass.CallStatic("benzene_logout", handleNum);
    }

    public static string benzene_getGameToken() {
        return activityClass.CallStatic<string>("benzene_getGameToken");
    }

    public static string benzene_getAuthName() {
        return activityClass.CallStatic<string>("benzene_getAuthName");
    }

    public static string benzene_getLoginMappingId() {
        return activityClass.CallStatic<string>("benzene_getLoginMappingId");
    }

    public static string benzene_getUdid() {
        return activityClass.CallStatic<string>("benzene_getUdid");
    }

    public static string benzene_getSecretKey() {
        return activityClass.CallStatic<string>("benzene_getSecretKey");
    }

    public static void benzene_purchase(int handleNum, string productId) {
        activityClass.CallStatic("benzene_purchase", handleNum, productId);
    }

    public static void benzene_getItemsInfo(int handleNum, string[] itemList) {
        // Same explicit object[] wrapping, so itemList reaches Java as one array argument.
        activityClass.CallStatic("benzene_getItemsInfo", new object[] { handleNum, itemList });
    }

    public static bool benzene_payment_is_onestore() {
        return activityClass.CallStatic<bool>("benzene_payment_is_onestore");
    }

    public static void benzene_setStep(int step) {
        activityClass.CallStatic("benzene_setStep", step);
    }

    public static string benzene_getLanguage() {
        return activityClass.CallStatic<string>("benzene_getLanguage");
    }

    public static void benzene_setLanguage(string language) {
        activityClass.CallStatic("benzene_setLanguage", language);
    }

    public static string benzene_getCountryCode() {
        return activityClass.CallStatic<string>("benzene_getCountryCode");
    }

    public static void benzene_log(string message) {
        activityClass.CallStatic("benzene_log", message);
    }

    public static void benzene_release() {
        activityClass.CallStatic("benzene_release");
    }

    public static void benzene_showWebPage(string url, string[] keys, string[] values, int isTitle) {
        activityClass.CallStatic("benzene_showWebPage", new object[] { url, keys, values, isTitle });
    }

    public static bool benzene_setLocalNotification(int reserveId, int notificationId, string title, string message, string time, int eidx, string logTimeStamp) {
        return activityClass.CallStatic<bool>("benzene_setLocalNotification", reserveId, notificationId, title, message, time, eidx, logTimeStamp);
    }

    public static void benzene_cancelLocalNotification(int reserveId) {
        activityClass.CallStatic("benzene_cancelLocalNotification", reserveId);
    }

    public static void benzene_setHeartBeatCallback(int resVersion, Benzene.IBenzeneCallback callback) {
        // The callback is stored before the native call, so a heartbeat arriving immediately
        // afterward finds it. A later call replaces it, and passing null stops dispatch.
        heartBeatCallback = callback;
        activityClass.CallStatic("benzene_setHeartBeatCallback", resVersion);
    }

    public static string benzene_sdk_getVersion() {
        return activityClass.CallStatic<string>("benzene_sdk_getVersion");
    }

    public static string benzene_getAppInfo() {
        return activityClass.CallStatic<string>("benzene_getAppInfo");
    }
}
