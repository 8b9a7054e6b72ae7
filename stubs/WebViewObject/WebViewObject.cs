// Stand-in for gree's unity-webview WebViewObject (terms pages): no page is shown; LoadURL fetches the page and reports it loaded, or the fetch error.
using System;
using System.Collections;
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
        else StartCoroutine(Fetch(url));
    }

    IEnumerator Fetch(string url)
    {
        var w = new WWW(url);
        yield return w;
        if (string.IsNullOrEmpty(w.error)) m_loaded?.Invoke(url); else m_error?.Invoke(w.error);
    }
}
