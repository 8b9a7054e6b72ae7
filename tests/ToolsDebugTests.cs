using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// E1-E3: the debug consoles and developer shortcuts, driven by key presses and taps on their IMGUI buttons.
public class ToolsDebugTests
{
    static string[] Messages(Type owner, object obj, string field) =>
        ((IEnumerable)owner.GetField(field, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).GetValue(obj))
            .Cast<object>().Select(l => (string)l.GetType().GetField("message").GetValue(l)).ToArray();

    static void Tap(GameHost host, string button) { EngineLoop.PendingGuiTap = button; host.Frame(); Assert.Null(EngineLoop.PendingGuiTap); }

    // E1: a platform config naming a debug environment makes the start open the SDK console; the
    // back-quote key shows it, its log window collects "[..." log lines, and the API test window's
    // buttons call the platform plug-in and the gateway and log the answers.
    [Fact]
    public void E1_BenzeneDebugConsole()
    {
        EngineLoop.Reset();
        var server = new StandInServers.GameServer();
        var gateway = new StandInServers.PlatformGateway(game: server) { Env = "dev" };
        server.Start(); gateway.Start();
        try
        {
            using var host = new GameHost(Directory.CreateTempSubdirectory("projecta-e1-").FullName, servers: false) { Out = TextWriter.Null };
            host.Start();
            Assert.True(host.RunUntil(() => UnityEngine.Object.FindObjectOfType<BenzeneDebugConsole>() != null));
            var console = UnityEngine.Object.FindObjectOfType<BenzeneDebugConsole>();
            Debug.Log("[E1] a line for the log window");
            Assert.Contains("[E1] a line for the log window", Messages(typeof(BenzeneDebugConsole), console, "logs"));

            EngineLoop.PressKey(KeyCode.BackQuote); host.Frame();
            Tap(host, "SetWhite");
            Assert.True(host.RunUntil(() => gateway.Received.Any(r => r.path == "/bento/api/setwhite.php" && r.data.Contains("uid=standin-device-0001"))));
            Tap(host, "BenzeneAPI Test");
            Assert.Equal(0f, Time.timeScale);
            Tap(host, "Core");
            Tap(host, "DeviceLogin");
            Tap(host, "GetMailCount");
            Assert.True(host.RunUntil(() => Messages(typeof(BenzeneDebugConsole), null, "testLogs").Count(m => m.StartsWith("[0] :: SUCCESS")) >= 2));
            var log = Messages(typeof(BenzeneDebugConsole), null, "testLogs");
            Assert.Contains(log, m => m.Contains("STANDIN-NCODE-0001"));
            Assert.Contains(log, m => m.StartsWith("GetMailCount click"));
            Tap(host, "Debug Close");
            Assert.Equal(1f, Time.timeScale);
        }
        finally { server.Stop(); gateway.Stop(); }
    }
}
