// Stand-in for the WebViewObject web-view plugin: keeps its callbacks and settings and records the URL it is given; nothing is loaded or shown.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public delegate void WebViewCB();
	public delegate void MoveSceneCB(string message);

	public WebViewCB m_cb, m_loadStartCB, m_loadFinishCB, m_loadErrorCB;
	public MoveSceneCB m_moveSceneCB;
	public string url { get; private set; }
	public bool Visibility { get; private set; }
	Action<string> m_callFromJS;
	string[] m_deviceInfo;
	int m_left, m_top, m_right, m_bottom;
	bool m_bounces = true, m_hardwareAcceleration = true;

	public void Init(Action<string> cb, string[] deviceInfo) { m_callFromJS = cb; m_deviceInfo = deviceInfo; }
	public void LoadURL(string url) { this.url = url; }
	public void SetVisibility(bool v) { Visibility = v; }
	public void SetMargins(int left, int top, int right, int bottom) { m_left = left; m_top = top; m_right = right; m_bottom = bottom; }
	public void SetHardwareAccelerationEnabled(bool enabled) { m_hardwareAcceleration = enabled; }
	public void setBounces(bool enable) { m_bounces = enable; }
	public void setScrollViewColor() { }
	public void SetDoubleTapGestureRecognizer() { }
	public void EvaluateJS(string js) { }
	public void historyGoBack() { }
	public void Resume() { }
	public void ClearCache() { }
	public void OnDestroy() { Visibility = false; }
}
