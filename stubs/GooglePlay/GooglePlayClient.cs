// Stand-in for the maker's Google Play games client: nobody is signed in, so a share reports that nothing was shared.
using System;
using System.Collections;

public class GooglePlayClient
{
	public IEnumerator Share (string text, string url, Action<bool> callback)
	{
		yield return null;
		callback(false);
	}
}
