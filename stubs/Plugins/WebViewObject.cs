// Stand-in for the WebViewObject web-view plugin: keeps its callbacks and settings and records the URL it is given; nothing is shown. A page is fetched as a browser would and each Unity.call("...") in its script (outside its functions) is handed to the app's callback, as the page's script would; EvaluateJS("name();") runs the page's function of that name alike.
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public delegate void WebViewCB();
	public delegate void MoveSceneCB(string message);

	public WebViewCB m_cb, m_loadStartCB, m_loadFinishCB, m_loadErrorCB;
	public MoveSceneCB m_moveSceneCB;
	public string url { get; private set; }
	public string page { get; private set; }	// the last page loaded (its text)
	public bool Visibility { get; private set; }
	Action<string> m_callFromJS;
	string[] m_deviceInfo;
	int m_left, m_top, m_right, m_bottom;
	bool m_bounces = true, m_hardwareAcceleration = true, m_loaded;

	public void Init(Action<string> cb, string[] deviceInfo) { m_callFromJS = cb; m_deviceInfo = deviceInfo; }
	public void LoadURL(string url)
	{
		// a page's Unity.call from a tap (its link "unity:command", as the page's script sends it) goes to the app at once
		if (url.StartsWith("unity:")) { if (m_callFromJS != null) m_callFromJS(url.Substring(6)); return; }
		this.url = url;
		try {
			using (HttpClient c = new HttpClient()) page = c.GetStringAsync(url).Result;
		} catch (Exception) {
			page = null;
		}
		m_loaded = true;
	}
	// The load ends in the next frame: the page's calls go to the app, then the finish (or error) callback.
	void Update()
	{
		if (!m_loaded) return;
		m_loaded = false;
		if (page == null) {
			if (m_loadErrorCB != null) m_loadErrorCB();
			return;
		}
		Call(Regex.Replace(page, "function\\s+\\w+\\s*\\(\\)\\s*\\{[^}]*\\}", ""));	// (not the calls inside the page's functions)
		if (m_loadFinishCB != null) m_loadFinishCB();
	}
	// Each Unity.call("...") in that script handed to the app.
	void Call(string script)
	{
		foreach (Match m in Regex.Matches(script, "Unity\\.call\\(\"([^\"]*)\"\\)"))
			if (m_callFromJS != null) m_callFromJS(m.Groups[1].Value);
	}
	public void SetVisibility(bool v) { Visibility = v; }
	public void SetMargins(int left, int top, int right, int bottom) { m_left = left; m_top = top; m_right = right; m_bottom = bottom; }
	public void SetHardwareAccelerationEnabled(bool enabled) { m_hardwareAcceleration = enabled; }
	public void setBounces(bool enable) { m_bounces = enable; }
	public void setScrollViewColor() { }
	public void SetDoubleTapGestureRecognizer() { }
	// "name();" runs the page's function of that name: the calls in its body go to the app.
	public void EvaluateJS(string js)
	{
		Match f = page == null ? Match.Empty : Regex.Match(page, "function\\s+" + Regex.Match(js, "\\w+").Value + "\\s*\\(\\)\\s*\\{([^}]*)\\}");
		if (f.Success) Call(f.Groups[1].Value);
	}
	public void historyGoBack() { }
	public void Resume() { }
	public void ClearCache() { }
	public void OnDestroy() { Visibility = false; }
}
