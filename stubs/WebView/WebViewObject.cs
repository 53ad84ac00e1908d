// Stand-in for the native web view plugin's WebViewObject. No page is drawn: it keeps the page
// asked for, the margins and whether it is shown, and passes page messages to the Init callback.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private Action<string> callback;

	public string Url { get; private set; }
	public bool Visible { get; private set; }
	public int[] Margins { get; private set; }

	public void Init(Action<string> cb = null)
	{
		callback = cb;
	}

	public void LoadURL(string url)
	{
		Url = url;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Margins = new int[] { left, top, right, bottom };
	}

	public void SetVisibility(bool v)
	{
		Visible = v;
	}

	// What the page sends to the game (a script message from the page).
	public void CallFromJS(string message)
	{
		if (callback != null) {
			callback(message);
		}
	}
}
