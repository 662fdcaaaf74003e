// Stand-in for the WebViewObject plug-in (a native web view over the game screen): keeps the page, margins and visibility; shows and fetches nothing.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private Action<string> m_CallFromJS;
	private Action<string> m_OnError;
	private Action<string> m_OnLoaded;
	private string m_UserAgent;
	private string m_Url;
	private bool m_Visibility;
	private int m_MarginLeft;
	private int m_MarginTop;
	private int m_MarginRight;
	private int m_MarginBottom;

	public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView)
	{
		m_CallFromJS = cb;
		m_UserAgent = ua;
		m_OnError = err;
		m_OnLoaded = ld;
	}

	public void LoadURL(string url)
	{
		m_Url = url;
	}

	public void SetVisibility(bool v)
	{
		m_Visibility = v;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		m_MarginLeft = left;
		m_MarginTop = top;
		m_MarginRight = right;
		m_MarginBottom = bottom;
	}
}
