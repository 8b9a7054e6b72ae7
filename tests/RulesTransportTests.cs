using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using StandInServers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The game-server transport (NetManager) against the stand-in server's frame codec
// (stubs/Servers/Codec.cs), with a scripted server in the test; PacketErrorMsg result codes.
public class RulesTransportTests : RulesTest, RecvDefaultPacketHandler
{
    const string Key = "StandInSecret16!";
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly List<NetworkStream> conns = new List<NetworkStream>();
    readonly BlockingCollection<(int conn, int op, string token, string json)> got = new BlockingCollection<(int, int, string, string)>();
    readonly List<(ePacketOpcode op, string json)> console = new List<(ePacketOpcode, string)>();
    PlatformGateway gateway;

    public void RecvPacket(ePacketOpcode op, string packetData) => console.Add((op, packetData));

    void Serve()
    {
        while (true)
        {
            TcpClient c;
            try { c = listener.AcceptTcpClient(); } catch { return; }
            int id; var s = c.GetStream();
            lock (conns) { conns.Add(s); id = conns.Count; }
            new Thread(() => { try { byte[] f; while ((f = Codec.ReadFrame(s)) != null) { var (op, t, j) = Codec.DecodeRequest(f, Key); got.Add((id, op, t, j)); } } catch { } }) { IsBackground = true }.Start();
        }
    }

    void Reply(int conn, ePacketOpcode op, string json, bool split = false)
    {
        byte[] f = Codec.EncodeResponse((int)op, json, Key);
        var s = conns[conn - 1];
        if (!split) { s.Write(f, 0, f.Length); return; }
        s.Write(f, 0, 7); s.Flush(); Thread.Sleep(30); s.Write(f, 7, f.Length - 7);
    }

    (int conn, int op, string token, string json) Next(int frames = 400)
    {
        (int, int, string, string) r = default;
        Assert.True(Host.RunUntil(() => got.TryTake(out r), frames), "no request reached the server");
        return r;
    }

