/*
 * Loading screen that on Awake fades in any Connecting UI, can start fully transparent, and picks
 * a random tip whose text and language-specific image are shown. Start begins a sprite loop that
 * steps through numbered frames by rescheduling itself with Invoke, and OnDestroy cancels that
 * loop and reports the screen hidden to UIManager's visibility event. FadeIn and FadeOut drive
 * FadeTarget's alpha through UIAlphaProcessor, and the window destroys itself when the FadeIn
 * callback fires.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_SceneLoading : UIBase
{
    public int loadingProgressImgCount;
    public string loadingProgressImgName;
    public UISprite progressImage;
    public UISprite projectileImage;
    public int projectileSpawnImgIdx;
    public UIRect FadeTarget;
    
    public UISprite imageTip;
    public UILabel labelTip;

    public float updateTipTime = 3.0f;
    public float fadeInTime = 0.3f;
    public float fadeOutTime = 0.3f;
    public float progressRepeatTime = 0.1f;

    public bool hideWhenStart = true;

    int _currImageIndex;

	public override void Awake()
	{
        UI_Connecting uiConnecting = Singleton<UIManager>.Instance.GetUI<UI_Connecting>("Connecting");
        if (uiConnecting != null)
        {
            uiConnecting.FadeIn();
        }

        if (hideWhenStart == true)
        {
            // With hideWhenStart set, the screen starts at alpha 0 until a fade raises it.
            FadeTarget.alpha = 0.0f;
        }

        // 팁
        LoadingTipData loadingData = Singleton<GameDataManager>.Instance.loadingTipDataHandler.GetRandomLoadingTipData();
        if( null != loadingData )
        {
            string randomTipText = Singleton<GameDataManager>.Instance.textDataHandler.GetText(loadingData.textid);

            if (labelTip != null)
            {
                labelTip.gameObject.SetActive(true);
                labelTip.text = randomTipText;
            }

            if( imageTip != null )
            {
                imageTip.gameObject.SetActive( true ) ;
                // The tag is lower-cased before the compare, so JPN or Jpn also pick the Japanese
                // image; any other language uses the global one.
                if( Singleton<LocalizeManager>.Instance.GetLanguageTag().ToLower() == "jpn" )
                {
                    imageTip.spriteName = loadingData.jpnImage ;
                }
                else
                {
                    imageTip.spriteName = loadingData.globalImage ;
                }
            }
        }
        else
        {
            // Without tip data both tip widgets are hidden rather than keeping whatever the prefab
            // shows.
            if( labelTip != null ) { labelTip.gameObject.SetActive(false); }
            if( imageTip != null ) { imageTip.gameObject.SetActive(false); }
        }
    }

    void Start()
    {
        NextProgressImage();
    }

    public void FadeIn()
    {
        // Clears whatever UIAlphaProcessor already holds for this object, such as a fade begun by
        // FadeOut, before registering the new fade; its rate is negative, e.g. fadeInTime 0.3
        // gives about -3.33.
        Singleton<UIAlphaProcessor>.Instance.Remove(this.FadeTarget.gameObject);

        // FadeIn
        Singleton<UIAlphaProcessor>.Instance.AddUI(FadeTarget, 1, 0, 1 / -fadeInTime, OnNotify_FadeInComplete);
    }

    /// <summary>
    /// Goes from 0 to 1 with rate 1 / fadeOutTime, about 3.33 for the default 0.3; the completion
    /// handler is empty here but virtual for subclasses.
    /// </summary>
    public void FadeOut()
    {
        // FadeOut
        Singleton<UIAlphaProcessor>.Instance.AddUI(FadeTarget, 0, 1, 1 / fadeOutTime, OnNotify_FadeOutComplete);
    }

    public virtual void OnNotify_FadeInComplete(UIRect ui, float finalAlpha)
    {
        // Completing the FadeIn removes the loading screen entirely.
        Singleton<UIManager>.Instance.DestroyUI("SceneLoading");
    }

    public virtual void OnNotify_FadeOutComplete(UIRect ui, float finalAlpha)
    {

    }

    void NextProgressImage()
    {
        if (progressImage != null)
        {
            // Frame names are zero-padded to four digits, so index 7 becomes LoadingSequence_0007.
            progressImage.spriteName = string.Format("LoadingSequence_{0:0000}", _currImageIndex);

            // A copy of the projectile sprite is spawned each time the loop reaches
            // projectileSpawnImgIdx, taking the original's parent and transform; nothing here
            // removes the copies.
            if (_currImageIndex == projectileSpawnImgIdx && projectileImage != null) 
            {
                GameObject projectile = GameObject.Instantiate(projectileImage.gameObject) as GameObject;
                if (projectile != null)
                {
                    projectile.SetActive(true);
                    projectile.transform.parent = projectileImage.gameObject.transform.parent;
                    projectile.transform.position = projectileImage.gameObject.transform.position;
                    projectile.transform.rotation = projectileImage.gameObject.transform.rotation;
                    projectile.transform.localScale = projectileImage.gameObject.transform.localScale;
                }
            }

            ++_currImageIndex;
            // The index wraps only after passing loadingProgressImgCount, so the count itself is a
            // valid frame: with a count of 3 the loop shows 0, 1, 2, 3, 0.
            if (_currImageIndex > loadingProgressImgCount)
            {
                _currImageIndex = 0;
            }
            // Rescheduling happens only while progressImage is set, so without it the loop never
            // starts.
            Invoke("NextProgressImage", progressRepeatTime);
        }
    }

    void UpdateTipText()
    {
        if (labelTip != null)
        {
            int tipListCount = Singleton<GameDataManager>.Instance.textDataHandler.GetCount();

            int randomTipText = Random.Range(0, tipListCount);

            // Localize
            labelTip.text = Singleton<GameDataManager>.Instance.textDataHandler.GetTextDataByIndex(randomTipText).text;
            Invoke("UpdateTipText", updateTipTime);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Cancels the self-scheduled frame loop so no pending Invoke targets this destroyed
        // object.
        CancelInvoke("NextProgressImage");
        if (Singleton<UIManager>.IsExistInstance() == true && null != Singleton<UIManager>.Instance.visibleUIEvent)
        {
            Singleton<UIManager>.Instance.visibleUIEvent(UIType.SceneLoading, false);
        }
    }
}
