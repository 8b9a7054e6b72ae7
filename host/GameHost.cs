// The start: does what the engine does at launch (the first scene's objects, the frame loop)
// and stands in for the device's touch screen and display with typed lines.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;

public class GameHost : IDisposable
{
    public readonly string Root;
    public string SaveDir { get; private set; }
    readonly string firstSave;
    public int Device = 1;          // which device the app runs on (`device new` moves to another)
    public string IdpName;          // the IDP account signed in on it (null: the device's own)
    public string Country = "US";   // the device's country (the plug-in's country code)
    public StandInServers.GameServer Server;
    public StandInServers.PlatformGateway Gateway;
    public TextWriter Out = Console.Out;
    public int FrameDelayMs = 0;
    // A frame whose exception the engine caught (and logged) fails the caller; the typed-line start turns it off.
    public bool FailOnCaught = true;
    string lastViews = "";

    static GameHost current;

    public GameHost(string saveDir = null, bool servers = true, StandInServers.ServerState state = null)
    {
        current?.Dispose(); // one device: a start ends the one before it
        current = this;
        Root = FindRoot();
        SaveDir = firstSave = saveDir ?? Path.Combine(Root, ".save");
        Directory.CreateDirectory(SaveDir);
        if (servers)
        {
            // The servers' state of the last start in this save folder, their clock going on from where it left off.
            state ??= StandInServers.ServerState.Load(ServersFile);
            var ahead = state.SavedAt - EngineLoop.Now;
            StandInServers.ServerClock.Source = ahead > TimeSpan.Zero ? () => EngineLoop.Now + ahead : () => EngineLoop.Now;
            Server = new StandInServers.GameServer(state: state); Server.Start();
            if (Server.DataDir == null) Server.DataDir = Path.Combine(Root, "Resources", "7.GameDatas");
            Gateway = new StandInServers.PlatformGateway(game: Server); Gateway.Start();
        }
    }

    string ServersFile => Path.Combine(firstSave, "servers.json");

