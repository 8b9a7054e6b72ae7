using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The program started in-process reaches the Title mode through GameFramework's own
// Awake/Start/OnLevelWasLoaded and the PreTitle scene.
public class StartTests
{
    public static GameHost NewHost(bool servers = true, StandInServers.ServerState state = null)
    {
        string dir = Path.Combine(Path.GetTempPath(), "projecta-test-" + System.Guid.NewGuid().ToString("N"));
        var host = new GameHost(dir, servers, state) { Out = TextWriter.Null };
        host.Start();
        return host;
    }

    // The first start plays the opening movie with its skip button shown; Escape (the back key) skips it.
    [Fact]
    public void StartReachesTitleMode()
    {
        using var host = NewHost(servers: false);
        MediaPlayerCtrl movie = null;
        Assert.True(host.RunUntil(() => (movie = UnityEngine.Object.FindObjectOfType<MediaPlayerCtrl>())?.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, 300));
        Assert.True(UnityEngine.GameObject.Find("skip").activeInHierarchy);
        UnityEngine.StandIn.EngineLoop.PressKey(UnityEngine.KeyCode.Escape);
        host.Frames(2);
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.STOPPED, movie.GetCurrentState());
        Assert.True(UIStandIn.Tap("OnClickNo"));   // the same back key asks whether to quit the game
        Assert.True(host.RunUntil(() => UnityEngine.Application.loadedLevelName == "Title"
            && GameFramework.Instance.GetGameModeType() == GameModeType.Title, 2000));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<UI_Title>());
    }
}
