/*
 * Shows the castle defense opening message. Awake fills the first-play and third-play reward
 * labels from achievement data, fades the panel in with a particle effect, and stores zero under
 * the SaveOpenContent_DefenseChallenge preference key. Deactive and ClickMoveToLobby both fade the
 * panel out through the alpha processor and destroy the UI when the fade ends. The lobby path also
 * settles the NextTheme and DefRequestMoveLobby notices and opens mode selection through the
 * global menu.
 */
using UnityEngine;

public class UI_CastleDefenseOpenMessage : UIBase
{
    public ParticleSystem objectFxEffect;

    private UIPanel _panel;

    public UILabel _LabelFirstReward;

    public UILabel _LabelThirdReward;


    public float ShowDuration = 1f;

    private void Awake()
    {
        _panel = GetComponent<UIPanel>();

        SetRewardData();

        // The panel alpha is cleared first, and then the fade in starts.
        SetActive(false);
        SetActive(true);

        PlayerPrefs.SetInt("SaveOpenContent_DefenseChallenge", 0);
    }

    private void SetRewardData(){

        AchievementData firstReward = Singleton<GameDataManager>.Instance.achievementDataHandler.GetData(Singleton<GameDataManager>.Instance.ClientConstant.constantData.CastleDefense.FirstPlayAchievementsNum);
        // The label shows reward_Val1 with an X prefix, e.g. 50 becomes X50.
        _LabelFirstReward.text = string.Format("X{0}", firstReward.reward_Val1);

        AchievementData thirdReward = Singleton<GameDataManager>.Instance.achievementDataHandler.GetData(Singleton<GameDataManager>.Instance.ClientConstant.constantData.CastleDefense.ThirdPlayAchievementsNum);
        _LabelThirdReward.text = string.Format("X{0}", thirdReward.reward_Val1);
    }
    public void SetActive(bool activeState)
    {
        if (activeState == true)
        {
            // This fades from 0 to 1 over 0.2 seconds with ease-out.
            TweenAlpha ta = TweenAlpha.Begin(gameObject, 0.2f, 1f);
            ta.from = 0f;
            ta.method = UITweener.Method.EaseOut;

            objectFxEffect.Play();
        }
        else
        {
            _panel.alpha = 0f;
        }
    }

    public void Deactive()
    {
        // This fades from 1 to 0 over 2 seconds, after which the callback destroys this UI.
        Singleton<UIAlphaProcessor>.Instance.AddUI(_panel, 1f, 0f, 2f, this.OnNotify_AlphaFinish);
    }

    private void OnNotify_AlphaFinish(UIRect ui, float finalAlpha)
    {
        Singleton<UIManager>.Instance.DestroyUI("CastleDefenseOpenMessage");
    }

    public void ClickMoveToLobby()
    {
        Singleton<UIAlphaProcessor>.Instance.AddUI(_panel, 1f, 0f, 2f, moveToLobby);
    }

    private void moveToLobby(UIRect ui, float finalAlpha)
    {
        Singleton<NoticeFlowManager>.Instance.RemoveNoticeFlow(NoticeType.NextTheme);
        Singleton<NoticeFlowManager>.Instance.DoneNotice(NoticeType.NextTheme);
        Singleton<NoticeFlowManager>.Instance.NoticeFinished(NoticeType.DefRequestMoveLobby);
        Singleton<UIManager>.Instance.DestroyUI("CastleDefenseOpenMessage");

        UI_GlobalMenu globalMenu = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>();
        if (globalMenu != null){
            globalMenu.OnModeSelect();
        }

    }
}
