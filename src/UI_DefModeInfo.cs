/*
 * Info popup that plays its children's show tweens when it wakes and fills its label with the
 * defense activation stage order number. On close it plays the same show tweens with the flag set
 * to true, then destroys itself by its registered name after _destroyTime seconds.
 */
using UnityEngine;
using System.Collections;
using ProjectA;

public class UI_DefModeInfo : UIBase {

    public TweensPlayer     _TweensPlayer;
    public float            _destroyTime;
    public UITweener        _backTweener;

    public UILabel          _TextLabel;

	void Awake ()
    {
        _TweensPlayer.PlayTween_ChildrenByAction(UITweener.ActionType.Show, false);

        if (_backTweener != null)
            _backTweener.PlayForward();
	}

    void Start()
    {
        // The label's authored text is the format string, so it needs a {0} placeholder for the
        // stage order number.
        _TextLabel.text = string.Format(_TextLabel.text
            , Singleton<GameDataManager>.Instance.GameConstant.constantData.CastleDefense.DefActivationStageOrderNumber);
    }

	public void OnClickClose ()
    {
        _TweensPlayer.PlayTween_ChildrenByAction(UITweener.ActionType.Show, true);
        StartCoroutine(coClose());
	}

    IEnumerator coClose()
    {
        // The wait lets the closing tweens play before the UI is destroyed. WaitForSeconds follows
        // the game's time scale.
        yield return new WaitForSeconds(_destroyTime);
        Singleton<UIManager>.Instance.DestroyUI("DefModeInfo");
    }
	
}
