/*
 * Pops up a store-review prompt that fades in on Awake and fades out before destroying itself. OK
 * opens the URL read from config when one is set, then closes the same way as the close button.
 * Destruction reports the RequestStoreReview notice finished.
 */
using UnityEngine;

public class UI_StoreReviewGuideMessage : UIBase
{
    UIPanel _panel;
    public ParticleSystem objectFxEffect;
    public float ShowDuration = 1f;

    bool _isDisappear;

    void Awake() 
    {
        base.Awake();
        _panel = this.GetComponent<UIPanel>();
        // Starts invisible, so the 0.2 second tween fades the panel from 0 to 1.
        _panel.alpha = 0f;

        PlayTween();
    }

    public void PlayTween()
    {
        TweenAlpha tween = TweenAlpha.Begin(this.gameObject, 0.2f, 1f);
        tween.from = 0f;
        tween.method = UITweener.Method.EaseOut;

        objectFxEffect.Play();
    }

    void OnNotify_AlphaFinish(UIRect ui, float finalAlpha)
    {
        Singleton<UIManager>.Instance.DestroyUI("StoreReviewGuideMessage");
    }

    public void OnNotify_Ok()
    {
        string url = string.Empty;

        url = Benzene.Instance.GetConfigData("googleplaymarketurl");

        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }

        OnNotify_Close();
    }

    public void OnNotify_Close()
    {
        // Only the first close starts a fade; repeated taps are ignored.
        if (_isDisappear)
        {
            return;
        }

        _isDisappear = true;

        Singleton<UIAlphaProcessor>.Instance.AddUI(_panel, 1f, 0f, 2f, OnNotify_AlphaFinish);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (Singleton<NoticeFlowManager>.IsExistInstance())
        {
            Singleton<NoticeFlowManager>.Instance.NoticeFinished(NoticeType.RequestStoreReview);
        }
    }
}
