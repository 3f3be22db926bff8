// Stand-in for the unity-webview plugin's WebViewObject: holds the page address, margins and visibility; nothing is shown.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public string Url { get; private set; }

    public bool Visible { get; private set; }

    public int[] Margins { get; private set; }

    public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView)
    {
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        this.Margins = new[] { left, top, right, bottom };
    }

    public void SetVisibility(bool visibility)
    {
        this.Visible = visibility;
    }

    public void LoadURL(string url)
    {
        this.Url = url;
    }
}
