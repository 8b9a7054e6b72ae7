/*
 * Hosts a native web view sized to a widget and tracks one page load at a time. LoadUrl enters
 * Loading, arms a timeout and loads the page; in the editor it instead fakes a load after 3
 * seconds. The native view reports back through OnNotify_Error and OnNotify_WebViewLoaded, which
 * cancel the timeout, switch the loading and error objects, and hide or show the view, and a
 * timeout is reported as an error. Visibility also follows this component's enable state.
 */
using System;
using UnityEngine;
using System.Text;

public class UIWebView : MonoBehaviour
{
    public UIWidget    widget;
    public GameObject   objError;
    public GameObject   objLoadingUI;

    [HideInInspector]
    public WebVIewLoadState loadState;

    private System.Action loadedCallback;
        
    private WebViewObject   webViewObject = null;
    private string currentUrl = string.Empty;
    public string callbackMsg = string.Empty;
    public string errorMsg = string.Empty;
    public string loadUrl = string.Empty;

    private float webviewTimeOut = 5f;

    /// <summary>
    /// The native object exists only after InitWebView, and the visible getter and setter do
    /// nothing before that.
    /// </summary>
    public bool initialize { get { return null != webViewObject; } }
    public bool visible
    {
        get
        {
            if (null == webViewObject)
            {
                return false;
            }
                     
            return webViewObject.GetVisibility();
        }
        set
        {
            if (null == webViewObject)
            {
                return;
            }

            webViewObject.SetVisibility(value);
        }
    }
    
    void OnEnable()
    {
        visible = true;
    }

    void OnDisable()
    {
        visible = false;
    }

    public void LoadUrl(string url, System.Action callback, float timeOut)
    {      
        loadState = WebVIewLoadState.Loading;
        loadedCallback = callback;
        currentUrl = url;
        webviewTimeOut = timeOut;

        // Any earlier timer is cancelled, so each load has just one pending timeout.
        CancelInvoke("LoadTimeOut");
        Invoke("LoadTimeOut", timeOut);

        if (ProjectA.Util.IsPlatform_Editor())
        {
            CancelInvoke("WebViewLoaded_EditorOnly");
            Invoke("WebViewLoaded_EditorOnly", 3f);
        }
        else
        {
            // InitWebView creates the native object only once, and later loads reuse it.
            InitWebView();
            webViewObject.LoadURL(url);
        }
    }

    public void Reload()
    {
        // Reload is ignored while loading or before any URL has been set. It reuses the last
        // callback and timeout, then shows the loading UI.
        if (WebVIewLoadState.Loading == loadState)
        {
            return;
        }

        if (string.IsNullOrEmpty(currentUrl))
        {
            return;
        }

        LoadUrl(currentUrl, loadedCallback, webviewTimeOut);
        objError.SetActive(false);
        objLoadingUI.SetActive(true);
    }

    private void LoadTimeOut()
    {
        OnNotify_Error("TimeOut");
    }

    void WebViewLoaded_EditorOnly()
    {
        OnNotify_WebViewLoaded(currentUrl);    // Editor 에서는 CallBack 처리 안하기에 강제로 호출...
    }

    void InitWebView()
    {
        if (null != webViewObject)
        {
            return;
        }

        // Margins come from the widget's screen bounds, so the native view covers that area. It
        // stays hidden until a load succeeds.
        Rect rect = Singleton<UIManager>.Instance.CalcWidgetBound(widget);
        Rect margin = Singleton<UIManager>.Instance.CalcViewMargin(rect);

        webViewObject = gameObject.AddComponent<WebViewObject>();
        webViewObject.Init(OnNotify_CallBack, true, string.Empty, OnNotify_Error, OnNotify_WebViewLoaded, true);
		webViewObject.SetMargins(ref margin);
		webViewObject.SetVisibility(false);
    }

    public void OnNotify_CallBack(string msg)
    {
        callbackMsg = msg;
    }

    public void OnNotify_Error(string msg)
    {
        errorMsg = msg;
        CancelInvoke("LoadTimeOut");
        loadState = WebVIewLoadState.Error;
        // An error shows the error object and hides both the loading UI and the web view. A
        // timeout arrives here with the message "TimeOut".
        objError.SetActive(true);
        objLoadingUI.SetActive(false);
        visible = false;
    }

    public void OnNotify_WebViewLoaded(string url)
    {
        loadUrl = url;

        if (WebVIewLoadState.Error == loadState)    // webView의 덮어쓰기가 생기지만 UI상으로는 아무런 문제가 없으므로...
        {
            return;
        }

        // The timeout is cancelled only for a load that did not already fail.
        CancelInvoke("LoadTimeOut");
        loadState = WebVIewLoadState.Loaded;
        objLoadingUI.SetActive(false);
        visible = true;

        if (null != loadedCallback)
        {
            // The callback runs after every successful load, reloads included.
            loadedCallback();
        }
    }

    void OnDestroy()
    {
        // Pending timeout and editor-load invokes are cancelled, so they cannot fire against a
        // destroyed component.
        CancelInvoke("LoadTimeOut");
        CancelInvoke("WebViewLoaded_EditorOnly");
    }

    public string ToString_Dev()
    {
        StringBuilder str = new StringBuilder(256);
        // The first line gives the init, visibility and load state; the later lines give the last
        // messages and URL.
        str.AppendFormat("init: {0}  vis: {1}  state: {2}", initialize, visible, loadState.ToString());
        str.AppendFormat("\n  CallBack: {0}", callbackMsg);
        str.AppendFormat("\n  ErrMsg: {0}", errorMsg);
        str.AppendFormat("\n  LoadUrl: {0}", loadUrl);
        return str.ToString();
    }
}
