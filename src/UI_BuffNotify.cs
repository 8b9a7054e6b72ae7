/*
 * Pops up a notice for a buff. Show fills in an icon, the title and the formatted explanation,
 * then resets the timer. Update holds full alpha for ShowingTime seconds, fades over HidingTime,
 * and deactivates the object once alpha reaches zero.
 */
using UnityEngine;

public class UI_BuffNotify : UIBase {
    public UIPanel buffNotifyPanel;
    public Transform buffIcon_Trnas;
    public UILabel labelBuffexplanation;
    public UILabel labelBuffTitle;
    public TweensPlayer tweensPlayer;

    public float ShowingTime = 0.6f;
    public float HidingTime = 1f;

    float _checkTime;
    bool _showComplete;
    UI_Icon _uiIcon;

    public void Show(BuffData buffData)
    {
        if (buffData == null)
            return;

        if (buffData.target == BuffTargetType.EACH_UNIT)
            return;

        gameObject.SetActive(true);
        buffNotifyPanel.alpha = 1.0f;

        if (_uiIcon != null)
            Destroy(_uiIcon.gameObject);

        //버프 아이콘
        _uiIcon = Singleton<UIManager>.Instance.CreateIcon();
        if (_uiIcon != null)
        {
            _uiIcon.transform.parent = buffIcon_Trnas;
            _uiIcon.transform.localPosition = Vector3.zero;
            _uiIcon.transform.localScale = Vector3.one;
            _uiIcon.SetIcon(buffData, 0, 0f, 0, UI_Icon.noHaveCountStyle, UI_Icon.defaultFormat);
            _uiIcon.SetHaveCount(false, 0);
        }


        //버프 타이틀
        labelBuffTitle.text = buffData.GetName();

        //버프 설명
        string val = string.Empty;
        // For RANDOMDAMAGEALL the third placeholder gets half of buffVal2. Types flagged by
        // isBuffdataValueToFloat have all three values scaled by 0.01, so 150 shows as 1.5.
        if (buffData.buffType == BuffType.RANDOMDAMAGEALL)
            val = string.Format(buffData.explanation, buffData.buffVal1, buffData.buffVal2, buffData.buffVal2 * 0.5f);
        else if(CastleDefenseManager.isBuffdataValueToFloat(buffData.buffType))
            val = string.Format(buffData.explanation, buffData.buffVal1 * 0.01f, buffData.buffVal2 * 0.01f, buffData.buffVal3 * 0.01f);
        else
            val = string.Format(buffData.explanation, buffData.buffVal1, buffData.buffVal2, buffData.buffVal3);
        

        labelBuffexplanation.text = val;
        tweensPlayer.PlayTween_ChildrenByAction(UITweener.ActionType.Show, false);

        _checkTime = 0;
        _showComplete = false;
    }

    public void Update()
    {
        if (!_showComplete && _checkTime >= ShowingTime)
        {
            _showComplete = true;
            _checkTime = 0;
        }
        if (_showComplete)
        {
            // cos(t / HidingTime * 90°) falls from 1 to 0 over HidingTime; with the default 1
            // second, t = 0.5 gives about 0.71.
            buffNotifyPanel.alpha = Mathf.Cos(_checkTime / HidingTime* 90f * Mathf.Deg2Rad);

        }
        if (buffNotifyPanel.alpha <= 0)
        {
            gameObject.SetActive(false);
        }

        // Counted with TimeManager's unscaled delta, and restarted from zero when the hold phase
        // ends.
        _checkTime += TimeManager.GetUnscaledDeltaTime();
    }

}
