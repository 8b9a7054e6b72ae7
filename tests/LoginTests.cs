using UnityEngine;
using Xunit;

// B1: title, sign-up of a new player and the first data load end in the lobby; a second start
// logs the same player in without sign-up.
public class LoginTests
{
    public static string RunHostProcess(string saveDir, params string[] lines)
    {
        var psi = new System.Diagnostics.ProcessStartInfo("dotnet", $"\"{typeof(GameHost).Assembly.Location}\" --no-servers --data \"{saveDir}\"")
            { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        using var p = System.Diagnostics.Process.Start(psi);
        p.ErrorDataReceived += (s, e) => { };
        p.BeginErrorReadLine();
        foreach (var l in lines) p.StandardInput.WriteLine(l);
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit(120000);
        return output;
    }

    // given: servers whose state was set up first; setup: the new player's server state before sign-up.
    public static GameHost SignUpToLobby(string name, out StandInServers.ServerState state,
        StandInServers.ServerState given = null, System.Action<StandInServers.PlayerState> setup = null)
    {
        var host = StartTests.NewHost(state: given);
        state = host.Server.State;
        setup?.Invoke(state.Player);
        Assert.True(host.RunUntil(() => UIStandIn.Tap("TouchToStart")));
        Assert.True(host.RunUntil(() => UIStandIn.Type("inputAccount", name)));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonCreate")));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonNicknameConfirm")));
        Assert.True(host.RunUntil(InLobby));
        return host;
    }

    public static bool InLobby() => Application.loadedLevelName == "LobbyScene"
        && GameFramework.Instance.GetGameModeType() == GameModeType.Lobby
        && Object.FindObjectOfType<UI_GlobalMenu>() != null;

    [Fact]
    public void SignUpReachesLobbyAndSecondStartLogsIn()
    {
        StandInServers.ServerState state;
        using (var host = SignUpToLobby("Hero1", out state))
        {
            Assert.Equal("Hero1", Singleton<PlayDataManager>.Instance.UserData.playerName);
            // A second start is a new process on the same device save and the same server.
            string output = RunHostProcess(host.SaveDir, "frames 400", "tap TouchToStart", "frames 1500", "quit");
            Assert.Contains("[scene] LobbyScene", output);
            Assert.DoesNotContain("[view] SignUp", output);
        }
    }
}