    // The game at Title with a private platform gateway, its game server address pointed at the
    // scripted server; the login request is the first frame after the tap.
    (int conn, int op, string token, string json) Login()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
        var probe = new TcpListener(IPAddress.Loopback, 0); probe.Start();
        int gwPort = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
        gateway = new PlatformGateway(gwPort); gateway.Start();
        Game();
        var rewrite = EngineLoop.UrlRewrite;
        EngineLoop.UrlRewrite = u => rewrite(u).Replace("http://127.0.0.1:2999", gateway.BaseUrl);
        NetManager.Instance.serverPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        Host.Command("tap TouchToStart");
        return Next(2000);
    }

    static UI_MessageBox Box(string text) => UnityEngine.Object.FindObjectsOfType<UI_MessageBox>().FirstOrDefault(b => b.uiMessageLabel.text == text);
    static string Msg(int id) => GameDataManager.Instance.messageDataHandler.GetMessage(id);

    // A request is framed with the game token (plain for login, encrypted otherwise, token only until
    // the first reply) and numbered; replies are decoded, also when split, compressed and encrypted.
    [Fact]
    public void FramesRoundTripThroughTheServerCodec()
    {
        var login = Login();
        Assert.Equal((1, (int)ePacketOpcode.CG_USER_LOGIN_REQ, BenzenePluginStandIn.Instance.GameToken), (login.conn, login.op, login.token));
        Assert.Contains("\"packetSequenceNumber\":0", login.json);
        // An error result stops the login and is shown through PacketErrorMsg.
        Reply(1, ePacketOpcode.GC_USER_LOGIN_RES, "{\"resultCode\":6,\"echoedPacketSequenceNumber\":0}", split: true);
        Assert.True(Host.RunUntil(() => Box(Msg(3038)) != null, 300));
        NetManager.Instance.SendPacket(ePacketOpcode.CG_HEARTBEAT_REQ, ePacketOpcode.GC_HEARTBEAT_RES, new cCG_HEARTBEAT_REQ());
        var hb = Next();
        Assert.Equal((1, (int)ePacketOpcode.CG_HEARTBEAT_REQ, ""), (hb.conn, hb.op, hb.token));
        Assert.Contains("\"packetSequenceNumber\":1", hb.json);
        NetManager.Instance.SetUseConsole(true);
        NetManager.Instance.AddDefaultHandler(this);
        string body = "{\"resultCode\":0,\"echoedPacketSequenceNumber\":1,\"note\":\"" + new string('x', 3000) + "\"}";
        Reply(1, ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, body, split: true);
        Assert.True(Host.RunUntil(() => console.Count > 0, 300));
        Assert.Equal((ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, body), console[0]);
    }

    // A reply with another sequence number is dropped; a request left unanswered for 10 s is sent
    // again, with its number and the token, on a new connection, and the matching reply closes the wait view.
    [Fact]
    public void WrongSequenceIsDroppedAndTimeoutReconnectsAndResends()
    {
        Login();
        Reply(1, ePacketOpcode.GC_USER_LOGIN_RES, "{\"resultCode\":6,\"echoedPacketSequenceNumber\":0}");
        Assert.True(Host.RunUntil(() => Box(Msg(3038)) != null, 300));
        NetManager.Instance.SendPacket(ePacketOpcode.CG_HEARTBEAT_REQ, ePacketOpcode.GC_HEARTBEAT_RES, new cCG_HEARTBEAT_REQ(), true);
        var first = Next();
        Assert.NotNull(UIManager.Instance.GetUI("PacketWaiting"));
        Reply(1, ePacketOpcode.GC_HEARTBEAT_RES, "{\"resultCode\":0,\"echoedPacketSequenceNumber\":0}");
        Host.Frames(30);
        Assert.NotNull(UIManager.Instance.GetUI("PacketWaiting"));
        // Closing the old socket can also drop the new one (its receive callback closes the current
        // socket); the game then asks to retry, and the player says yes.
        (int conn, int op, string token, string json) again = default;
        bool Retry(Func<bool> done) => Host.RunUntil(() => { UIStandIn.Tap("OnClickYes"); return done(); }, 1500);
        Assert.True(Retry(() => got.TryTake(out again)));
        Assert.Equal((first.op, first.json, BenzenePluginStandIn.Instance.GameToken), (again.op, again.json, again.token));
        Assert.True(again.conn > 1);
        bool answered = false;
        Assert.True(Retry(() =>
        {
            if (got.TryTake(out var r)) { Assert.Equal((first.op, first.json), (r.op, r.json)); again = r; answered = false; }
            if (!answered) { try { Reply(again.conn, ePacketOpcode.GC_HEARTBEAT_RES, "{\"resultCode\":0,\"echoedPacketSequenceNumber\":1}"); } catch (System.IO.IOException) { } answered = true; }
            return UIManager.Instance.GetUI("PacketWaiting") == null;
        }));
    }

    // The server's restart notice (plain, no sequence number) shows message 68; its button restarts
    // the game at the Title scene.
    [Fact]
    public void RestartNoticeShowsABoxThatRestartsTheGame()
    {
        Game();
        byte[] f = Codec.EncodeResponse((int)ePacketOpcode.GC_RESTART_REQUIRED_NFY, "{}", Key);
        var pd = new NetManager.PacketData();
        Array.Copy(f, pd.buffer, 5);
        NetManager.Instance.PacketSplit(pd, 5);
        Array.Copy(f, 5, pd.buffer, 0, f.Length - 5);
        NetManager.Instance.PacketSplit(pd, f.Length - 5);
        Host.Frames(2);
        Assert.NotNull(Box(Msg(68)));
        var loads = new List<string>();
        EngineLoop.SceneLoaded += loads.Add;
        try
        {
            Assert.True(UIStandIn.Tap("OnClickOk"));
            Assert.True(Host.RunUntil(() => loads.Contains("Title"), 600));
        }
        finally { EngineLoop.SceneLoaded -= loads.Add; }
    }

    // Result codes: success passes, known codes show their message, name checks are left to the
    // caller, unknown codes show message 514 with the number.
    [Fact]
    public void ResultCodesShowTheirMessages()
    {
        Game();
        int boxes() => UnityEngine.Object.FindObjectsOfType<UI_MessageBox>().Length;
        int before = boxes();
        Assert.False(PacketErrorMsg.CheckResultCode(0));
        Assert.True(PacketErrorMsg.CheckResultCode((int)eResultCode.USER_NAME_IS_TOO_SHORT));
        Assert.Equal(before, boxes());
        Assert.True(PacketErrorMsg.CheckResultCode((int)eResultCode.STORE_NOT_ENOUGH_GOLD_FOR_THE_PRODUCT));
        Assert.NotNull(Box(Msg(548)));
        Assert.True(PacketErrorMsg.CheckResultCode(9999));
        Assert.NotNull(Box(string.Format(Msg(514), 9999)));
        Assert.Equal(before + 2, boxes());
    }

    public override void Dispose()
    {
        listener.Stop();
        lock (conns) foreach (var c in conns) c.Dispose();
        gateway?.Stop();
        base.Dispose();
    }
}
