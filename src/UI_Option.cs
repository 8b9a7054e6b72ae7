/*
 * Options window that switches between a config tab and an info tab by toggling which of the two
 * child objects is active, forwards SNS and login-state refreshes to the info tab, and closes
 * itself through UIManager. It asks the config tab to UpdateCashe on disable, on destroy and when
 * the application pauses.
 */
using UnityEngine;

public class UI_Option : UIBase
{
	public UIOption_Config optionConfig;
	public UIOption_Info optionInfo;
	public UIButtonTab buttonTab;

    public void UpdateSns()
    {
        optionInfo.UpdateSns();
    }

    public void UpdateVALRARIXState()
    {
        optionInfo.UpdateVALRARIXLgoin();
    }

    public void OnNotify_ChangeTabConfig()
    {
        // The early return means a tap on the tab already showing changes nothing.
        if (this.optionConfig.gameObject.activeSelf)
            return;

        this.optionConfig.gameObject.SetActive(true);
        this.optionInfo.gameObject.SetActive(false);
    }

    public void OnNotify_CHangeTabInfo()
    {
        if (this.optionInfo.gameObject.activeSelf)
            return;

        this.optionConfig.gameObject.SetActive(false);
        this.optionInfo.gameObject.SetActive(true);
    }

	public void OnNotify_Close()
	{
		// Closing and tapping the background both destroy the window by its registered name
		// "Option".
		Singleton<UIManager>.Instance.DestroyUI("Option");
	}

    public void OnNotify_BackGroundClick()
    {
        Singleton<UIManager>.Instance.DestroyUI("Option");
    }

    void OnDisable()
    {
        optionConfig.UpdateCashe();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        optionConfig.UpdateCashe();

        // The manager may already be gone during application shutdown, so the visibility event is
        // only raised while it exists and something listens, as UI_SceneLoading does.
        if(Singleton<UIManager>.IsExistInstance() == true && null != Singleton<UIManager>.Instance.visibleUIEvent)
        {
            Singleton<UIManager>.Instance.visibleUIEvent(UIType.Option, false);
        }
    }

    private void OnApplicationPause(bool isPaused)
    {
        optionConfig.UpdateCashe();
    }
}
