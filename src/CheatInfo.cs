/// <summary>
/// Holds the values of a debug cheat form as strings and flags, and Clear refills them from the
/// controller's current session. Numbers are kept as text, so whatever reads them must parse them,
/// while the booleans act as request switches that Clear turns off. Clear reads net.session with no
/// null check, so it needs a live session whose user, gacha and scenario data are set.
/// </summary>
public class CheatInfo
{
    private TestNetworkController net;
    public CheatInfo(TestNetworkController net)
    {
        this.net = net;
    }
    
    // ---------------------------------------------------------

    public void Clear()
    {
        ConsoleSession session = net.session;
        // Concatenating with string.Empty turns the number into text, e.g. a ruby count of 120
        // becomes "120".
        ruby = string.Empty + session.user.ruby;
        scroll = string.Empty + session.user.scroll;
        defSword = string.Empty + session.user.defSword;
        bossTicket = string.Empty + session.user.bossTicket;
        // Clear marks the tutorial as completed and sets stage to "-1", not to the session's
        // values.
        bTutorialCompleted = true;
        stage = "-1";
        gachaFreeTicket = string.Empty + session.gacha.finalGachaFreeTicket;
        bResetGachaTicketTime = false;
        // Unlike the other copied values, the tutorial step uses ToString instead of
        // concatenation.
        itemTutorialStep = session.scenario.itemTutorialStep.ToString();
        testMailCount = "0";
        achievement_no = "0";
        achievement_value = "0";
        pushUserNo = "0";
        bRemoveAccount = false;
        bRankingReset = false;
        bFriendReset = false;
        bResetMailGiftTime = false;
        bSetAchievementAll = false;
        bClearAchievementAll = false;
        bClearMission = false;
        testFacebooUsers = string.Empty;
        item_info = string.Empty;
        unit_level_info = string.Empty;
        defUnitAllCount = "0";
        bSetDefenseReward = false;
    }

    /// <summary>
    /// Only ruby and money start as empty strings; the other string fields stay null until Clear
    /// runs.
    /// </summary>
    public string ruby = string.Empty;
    /// <summary>
    /// Clear never assigns money or bClearConquestInventory, so both keep whatever value they had
    /// before.
    /// </summary>
    public string money = string.Empty;
    public string scroll;
    public string defSword;
    public string bossTicket;
    public bool bTutorialCompleted;
    public string stage;
    public string gachaFreeTicket;
    public bool bResetGachaTicketTime;
    public string itemTutorialStep;
    public bool bClearConquestInventory;
    public string testMailCount;
    public string achievement_no;
    public string achievement_value;
    public bool bClearAchievementAll;
    public bool bSetAchievementAll;
    public string pushUserNo;
    public bool bRemoveAccount;
    public bool bRankingReset;
    public bool bFriendReset;
    public bool bResetMailGiftTime;
    public string testFacebooUsers;
    public bool bClearMission;
    public string item_info;
    public string unit_level_info;
    public string defUnitAllCount;
    public bool bSetDefenseReward;
}
