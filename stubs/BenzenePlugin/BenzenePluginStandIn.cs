// Stand-in for the publisher's native Android plug-in (Java class com.welvetor.unityplugin.BenzeneUnityPluginActivity,
// reached through AndroidJavaClass): initialize, device login and IDP login succeed with a token, an ncode and a
// 16-character secret key; billing answers unpaid; notifications, achievements and web pages are recorded only.
// Replies go back as the native side sends them: UnitySendMessage into benzene_onCallback / benzene_onHeartBeatCallback.
using System.Collections.Generic;
using UnityEngine.StandIn;

public class BenzenePluginStandIn
{
    public const string JavaClass = "com.welvetor.unityplugin.BenzeneUnityPluginActivity";
    const string Receiver = "BenzeneUnityPluginController";

    public static BenzenePluginStandIn Instance;
    // Test-only switch: when set, a purchase succeeds with BillingData as its data; otherwise billing answers unpaid.
    public static bool BillingPaid;
    public static string BillingData = "";
    // Where billing records a paid purchase (its product id) for the game server to grant; the host points it at the stand-in servers.
    public static System.Action<string> RecordPaid;
    // Where the plug-in's log calls go (the host's --log points it at the console); nowhere when unset.
    public static System.IO.TextWriter Log;

    // The platform's sign-in values (the stand-in gateway and game server use the same ones).
    public string GameToken = "STANDIN-GAMETOKEN-0001", SecretKey = "StandInSecret16!", Ncode = "STANDIN-NCODE-0001";
    public string IdpToken = "STANDIN-IDP-TOKEN-0001", AuthName = "StandInUser", Udid = "standin-device-0001";
    public string Language = "en", CountryCode = "US";
    public bool Initialized, DeviceLoggedIn;
    public int AuthType, Step;
    public Dictionary<string, string> Config = new Dictionary<string, string>();
    public readonly List<string> Purchases = new List<string>(), Achievements = new List<string>(), WebPages = new List<string>();
    public readonly List<string> Notifications = new List<string>();
    public readonly List<int> CancelledNotifications = new List<int>();
    public int AchievementViews;

    public static void Install()
    {
        Instance = new BenzenePluginStandIn();
        AndroidNative.Register(JavaClass, Instance);
    }

    // The device numbered n: its device id, the game token its device login gets and the IDP account signed in on it
    // (its own unless named; device 1 has the defaults).
    public void SetDevice(int n, string idpName = null)
    {
        Udid = "standin-device-" + n.ToString("D4");
        GameToken = "STANDIN-GAMETOKEN-" + n.ToString("D4");
        AuthName = idpName ?? (n == 1 ? AuthName : AuthName + n);
    }

    static void Reply(int handle, bool ok, int code, string msg, string data)
    {
        msg ??= ""; data ??= "";
        AndroidNative.UnitySendMessage(Receiver, "benzene_onCallback",
            handle + "$" + (ok ? "true" : "false") + "$" + code + "$" + msg.Length + "$" + msg + "$" + data.Length + "$" + data + "$");
    }

    public bool benzene_initialize(string gameId, string gameVersion) { Initialized = true; return true; }
    public void benzene_setConfigData(string[] keys, string[] values) { for (int i = 0; i < keys.Length && i < values.Length; i++) Config[keys[i]] = values[i]; }
    public void benzene_release() { Initialized = false; }

    public void benzene_deviceLogin(int handle, int isDefaultDialog)
    {
        DeviceLoggedIn = true; AuthType = 1; // BzAuthType.aos
        Reply(handle, true, 0, "SUCCESS", "{\"ncode\":\"" + Ncode + "\"}");
    }
    public void benzene_debugLogin(int handle, string name) { DeviceLoggedIn = true; AuthType = 99; AuthName = name; Reply(handle, true, 0, "SUCCESS", "{\"ncode\":\"" + Ncode + "\"}"); }
    public void benzene_login(int handle, int authType) { DeviceLoggedIn = true; AuthType = authType; Reply(handle, true, 0, "SUCCESS", IdpToken); }
    public void benzene_logout(int handle) { AuthType = DeviceLoggedIn ? 1 : 0; Reply(handle, true, 0, "SUCCESS", ""); }

    public string benzene_getGameToken() => DeviceLoggedIn ? GameToken : null;
    public string benzene_getSecretKey() => SecretKey;
    public int benzene_getAuthType() => AuthType;
    public string benzene_getAuthToken() => AuthType > 1 ? IdpToken : Udid;
    public string benzene_getAuthName() => AuthName;
    public string benzene_getLoginMappingId() => AuthType + "." + (AuthType > 1 ? AuthName : Udid);
    public string benzene_getUdid() => Udid;

    public void benzene_purchase(int handle, string productId)
    {
        Purchases.Add(productId);
        if (BillingPaid) { RecordPaid?.Invoke(productId); Reply(handle, true, 0, "SUCCESS", BillingData); }
        else Reply(handle, false, -1, "unpaid", "");
    }
    public void benzene_getItemsInfo(int handle, string[] itemList) => Reply(handle, true, 0, "SUCCESS", "[]");
    public bool benzene_payment_is_onestore() => false;

    public void benzene_setStep(int step) { Step = step; }
    public string benzene_getLanguage() => Language;
    public void benzene_setLanguage(string language) { Language = language; }
    public string benzene_getCountryCode() => CountryCode;
    public void benzene_log(string message) { Log?.WriteLine("[benzene] " + message); }
    public string benzene_sdk_getVersion() => "standin";
    public string benzene_getAppInfo() => "Benzene stand-in";
    public void benzene_showWebPage(string url, string[] keys, string[] values, int isTitle) { WebPages.Add(url); }

    public bool benzene_setLocalNotification(int reserveId, int notificationId, string title, string message, string time, int eidx, string logTimeStamp)
    {
        Notifications.Add(reserveId + "|" + notificationId + "|" + title + "|" + message + "|" + time);
        return true;
    }
    public void benzene_cancelLocalNotification(int reserveId) { CancelledNotifications.Add(reserveId); }

    // The version heartbeat: answered once, as "versions match".
    public void benzene_setHeartBeatCallback(int resVersion) => AndroidNative.UnitySendMessage(Receiver, "benzene_onHeartBeatCallback", "true$0$2$ok$0$$");

    public void benzene_showAchievements(int handle) { AchievementViews++; Reply(handle, true, 0, "SUCCESS", ""); }
    public void benzene_unlockAchievement(string achievementId) { Achievements.Add(achievementId); }
}
