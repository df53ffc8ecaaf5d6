// Stand-in for the maker's Facebook SDK client: Facebook is not reached here, so there is no session, no user and no portrait, and a login fails.
using System;
using System.Collections;
using UnityEngine;

public class FacebookClient
{
	public bool IsSessionValid { get { return false; } }

	public bool HasPublishPermissions { get { return false; } }

	public CachedMe CachedMe { get { return null; } }

	public IEnumerator Login (Action<object> callback)
	{
		yield return null;
		callback("Facebook login failed: no network service here");
	}

	public IEnumerator LoadPortrait (string facebookId, Action<object, Texture2D> callback)
	{
		yield return null;
		callback("no Facebook session", null);
	}
}

/// <summary>The signed-in user as the Facebook and cloud clients cache it.</summary>
public class CachedMe
{
	public string Id;
	public string CloudId;
}
