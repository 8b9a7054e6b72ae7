/*
 * Item notice that Show fills with a fresh icon, the item name and a looked-up explanation. Update
 * then holds it fully visible for ShowingTime seconds and fades the panel out over HidingTime
 * before deactivating it.
 */
using UnityEngine;


public class UI_ItemNotify : UIBase
{
	public float ShowingTime = 0.6f;
    public float HidingTime = 1.0f;
	
    public UIPanel itemNotifyPanel;
    public Transform itemIcon_Trnas;
    public UILabel labelItemExplanation;
    public UILabel labelItemTitle;
 
    public TweensPlayer tweensPlayer;

	float _checkTime;
	bool _showComplete;
    UI_Icon _uiIcon;
    string _explanationKey;

    public void Show(ItemData itemData)
    {
        if (itemData == null)
        {
            return;
        }

        // 혹시 몰라서...
        gameObject.SetActive(true);

        // 이전 것이 남아있다면 지우자..
        if( _uiIcon != null )
        {
            Destroy( _uiIcon.gameObject );
        }

        _uiIcon = Singleton<UIManager>.Instance.CreateIcon();
        if (_uiIcon != null)
        {
            _uiIcon.transform.parent = itemIcon_Trnas;
            _uiIcon.transform.localPosition = Vector3.zero;
            _uiIcon.transform.localScale = Vector3.one;
            _uiIcon.SetIcon(itemData, 0, 0f, 0, UI_Icon.noHaveCountStyle, UI_Icon.defaultFormat);
            _uiIcon.SetHaveCount( false, 0);
        }

        labelItemTitle.text = itemData.name;

        // The label's original text is kept as the text key, so every Show looks up the same key.
        if (_explanationKey == null)
        {
            _explanationKey = labelItemExplanation.text;
        }
        labelItemExplanation.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(_explanationKey);

        tweensPlayer.PlayTween_ChildrenByAction(UITweener.ActionType.Show, false);
        _checkTime = 0.0f;
        _showComplete = false;
	}

    /// <summary>
    /// Alpha follows cos(t / HidingTime * 90°): with a HidingTime of 1, t = 0.5 gives about 0.71
    /// and t = 1 about 0. The object turns off once alpha is at or below 0, and the timer adds the
    /// unscaled delta after these checks.
    /// </summary>
    public void Update()
    {
        if(!_showComplete && _checkTime >= ShowingTime)
        {
            _showComplete = true;
            _checkTime = 0.0f;
        }

        if(_showComplete)
        {
            itemNotifyPanel.alpha = Mathf.Cos(_checkTime / HidingTime * 90.0f * Mathf.Deg2Rad);
        }

        if(itemNotifyPanel.alpha <= 0.0f)
        {
            gameObject.SetActive(false);
        }

        _checkTime += TimeManager.GetUnscaledDeltaTime();
    }
}
