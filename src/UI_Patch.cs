/*
 * Patch screen that sets the orange bar to the current download's progress and the blue bar to the
 * overall patch value on each frame, and shows the blue value as a percent. It rotates the
 * illustration and texts every 9 seconds and destroys itself once the patch is complete.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class UI_Patch : UIBase
{
    [System.Serializable]
    public class PatchScreenInfo
    {
        public Texture texIllust;
        public int titleTextId;
        public int contentTextId;
    }
    public UIProgressBar buleProgressBar;
    public UIProgressBar orangeProgressBar;
    public UILabel progressLabel;

    public UITexture patchIllustImg;
    public PatchScreenInfo[] patchScreenInfos;
    public UILabel heroTitleLabel;
    public UILabel heroExplainLabel;
    int _currentIdx = 0;

    public void SetCurrentPatchProgress()
    {
        // Patch 진행 정도.
        if (Singleton<PatchManager>.Instance.CurrentWWW != null)
        {
            // A download object disposed while still referenced throws when progress is read, and
            // the bar then reads 0.
            try
            {
                orangeProgressBar.value = Singleton<PatchManager>.Instance.CurrentWWW.progress;
            }
            catch (System.ObjectDisposedException)
            {
                orangeProgressBar.value = 0f;
            }

        }
        else
        {
            orangeProgressBar.value = 0f;
        }

        // UI 게이지 진행도.
        buleProgressBar.value = Singleton<PatchManager>.Instance.GetUpdatePatchValue();

        // 퍼센트 표시.
        int percentInt = (int)(buleProgressBar.value * 100);
        // The percent is truncated by the int cast, so 0.567 shows as 56; it is passed as the
        // argument of the text-data format pattern.
        progressLabel.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetTextData(63).text, percentInt);
    }

    public void PatchClear()
    {
        buleProgressBar.value = 0f;
        orangeProgressBar.value = 0f;
        progressLabel.text = string.Empty;
    }

    public void Start()
    {
        PatchClear();
        // Invoke with a delay of 0 starts the illustration cycle, which then reschedules itself.
        Invoke("ChangeIllust", 0f);
    }

    public void Update()
    {
        if (Singleton<PatchManager>.Instance.IsPatchComplete == true)
        {
            Singleton<UIManager>.Instance.DestroyUI("Patch");
            return;
        }

        SetCurrentPatchProgress();


    }

    /// <summary>
    /// Shows entry _currentIdx and advances it, wrapping to 0 past the end; with three entries the
    /// order is 0, 1, 2, 0, one step every 9 seconds.
    /// </summary>
    public void ChangeIllust()
    {
        if(_currentIdx >= patchScreenInfos.Length )
        {
            _currentIdx = 0;
        }

        patchIllustImg.mainTexture = patchScreenInfos[_currentIdx].texIllust;
        heroTitleLabel.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(patchScreenInfos[_currentIdx].titleTextId);
        heroExplainLabel.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(patchScreenInfos[_currentIdx].contentTextId);
        _currentIdx++;
        Invoke("ChangeIllust", 9f);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Cancels the pending self-scheduled ChangeIllust.
        CancelInvoke("ChangeIllust");
    }
}
