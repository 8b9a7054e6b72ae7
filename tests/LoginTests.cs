using UnityEngine;
using Xunit;

// Title, sign-up of a new player and the first data load end in the lobby; a second start on the same
// save folder logs the same player in without sign-up, with its ruby and stages.
// The first start is a developer's (its account an admin); the second, a player's, is not.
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
        string dir;
        using (var host = SignUpToLobby("Hero1", out var state, new StandInServers.ServerState { Developer = true }))   // the servers of a --dev start
        {
            Assert.Equal("Hero1", Singleton<PlayDataManager>.Instance.UserData.playerName);
            Assert.NotNull(Object.FindObjectOfType<UI_GlobalMenu>().GetComponent<UI_GlobalMenu_Dev>());   // the admin's shortcuts
            lock (state) { state.Player.ruby = 777; state.Player.stages[0].bestClearingTypeEver = 1; state.Player.stages.Add(new StandInServers.UnlockedStage { stageGuid = 2 }); }
            dir = host.SaveDir;
        }
        // A second start on the same save folder, with servers of its own: they read the state the first left there.
        using (var host = new GameHost(dir) { Out = System.IO.TextWriter.Null })
        {
            host.Start();
            Assert.True(host.RunUntil(() => UIStandIn.Tap("TouchToStart")));
            Assert.True(host.RunUntil(InLobby));
            Assert.Equal("Hero1", Singleton<PlayDataManager>.Instance.UserData.playerName);
            Assert.True(host.RunUntil(() => LobbyTests.Label("labelRubyCount") == "777" && LobbyTests.Label("_StageNumber")?.Contains("2") == true));
            Assert.Null(Object.FindObjectOfType<UI_GlobalMenu>().GetComponent<UI_GlobalMenu_Dev>());
        }
    }
}
