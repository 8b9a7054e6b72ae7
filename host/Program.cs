// Entry point of the start: `dotnet run --project host [-- --no-servers] [--data DIR] [--log] [--dev] [--scene NAME] [--country CC] [--round SECONDS]`.
using System;
using System.Collections.Concurrent;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        bool servers = Array.IndexOf(args, "--no-servers") < 0;
        int d = Array.IndexOf(args, "--data");
        using var host = new GameHost(d >= 0 && d + 1 < args.Length ? args[d + 1] : null, servers);
        if (Array.IndexOf(args, "--log") >= 0)
        {
            UnityEngine.StandIn.EngineLoop.Log = BenzenePluginStandIn.Log = Console.Out;
            if (host.Server != null) host.Server.Log = host.Gateway.Log = Console.Out;
        }
        int c = Array.IndexOf(args, "--country");
        if (c >= 0 && c + 1 < args.Length) host.Country = args[c + 1];
        if (Array.IndexOf(args, "--dev") >= 0) host.Developer();
        int r = Array.IndexOf(args, "--round");
        if (r >= 0 && r + 1 < args.Length && host.Server != null) lock (host.Server.State) host.Server.State.RoundSecs = int.Parse(args[r + 1]);
        int s = Array.IndexOf(args, "--scene");
        host.Start(s >= 0 && s + 1 < args.Length ? args[s + 1] : null);
        host.FrameDelayMs = 10;
        host.FailOnCaught = false; // a player's start logs them and goes on
        // Typed lines are read on their own thread; frames go on between them.
        var lines = new BlockingCollection<string>();
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
        while (!UnityEngine.StandIn.EngineLoop.QuitRequested)
        {
            if (lines.TryTake(out string line))
            {
                if (!host.Command(line)) break;
            }
            else if (lines.IsCompleted) break;
            else host.Frame();
        }
        return 0;
    }
}
