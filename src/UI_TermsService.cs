/*
 * Consent screen for terms of service and a privacy policy. Open checks a saved PlayerPrefs flag
 * and a JSON string of the two URLs; if consent is needed it creates this UI after a delay,
 * otherwise it calls the callback at once. The screen loads the terms page, waits until it leaves
 * the Loading state, then loads the privacy page. Each toggle becomes clickable once its page has
 * loaded, and OK once both toggles are on. Agreeing saves the flag, destroys the UI and invokes
 * OnEventComplete.
 */
using UnityEngine;
using System.Collections;
using System;
using JsonFx.Json;
using System.Text;

public class TermsServiceUrls
{
    public string terms;
    public string privacy;
}

public class UI_TermsService : UIBase
{
    /// <summary>
    /// JSON with terms and privacy fields, refilled from Benzene.CheckTermsPrivacyUrl when empty.
    /// </summary>
    public static string TermsPrivacyJson = string.Empty;
    public static string SaveTermsSrviceKey = "SaveTermsSrvice";

    public UIButton buttonOK;

    public GameObject objWebViews;

    public UIWebView webView_TermsService;
    public UIWebView webView_PrivacyPolicy;

    public UIToggle toggleTermsService;
    public UIToggle togglePrivacyPolicy;

    public Action OnEventComplete;

    private bool stateTermsService = false;
    private bool statePrivacyPolicy = false;

    public float webViewTimeOut = 5f;

    public override void Awake()
    {
        base.Awake();
        
        buttonOK.isEnabled = false;

        toggleTermsService.value = false;
        toggleTermsService.isColliderEnabled = false;

        togglePrivacyPolicy.value = false;
        togglePrivacyPolicy.isColliderEnabled = false;


        // Removing before adding keeps this handler from being subscribed twice.
        Singleton<UIManager>.Instance.showMessageEvent -= OnNoity_MessageEvent;
        Singleton<UIManager>.Instance.showMessageEvent += OnNoity_MessageEvent;

        Singleton<UIManager>.Instance.hideMessageEvent -= OnNoity_MessageEvent;
        Singleton<UIManager>.Instance.hideMessageEvent += OnNoity_MessageEvent;
    }

	// Use this for initialization
	void Start ()
    {
        if( string.IsNullOrEmpty( TermsPrivacyJson ) )
            TermsPrivacyJson = Benzene.CheckTermsPrivacyUrl;
        
        // With no URLs there is nothing to show, so the UI removes itself and this instance never
        // calls OnEventComplete.
        if( string.IsNullOrEmpty( TermsPrivacyJson ) )
        {
            Singleton<UIManager>.Instance.DestroyUI( "TermsService" );
            return;
        }

        StartCoroutine( LoadTermsPrivacy() );
	}

    IEnumerator LoadTermsPrivacy()
    {
        yield return null;

        TermsServiceUrls termsUrls = JsonFx.Json.JsonReader.Deserialize<TermsServiceUrls>( TermsPrivacyJson );

        webView_TermsService.LoadUrl( termsUrls.terms, OnNotify_WebViewLoaded, webViewTimeOut );

        // The pages load one after another: the privacy page starts only once the terms page
        // reports any state other than Loading.
        while( true )
        {
            if( webView_TermsService.loadState != WebVIewLoadState.Loading )
                break;

            yield return null;
        }

        webView_PrivacyPolicy.LoadUrl( termsUrls.privacy, OnNotify_WebViewLoaded, webViewTimeOut );
    }

    void UpdateState()
    {
        // OK is enabled only while both toggles are checked, and unchecking either one disables it
        // again.
        bool isActive = ( stateTermsService == true ) && ( statePrivacyPolicy == true );
        buttonOK.isEnabled = isActive;
    }

    /// <summary>
    /// callBack runs immediately when consent is already saved or no URLs are available; otherwise
    /// it runs after the user agrees.
    /// </summary>
    static public void Open( Action callBack , float waitTime )
    {
        if( IsOpen_TermsSrvice( ) == false )
        {
            callBack.Dispatch();
            return;
        }

        GameFramework.Instance.StartCoroutine( CreateUI_TermsService( callBack, waitTime ) );
    }

