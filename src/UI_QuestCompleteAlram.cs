/*
 * Shows quest-complete notices one at a time from a growing list. The first entry added starts
 * playback: the panel is made visible, its tweens, effect and sound play, and the icon and labels
 * are filled. After ShowDuration the panel fades out, and when the fade ends the next entry is
 * shown. Entries added during playback are appended and picked up in turn; once the index passes
 * the end, the UI destroys itself. OnSkip jumps to the next entry at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_QuestCompleteAlram : UIBase
{
    public float StartTime = 0.2f;
    public float endSpeed = 2f;

    public float ShowDuration = 1f;

    public UITexture textureIcon;
    public UILabel labelQeustCategory;
    public UILabel labelQuestName;

    public ParticleSystem objectFxEffect;

    /// <summary>
    /// Set once playback starts and never cleared, so later Add calls only append.
    /// </summary>
    bool _play = false;
    UIPanel _panel;
    List<AchievementInfo> _list = new List<AchievementInfo>();
    TweensPlayer _tweensPlayer;
    /// <summary>
    /// Index of the next entry to show; it only grows, so entries already shown stay in _list.
    /// </summary>
    int _currentInfoIndex = 0;

    void Awake()
    {
        base.Awake();
        _panel = this.GetComponent<UIPanel>();
        _tweensPlayer = this.GetComponent<TweensPlayer>();

        SetActive(false);

        if (Singleton<UIManager>.IsExistInstance())
        {
            // Activates the popup camera; OnDestroy deactivates it, so the two calls stay paired.
            Singleton<UIManager>.Instance.uiPopupCameraHandler.Active();
        }
    }

    public void SetActive(bool activeState)
    {
        if (activeState)
        {
            _panel.alpha = 1f;
            _tweensPlayer.PlayTween_Children(UITweener.ActionType.Show, false);

            objectFxEffect.Play();

            UIPlaySound playSound = this.GetComponent<UIPlaySound>();
            if (playSound != null)
            {
                playSound.Play();
            }
        }
        else
        {
            _panel.alpha = 0f;
        }
    }

    public void AddAchievementInfo(AchievementInfo achievementInfo)
    {
        _list.Add(achievementInfo);
        if (!_play)
        {
            NextAchievement();
        }
    }

    public void AddAchievementInfo(List<AchievementInfo> achievementList)
    {
        _list.AddRange(achievementList);
        if (!_play)
        {
            NextAchievement();
        }
    }

    bool NextAchievement()
    {
        // Past the last entry the notice is done and the whole UI is destroyed.
        if (_currentInfoIndex >= _list.Count)
        {
            Singleton<UIManager>.Instance.DestroyUI("QuestCompleteAlram");
            return false;
        }

        _play = true;

        SetActive(true);
        UpdateData(_list[_currentInfoIndex]);

        _currentInfoIndex++;

        return true;
    }

    void UpdateData(AchievementInfo info)
    {
		textureIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(info.scriptData.IconName);
        // Rewarded entries use one fixed category text; others pick it by category, and any
        // category not listed leaves the label's previous text.
        if (info.reciveReward)
        {
            labelQeustCategory.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(515);
            labelQuestName.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(info.scriptData.nameID);
        }
        else
        {
            labelQuestName.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(info.scriptData.nameID);
            switch (info.scriptData.category)
	        {
		        case EAchieveCategory.Daily:
                    labelQeustCategory.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(202);
			        break;
                case EAchieveCategory.Weekly:
                    labelQeustCategory.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(203);
			        break;
                case EAchieveCategory.Exploit:
                    labelQeustCategory.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(201);
			        break;
	        }
        }

        // Starts the visible period; Deactive then begins the fade, and the end of that fade shows
        // the next entry.
        this.Invoke("Deactive", ShowDuration);
    }

    void Deactive()
    {
        Singleton<UIAlphaProcessor>.Instance.AddUI(_panel, 1f, 0f, endSpeed, OnNotify_AlphaComplete);
    }

    void OnNotify_AlphaComplete(UIRect ui, float finalAlpha)
    {
        NextAchievement();
    }

    public void OnSkip()
    {
        // Cancels the pending fade start and any fade in progress, so the skipped entry cannot
        // advance the list a second time.
        CancelInvoke("Deactive");
        if (Singleton<UIAlphaProcessor>.IsExistInstance())
        {
            Singleton<UIAlphaProcessor>.Instance.Remove(gameObject);
        }
        NextAchievement();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Stops any pending or running fade before the object goes away, then reports the notice
        // finished and releases the popup camera.
        CancelInvoke("Deactive");
        if (Singleton<UIAlphaProcessor>.IsExistInstance())
        {
            Singleton<UIAlphaProcessor>.Instance.Remove(gameObject);
        }

        if (Singleton<NoticeFlowManager>.IsExistInstance())
        {
            Singleton<NoticeFlowManager>.Instance.NoticeFinished(NoticeType.QuestComplete);
        }

        if (Singleton<UIManager>.IsExistInstance())
        {
            Singleton<UIManager>.Instance.uiPopupCameraHandler.Deactive();
        }
    }
}
