using System.Linq;
using UnityEngine;
using Xunit;

public class RulesReceiver : MonoBehaviour
{
    public string got; public UI_MessageBox box;
    void OnOk(UI_MessageBox b) { got = "ok"; box = b; }
    void OnYes(UI_MessageBox b) { got = "yes"; box = b; }
    void OnNo(UI_MessageBox b) { got = "no"; box = b; }
    void OnClick() { got = "click"; }
}

// An IMGUI script: a toggle with a blank text after its label, and a button.
public class RulesGui : MonoBehaviour
{
    public bool flag; public int pressed;
    void OnGUI() { GUILayout.Label("Flag"); flag = GUI.Toggle(default, flag, " "); if (GUI.Button(default, "Missed")) pressed++; }
}

// UIManager (views, message boxes, the shop stack); SoundManager (tables and volumes).
public class RulesUiTests : RulesTest
{
    // Views are made from uiPathArray names: unique by default, unknown names refused, destroy frees the name.
    [Fact]
    public void ViewsAreCreatedFoundAndDestroyedByName()
    {
        Game();
        var ui = UIManager.Instance;
        var v = ui.CreateUI<UI_ScreenCover>("ScreenCover", true);
        Assert.NotNull(v);
        Assert.Equal("ScreenCover", v.name);
        Assert.Same(v, ui.GetUI("ScreenCover"));
        Assert.Same(v, ui.GetUI<UI_ScreenCover>());
        Assert.Null(ui.CreateUI("ScreenCover", true));
        Assert.Same(v, ui.GetOrCreateUI<UI_ScreenCover>("ScreenCover", true));
        Assert.Null(ui.CreateUI("NoSuchView", true));
        ui.DestroyUI("ScreenCover");
        Assert.Null(ui.GetUI("ScreenCover"));
        Frames(1);
        Assert.True(v == null);
        var again = ui.CreateUI<UI_ScreenCover>("ScreenCover", true);
        Assert.NotNull(again);
        Assert.NotSame(v, again);
        var t1 = ui.CreateUI("Tooltip", false, false); var t2 = ui.CreateUI("Tooltip", false, false);
        Assert.True(t1 != null && t2 != null && t1 != t2);
        Assert.Null(ui.GetUI("Tooltip"));
    }

    // A message box calls its target's method by name with itself, closes, and its text may be
    // shown again only after it is gone; a time-stop box pauses the game until closed.
    [Fact]
    public void MessageBoxCallsBackAndRefusesTheSameTextTwice()
    {
        Game();
        var ui = UIManager.Instance;
        var r = new GameObject("rules receiver").AddComponent<RulesReceiver>();
        var box = ui.MessageBox("rules message", r.gameObject, "OnOk");
        Assert.Equal("rules message", box.uiMessageLabel.text);
        Assert.Null(ui.MessageBox("rules message"));
        Assert.True(ui.ExistMessage());
        Assert.True(UIStandIn.Tap("OnClickOk"));
        Assert.Equal(("ok", box), (r.got, r.box));
        Frames(1);
        Assert.True(box == null);
        Assert.False(ui.ExistMessage());
        var yesNo = ui.MessageBox("rules message", r.gameObject, "OnYes", "OnNo", true);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(UIStandIn.Tap("OnClickNo"));
        Assert.Equal("no", r.got);
        Assert.Equal(1f, Time.timeScale);
    }

    // Shops stack: the main shop stays under a sub shop, a covered sub shop is destroyed and made
    // again when the one above closes, the same shop twice is refused, close-all empties the stack.
    [Fact]
    public void ShopsStackAndReturn()
    {
        Game();
        PlayDataManager.Instance.UserData.unlockedStageInfoArray = new cUnlockedStageInfo[0];
        var ui = UIManager.Instance;
        var main = ui.CreateShop(EShopType.Main);
        var gold = ui.CreateShop(EShopType.Gold);
        Assert.True(main != null && gold != null);
        Assert.Null(ui.CreateShop(EShopType.Gold));
        Assert.Null(ui.CreateShop(EShopType.None));
        var scroll = ui.CreateShop(EShopType.Scroll);
        Frames(1);
        Assert.True(gold == null);
        Assert.NotNull(ui.GetUI("Shop"));
        Assert.Equal(3, ui.ShopUIStackCount);
        ui.DestroyCurrentShop(false);
        Frames(1);
        Assert.True(scroll == null);
        Assert.NotNull(ui.GetUI("ShopGold"));
        Assert.True(ui.ExistMainShop());
        ui.DestroyCurrentShop(true);
        Frames(1);
        Assert.Equal(0, ui.ShopUIStackCount);
        Assert.True(ui.GetUI("Shop") == null && ui.GetUI("ShopGold") == null);
        Assert.False(ui.ExistMainShop());
    }