    static IEnumerator CreateUI_TermsService( Action callBack, float waitTime )
    {
        yield return new WaitForSeconds( waitTime );

        UI_TermsService termsService = Singleton<UIManager>.Instance.CreateUI<UI_TermsService>( "TermsService", true, true );
        termsService.OnEventComplete = callBack;
    }

    static public bool IsOpen_TermsSrvice()
    {
        if( IsAlreadyTerms( ) == true )
            return false;

        // Also refreshes the static JSON that Start and LoadTermsPrivacy read.
        TermsPrivacyJson = Benzene.CheckTermsPrivacyUrl;
        if( string.IsNullOrEmpty( TermsPrivacyJson ) )
            return false;

        return true;
    }

    static public bool IsKorea()
    {
        if( Application.systemLanguage == SystemLanguage.Korean )
        {
            return true;
        }
        else if( Application.systemLanguage == SystemLanguage.Unknown )
        {
            if( Singleton<LocalizeManager>.Instance.CurrentLanguage == LocalizeManager.LanguageKoreaId )
                return true;
        }

        return false;
    }

    static public bool IsAlreadyTerms()
    {
        // Any stored value above 0 counts as agreed; OnNotify_Agree stores 1.
        return PlayerPrefs.GetInt( SaveTermsSrviceKey, 0 ) > 0;
    }

    public void OnNoity_MessageEvent()
    {
        // The web views are hidden while any UIManager message exists and shown again when none
        // remains; one handler serves both the show and hide events.
        bool isActive = Singleton<UIManager>.Instance.ExistMessage() == false;

        if( objWebViews.activeSelf != isActive )
            objWebViews.SetActive( isActive );
    }

    public void OnNotify_WebViewLoaded()
    {
        toggleTermsService.isColliderEnabled = webView_TermsService.loadState == WebVIewLoadState.Loaded;

		togglePrivacyPolicy.isColliderEnabled = webView_PrivacyPolicy.loadState == WebVIewLoadState.Loaded;
    }

    public void OnNotify_ToggleTermsService( UIToggle toggle )
    {
		if( stateTermsService == toggle.value )
			return;

        stateTermsService = toggle.value;
        UpdateState();

        // Turning the terms toggle on or off shows a toast whose text is filled with the current
        // local year, month and day.
        int resID = stateTermsService ? 18000 : 18001;

        DateTime now = System.DateTime.Now.ToLocalTime();
        UI_ToastMessage.Meesage( resID, now.Year, now.Month, now.Day );
    }

    public void OnNotify_TogglePrivacyPolicy( UIToggle toggle )
    {
        if( statePrivacyPolicy == toggle.value )
            return;

        statePrivacyPolicy = toggle.value;
        UpdateState();
    }

    public void OnNotify_Agree()
    {
        PlayerPrefs.SetInt( SaveTermsSrviceKey, 1 );
        Singleton<UIManager>.Instance.DestroyUI( "TermsService" );

        if( OnEventComplete != null )
            OnEventComplete();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if( Singleton<UIManager>.IsExistInstance() )
        {
            Singleton<UIManager>.Instance.showMessageEvent -= OnNoity_MessageEvent;
            Singleton<UIManager>.Instance.hideMessageEvent -= OnNoity_MessageEvent;
        }
    }

    /// <summary>
    /// Builds a diagnostic string of the raw URLs and both web views' states, which
    /// UI_TermsService_Develop shows.
    /// </summary>
    public string ToString_Dev()
    {
        StringBuilder builder = new StringBuilder();

        builder.AppendFormat( "CountryCode: {0}", "Empty" );

        string str = Benzene.CheckTermsPrivacyUrl;

        if( string.IsNullOrEmpty( str ) )
        {
            builder.AppendFormat("  Null URL\n" );
        }
        else
        {
            TermsServiceUrls urls = JsonFx.Json.JsonReader.Deserialize<TermsServiceUrls>( str );

            if( urls == null )
                builder.AppendFormat("Fail Json\n" );
            else builder.AppendFormat("\nterms: {0}  \nprivacy: {1}", urls.terms , urls.privacy );
        }

        builder.AppendFormat("\nTerms {0}", webView_TermsService.ToString_Dev() );
        builder.AppendFormat("\nPrivacy {0}", webView_PrivacyPolicy.ToString_Dev() );

        return builder.ToString();
    }
}
