using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A1-A3: the program started in-process reaches the Title mode through GameFramework's own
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

    [Fact]
    public void StartReachesTitleMode()
    {
        using var host = NewHost(servers: false);
        Assert.True(host.RunUntil(() => UnityEngine.Application.loadedLevelName == "Title"
            && GameFramework.Instance.GetGameModeType() == GameModeType.Title, 2000));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<UI_Title>());
    }
}
