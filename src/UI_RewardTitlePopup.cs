/*
 * Shows a gained title's name and icon, then after ShowDuration fades the panel out at EndSpeed
 * and destroys itself; a null title destroys it at once. On destruction it cancels any pending or
 * running fade and reports the GainedTitle notice finished to NoticeFlowManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_RewardTitlePopup : UIBase
{
    public UILabel labelQuestName;
    public UITexture textureTitle;

    public ParticleSystem objectFxEffect;
    UIPanel _panel;

    public float ShowDuration = 1f;
    public float EndSpeed = 2f;

    List<AchievementInfo> _list = new List<AchievementInfo>();

    void Awake()
    {
        base.Awake();
        _panel = this.GetComponent<UIPanel>();
    }

    public void SetData(TitleData titleData)
    {
		if (null == titleData)
		{
			Singleton<UIManager>.Instance.DestroyUI("RewardTitlePopup");
			return;
		}

		textureTitle.gameObject.SetActive(true);
	    if (null != titleData)
	    {
			labelQuestName.text = titleData.name;
			textureTitle.mainTexture = Singleton<AchievementManager>.Instance.LoadPlayerTitleTxture(titleData.iconIndex);

	    }

        this.Invoke("Deactive", ShowDuration);
    }

    void Deactive()
    {
        Singleton<UIAlphaProcessor>.Instance.AddUI(_panel, 1f, 0f, EndSpeed, OnNotify_AlphaComplete);
    }

    void OnNotify_AlphaComplete(UIRect ui, float finalAlpha)
    {
        Singleton<UIManager>.Instance.DestroyUI("RewardTitlePopup");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The object can be destroyed before the timer fires or the fade ends, so both are stopped
        // and no callback reaches a destroyed popup.
        CancelInvoke("Deactive");
        if (Singleton<UIAlphaProcessor>.IsExistInstance())
        {
            Singleton<UIAlphaProcessor>.Instance.Remove(gameObject);
        }

        if (Singleton<NoticeFlowManager>.IsExistInstance())
        {
            Singleton<NoticeFlowManager>.Instance.NoticeFinished(NoticeType.GainedTitle);
        }
    }
}