    // The checkout this start was built from (its Resources/ is the game's Resources folder).
    public static string FindRoot([System.Runtime.CompilerServices.CallerFilePath] string here = "")
    {
        foreach (var start in new[] { Path.GetDirectoryName(here), AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && Directory.Exists(Path.Combine(d.FullName, "src")))
                    return d.FullName;
        return Directory.GetCurrentDirectory();
    }

    // The first scene: the GameFramework object (with its manager settings and the main camera)
    // and ProjectAInitialize, which loads PreTitle. A named scene is loaded instead, as the editor's Play does.
    public void Start(string scene = null)
    {
        string res = Path.Combine(Root, "Resources");
        // A start in a process that already ran one begins from an empty world, as a new process would.
        EngineLoop.Reset();
        EngineLoop.Init(res, SaveDir);
        string hosts = Path.Combine(res, "StandIn", "hosts.txt");
        if (File.Exists(hosts))
        {
            var map = File.ReadAllLines(hosts).Select(l => l.Split('\t')).Where(p => p.Length == 2 && !p[0].StartsWith("#")).ToArray();
            EngineLoop.UrlRewrite = url =>
            {
                foreach (var p in map) if (url.StartsWith(p[0])) return p[1] + url.Substring(p[0].Length);
                return url;
            };
        }
        EngineLoop.SceneLoaded -= PrintScene; // once per process, for whichever start is current
        EngineLoop.SceneLoaded += PrintScene;
        BenzenePluginStandIn.Install();
        BenzenePluginStandIn.Instance.SetDevice(Device, IdpName);
        BenzenePluginStandIn.Instance.CountryCode = Country;
        var servers = Server?.State;
        BenzenePluginStandIn.RecordPaid = servers == null ? null : id => { lock (servers) servers.Player.paidProducts.Add(id); };
        BenzeneSocket.ExecuteOnMainThread.Clear(); // a new process starts with none of the push socket's answers to an earlier start
        // nor with the quitting flag an earlier app's quit set on each singleton
        foreach (var t in typeof(GameFramework).Assembly.GetTypes())
            if (t.BaseType is { IsGenericType: true } b && b.GetGenericTypeDefinition() == typeof(Singleton<>))
                b.GetField("applicationIsQuitting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        // The plug-in's reply object is made once per process by a static initializer.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(BenzeneUnityPluginController).TypeHandle);
        if (GameObject.Find("BenzeneUnityPluginController") == null)
            new GameObject("BenzeneUnityPluginController").AddComponent<BenzeneUnityPluginController>();
        if (scene != null) { Application.LoadLevel(scene); return; }
        UnityEngine.Object.Instantiate(Resources.Load("StandIn/GameFramework")).name = "GameFramework";
        GameFramework.Instance.OnChangedModeListenter += mode => Out.WriteLine("[mode] " + mode);
        new GameObject("ProjectAInitialize").AddComponent<ProjectAInitialize>();
    }

    static void PrintScene(string name) => current?.Out.WriteLine("[scene] " + name);

    public void Frame()
    {
        EngineLoop.RunFrame();
        if (FailOnCaught) ThrowCaught();
        string views = string.Join(" ", UnityEngine.Object.FindObjectsOfType<UIBase>().Where(u => u.gameObject.activeInHierarchy).Select(u => u.name).Distinct().OrderBy(n => n));
        if (views != lastViews)
        {
            var opened = views.Split(' ').Except(lastViews.Split(' ')).Where(v => v.Length > 0);
            foreach (var v in opened) Out.WriteLine("[view] " + v);
            lastViews = views;
        }
        if (FrameDelayMs > 0) Thread.Sleep(FrameDelayMs);
    }

    // Throws (once) for the exceptions the engine caught since the last call.
    public static void ThrowCaught()
    {
        Exception[] caught;
        lock (EngineLoop.Caught) { caught = EngineLoop.Caught.ToArray(); EngineLoop.Caught.Clear(); }
        if (caught.Length > 0) throw new AggregateException("the engine caught " + caught.Length + " exception(s) in a frame", caught);
    }

    // A developer's start (--dev): each account it plays is an admin (the login's bBannedUser) and the platform
    // answers a development env, so the game's developer tools open.
    public void Developer()
    {
        if (Server != null) lock (Server.State) Server.State.Developer = Server.State.Player.bBannedUser = true;
        if (Gateway != null) Gateway.Env = "dev";
    }

    public void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

    // Runs frames until the condition holds; real time passes too, so the servers can answer.
    public bool RunUntil(Func<bool> done, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (done()) return true;
            Frame();
            Thread.Sleep(2);
        }
        return done();
    }

    // One typed line of the touch screen / display stand-in.
    public bool Command(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        switch (parts[0])
        {
            case "tap":
                string name = line.Trim().Substring(4).Trim();
                // An NGUI object, else an IMGUI button (or toggle) drawn in the next frame; a tap that finds neither is dropped.
                if (!UIStandIn.Tap(name)) { EngineLoop.PendingGuiTap = name; }
                Frames(1);
                if (EngineLoop.PendingGuiTap != null) { EngineLoop.PendingGuiTap = null; Out.WriteLine("[no tap] " + name); }
                return true;
            case "type":
                // An NGUI input by its name, else an IMGUI text field by the label drawn before it (or "#N").
                bool typed = parts.Length == 3 && UIStandIn.Type(parts[1], parts[2]);
                if (!typed && parts.Length == 3) EngineLoop.PendingGuiType = (parts[1], parts[2]);
                Frames(1);
                typed |= parts.Length == 3 && EngineLoop.PendingGuiType == null;
                EngineLoop.PendingGuiType = null;
                if (!typed) Out.WriteLine("[no input] " + (parts.Length > 1 ? parts[1] : ""));
                return true;
            case "key":
                // One key press: Input.GetKeyDown/GetKey(KeyCode.NAME) hold for the next frame.
                if (parts.Length > 1 && Enum.TryParse(parts[1], out KeyCode key)) { EngineLoop.PressKey(key); Frames(1); }
                else Out.WriteLine("[no key] " + (parts.Length > 1 ? parts[1] : ""));
                return true;
            case "drag":
                if (parts.Length < 3 || !UIStandIn.Drag(parts[1], parts[2], Frame)) Out.WriteLine("[no drag] " + line.Trim().Substring(4).Trim());
                return true;
            case "home":
                // The device's home button, then back to the app: the engine sends OnApplicationPause(true), no
                // frame runs while the app is in the background, then OnApplicationPause(false) and frames go on.
                EngineLoop.SendToAll("OnApplicationPause", true);
                EngineLoop.SendToAll("OnApplicationPause", false);
                Frames(1);
                return true;
            case "frames":
                int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
                for (int i = 0; i < n; i++) { Frame(); Thread.Sleep(5); }
                return true;
            case "screen":
                UIStandIn.Dump(Out);
                if (EngineLoop.GuiShown.Count > 0) { Out.WriteLine("[IMGUI]"); foreach (var l in EngineLoop.GuiShown) Out.WriteLine("    " + l); }
                return true;
            case "set" when parts.Length == 3 && parts[1].Contains('.'):
                // The editor's inspector in Play: a public field of the first active component of that type is set.
                int dot = parts[1].LastIndexOf('.');
                var comp = EngineLoop.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == parts[1].Substring(0, dot));
                var field = comp?.GetType().GetField(parts[1].Substring(dot + 1));
                if (field == null) Out.WriteLine("[no field] " + parts[1]);
                else field.SetValue(comp, Convert.ChangeType(parts[2], field.FieldType));
                return true;
            case "device" when parts.Length > 1 && parts[1] == "new":
                // The app on another device: the first app ends as a quit does, then the second starts with its own saves and
                // device id; the stand-in servers go on. `device new NAME`: the IDP account NAME is signed in on it (e.g. the first device's StandInUser).
                Application.Quit();
                IdpName = parts.Length > 2 ? parts[2] : null;
                do SaveDir = Path.Combine(firstSave, "device" + ++Device); while (Directory.Exists(SaveDir));   // one no start used
                Directory.CreateDirectory(SaveDir);
                Start();
                return true;
            case "server" when Server != null && parts.Length > 1:
                // The stand-in game server goes down or comes back (the client's reconnect), or pushes the restart notice.
                if (parts[1] == "stop") Server.Stop();
                else if (parts[1] == "start") Server.Start();
                else if (parts[1] == "restart-notice") Server.Notify(10000, new { });   // GC_RESTART_REQUIRED_NFY
                Frames(1);
                return true;
            case "quit":
                Application.Quit();
                return false;
            default:
                Out.WriteLine("commands: tap NAME | type NAME TEXT | key NAME | drag FROM TO|left|right|up|down | set TYPE.FIELD VALUE | home | frames N | screen | device new [IDP] | server stop|start|restart-notice | quit");
                return true;
        }
    }

    public void Dispose()
    {
        if (Server != null) lock (Server.State) Server.State.Save(ServersFile);
        Server?.Stop(); Server = null;
        Gateway?.Stop(); Gateway = null;
    }
}
