// Stand-in for Prime31's Etcetera Android plugin: no web view opens; the addresses asked for are kept in WebViews.
using System.Collections.Generic;

public static class EtceteraAndroid
{
	public static readonly List<string> WebViews = new List<string>();

	public static void showWebView (string url) { WebViews.Add(url); }
}
