/*
 * Debug overlay for the terms screen: it finds that screen by name in Awake, hides the FPS display
 * and refreshes a label with its diagnostic string every frame. A touch with more than three
 * fingers toggles the overlay contents, and two notifications flip the visibility of each web
 * view.
 */
using UnityEngine;

public class UI_TermsService_Develop : UIBase
{
    public GameObject objContents;
    public UILabel label;

    UI_TermsService _termsService = null;

    void Awake()
    {
        HideFPS();

        // Must be created after the TermsService UI, because the methods below use this reference
        // directly.
        _termsService = Singleton<UIManager>.Instance.GetUI<UI_TermsService>( "TermsService" );
    }

    void Update()
    {
        if( Input.touchCount > 3 )
        {
            if( Input.GetTouch( Input.touchCount - 1 ).phase == TouchPhase.Began )
                objContents.SetActive( !objContents.activeSelf );
        }

        OnNotify_UpdateString();
    }

    public void OnNotify_ToggleTerms()
    {
        bool cur = _termsService.webView_TermsService.visible;
        _termsService.webView_TermsService.visible = !cur;
    }

    public void OnNotify_TogglePrivacy()
    {
        bool cur = _termsService.webView_PrivacyPolicy.visible;
        _termsService.webView_PrivacyPolicy.visible = !cur;
    }

    public void OnNotify_UpdateString()
    {
        label.text = _termsService.ToString_Dev();
    }

    void HideFPS()
    {
        if( GameFramework.IsExistInstance() == false )
            return;

        FPSDisplay fps = GameFramework.Instance.GetComponent<FPSDisplay>();

        if( null == fps )
            return;
        
        fps.enabled = false;
    }
}
