// Stand-in for gree's unity-webview WebViewObject (terms pages): no page is shown; LoadURL reports the page loaded (an empty URL as an error).
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    Action<string> m_error, m_loaded;
    bool m_visible;

    public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView)
    {
        m_error = err; m_loaded = ld;   // cb (messages from page scripts) never fires: no page runs
    }

    public void SetMargins(ref Rect margin) { }
    public void SetVisibility(bool v) { m_visible = v; }
    public bool GetVisibility() => m_visible;

    public void LoadURL(string url)
    {
        if (string.IsNullOrEmpty(url)) m_error?.Invoke("empty url");
        else m_loaded?.Invoke(url);
    }
}
