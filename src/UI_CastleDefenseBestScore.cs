/*
 * Shows a formatted score that follows the WaveScoremeter UI and destroys itself after a set time.
 * Awake copies the meter's current score and subscribes to its changes. Start lifts the view when
 * a CastleDefenseRankUp UI is present, and OnDestroy unsubscribes.
 */
using UnityEngine;

public class UI_CastleDefenseBestScore : UIBase
{
    public UILabel labelScore;
    public float duration;

    public override void Awake()
    {
        var ui_scoremeter = Singleton<UIManager>.Instance.GetUI<UI_WaveScoremeter>("WaveScoremeter");
        if (null != ui_scoremeter)
        {
            // Removing before adding keeps a single subscription if Awake runs again.
            ui_scoremeter.OnChangeScoreListener -= OnNotify_ChangeScore;
            ui_scoremeter.OnChangeScoreListener += OnNotify_ChangeScore;

            SetScore(ui_scoremeter.score);
        }

        // The UI manager destroys this view after duration seconds; changing duration later has no
        // effect.
        Invoke("DestroySelf", duration);
    }

    void Start()
    {
        var ui_rankup = Singleton<UIManager>.Instance.GetUI("CastleDefenseRankUp");
        if (null != ui_rankup)
        {
            transform.Translate(0f, 240f * Singleton<UIManager>.Instance.transform.localScale.y, 0f);
        }
    }

    public void SetScore(int score)
    {
        // The n0 format adds group separators with no decimals, so 1234567 shows as 1,234,567
        // under an English culture.
        labelScore.text = string.Format("{0:n0}", score);
    }

    void DestroySelf()
    {
        Singleton<UIManager>.Instance.DestroyUI("CastleDefenseBestScore");
    }

    public void OnNotify_ChangeScore(int score)
    {
        SetScore(score);
    }

    void OnDestroy()
    {
        // Cleanup is skipped when no UIManager instance exists.
        if (Singleton<UIManager>.IsExistInstance())
        {
            var ui_scoremeter = Singleton<UIManager>.Instance.GetUI<UI_WaveScoremeter>("WaveScoremeter");
            if (null != ui_scoremeter)
            {
                ui_scoremeter.OnChangeScoreListener -= OnNotify_ChangeScore;
            }
        }
    }
}