    static AudioSource SourceOf(string sound) =>
        SoundManager.Instance.GetComponentsInChildren<AudioSource>().First(a => a.clip != null && a.clip == SoundManager.Instance.dicSound[sound].clip);

    // Sound ids are indexes into the settings' sound list (unknown names give 0), the table maps
    // SoundName values to their files, and each mode has its configured BGM.
    [Fact]
    public void SoundTablesGiveIdsAndModeMusic()
    {
        Game();
        var sm = SoundManager.Instance;
        var names = sm.settingVariable.soundArray.Select(s => s.name).ToList();
        Assert.Equal(names.IndexOf("BGM_Lobby"), sm.GetSoundId("BGM_Lobby"));
        Assert.Equal(names.IndexOf("UI_Touch"), sm.GetSoundId("UI_Touch"));
        Assert.Equal(0, sm.GetSoundId("no such sound"));
        Assert.Equal("BGM_CastleDefense", sm.GetGameModeBGM(GameModeType.CastleDefenseLobby));
        Assert.Equal("", sm.GetGameModeBGM(GameModeType.Test));
        var rows = GameDataManager.Instance.soundDataHandler.GetDataList();
        Assert.NotEmpty(rows);
        foreach (var row in rows)
            Assert.NotNull(sm.GetSoundInfo((SoundName)System.Enum.Parse(typeof(SoundName), row._Name)));
    }

    // A new BGM rises over the old one, which falls and stops; volumes are setting x fade, clamped to 0..1.
    [Fact]
    public void MusicCrossFadesAndVolumesScale()
    {
        Game();
        var sm = SoundManager.Instance;
        sm.PlayBGMImmediatelly("BGM_Title", true);
        var title = SourceOf("BGM_Title");
        Assert.Equal(1f, title.volume);
        sm.PlayBGM("BGM_Lobby");
        var lobby = SourceOf("BGM_Lobby");
        Frames(16);
        Assert.Equal(0f, title.volume);
        Assert.False(title.isPlaying);
        Assert.InRange(lobby.volume, 0.5f, 0.57f);
        Frames(20);
        Assert.Equal(1f, lobby.volume);
        sm.SetBGMVolume(0.25f);
        Assert.Equal(0.25f, lobby.volume);
        sm.SetBGMVolume(3f);
        Assert.Equal(1f, lobby.volume);
        int key = sm.PlaySeStoppable(sm.GetSoundId("UI_Touch"), 0.5f, true);
        var se = Object.FindObjectsOfType<AudioSource>().Last(a => a.name == "StoppableSe");
        Assert.Equal(0.5f, se.volume);
        sm.SetSEVolume(0.4f);
        Assert.Equal(0.2f, se.volume, 4);
        sm.SetSEVolume(-1f);
        Assert.Equal(0f, se.volume, 4);
        // A quieter one-shot leaves the shared effects source at the setting.
        var shared = sm.GetComponentsInChildren<AudioSource>().Single(a => a.clip == null && !a.loop);
        sm.PlaySE(sm.GetSoundId("UI_Touch"), 0.5f);
        sm.SetSEVolume(0.4f);
        Assert.Equal(0.4f, shared.volume, 4);
    }

    // The start's taps: a path passes over an inactive object of the same name, NAME#N is the N-th active
    // object of that name, a tap that finds nothing says so and is dropped, and an IMGUI toggle is tapped
    // by the label drawn before it and listed with its state.
    [Fact]
    public void TypedTapsFollowActivePathsPickTheNthDropMissesAndFlipToggles()
    {
        Bare();
        var output = new System.IO.StringWriter();
        using var host = new GameHost(NewDir(), servers: false) { Out = output };
        var list = new GameObject("List").transform;
        var hidden = Add<RulesReceiver>("Row", list, active: false); Add<RulesReceiver>("Button", hidden.transform);
        var row = Add<RulesReceiver>("Row", list); var button = Add<RulesReceiver>("Button", row.transform);
        Assert.True(host.Command("tap List/Row/Button"));
        Assert.Equal("click", button.got);
        Assert.Null(hidden.transform.GetChild(0).GetComponent<RulesReceiver>().got);
        button.got = null;
        Assert.True(host.Command("tap Button#2"));   // the hidden row's button is not counted
        Assert.Null(button.got);
        Assert.Contains("[no tap] Button#2", output.ToString());
        Assert.True(host.Command("tap Button#1"));
        Assert.Equal("click", button.got);

        var gui = Add<RulesGui>("Gui", active: false);
        host.Command("tap Missed");
        Assert.Contains("[no tap] Missed", output.ToString());
        gui.gameObject.SetActive(true);
        host.Command("frames 3");
        Assert.Equal(0, gui.pressed);
        host.Command("tap Flag");
        Assert.True(gui.flag);
        host.Command("screen");
        Assert.Contains("toggle Flag: True", output.ToString());
        host.Command("tap Missed");
        Assert.Equal(1, gui.pressed);
    }
}
