using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// D3-D11, B5: the lobby's menu screens, opened by taps from a freshly signed-up player in the lobby.
public class ScreenTests
{
    static string Screen() { var w = new StringWriter(); UIStandIn.Dump(w); return w.ToString(); }
    static bool Sent(GameHost host, ePacketOpcode op) { lock (host.Server.Received) return host.Server.Received.Any(r => r.opcode == (int)op); }
    static UILabel Label(string name) => Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.name == name && l.gameObject.activeInHierarchy);

    // D3: a platform mail with 100 rubies is listed; claiming it sends CG_MAIL_READ_REQ and the balance shows 1,100.
    [Fact]
    public void D3_MailboxClaim()
    {
        using var host = LoginTests.SignUpToLobby("Mailer", out var state);
        lock (state) state.AddMail(1, 2, 100, "GM", "welcome");
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnMailBox")));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonReceive")));
        Assert.True(host.RunUntil(() => Label("labelRubyCount")?.text == "1,100"));
        Assert.True(Sent(host, ePacketOpcode.CG_MAIL_READ_REQ));
    }
}
