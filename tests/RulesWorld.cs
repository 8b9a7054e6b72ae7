using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

// Shared set-up for the Rules* tests: a fresh engine world (over the repo's Resources or a
// temporary folder of test tables), or the whole game started to its Title screen.
public abstract class RulesTest : IDisposable
{
    protected GameHost Host;
    public static string Res => Path.Combine(GameHost.FindRoot(), "Resources");

    static readonly System.Collections.Generic.List<string> dirs = new System.Collections.Generic.List<string>();
    public static string NewDir()
    {
        string d = Path.Combine(Path.GetTempPath(), "projecta-rules-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        dirs.Add(d);
        return d;
    }

    // An empty world; res = the Resources root (default: the repo's).
    // save = the device's save folder (persistentDataPath); default: a new empty one.
    protected static void Bare(string res = null, string save = null) { EngineLoop.Reset(); EngineLoop.Init(res ?? Res, save ?? NewDir()); }

    // A temporary Resources root holding the given files (path relative to the root => text).
    protected static string Tables(params (string path, string text)[] files)
    {
        string root = NewDir();
        foreach (var (p, t) in files)
        {
            string f = Path.Combine(root, p);
            Directory.CreateDirectory(Path.GetDirectoryName(f));
            File.WriteAllText(f, t);
        }
        Bare(root);
        return root;
    }

    // The game started as the host does, run to its Title screen (servers: the stand-in servers).
    protected GameHost Game(bool servers = false)
    {
        EngineLoop.Reset();
        Host = new GameHost(NewDir(), servers) { Out = TextWriter.Null };
        Host.Start();
        if (!Host.RunUntil(() => Application.loadedLevelName == "Title" && UnityEngine.Object.FindObjectOfType<UI_Title>() != null, 2000))
            throw new Exception("the game did not reach Title");
        return Host;
    }

    protected static void Frames(int n) { for (int i = 0; i < n; i++) { EngineLoop.RunFrame(); GameHost.ThrowCaught(); } }

    protected static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    public virtual void Dispose()
    {
        try { Host?.Dispose(); GameHost.ThrowCaught(); } // also what the engine caught after the test's last frame
        finally
        {
            EngineLoop.Reset();
            foreach (var d in dirs) try { Directory.Delete(d, true); } catch (IOException) { }
            dirs.Clear();
        }
    }
}
