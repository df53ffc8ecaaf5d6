// Stand-in for the maker's video-ad provider manager: no ad network is reached, so no video is available, none is watched and no "more apps" page shows.
using System;
using System.Collections;

public class AdProviderManager
{
	public bool IsFreeBoostVideoAvailable (bool fetchIfMissing) { return false; }

	public bool IsFreeCoinsVideoAvailable (bool fetchIfMissing) { return false; }

	public bool IsFreeContinueVideoAvailable (bool fetchIfMissing) { return false; }

	public bool IsFreeDiamondsVideoAvailable (bool fetchIfMissing) { return false; }

	public IEnumerator ShowFreeBoostVideo (Action<int> callback) { return NoVideo(callback); }

	public IEnumerator ShowFreeCoinsVideo (Action<int> callback) { return NoVideo(callback); }

	public IEnumerator ShowFreeContinueVideo (Action<int> callback) { return NoVideo(callback); }

	public IEnumerator ShowFreeDiamondsVideo (Action<int> callback) { return NoVideo(callback); }

	public IEnumerator ShowMoreApps (Action<bool> didShow)
	{
		didShow(false);
		yield break;
	}

	// The reward amount is 0: nothing was watched.
	static IEnumerator NoVideo (Action<int> callback)
	{
		callback(0);
		yield break;
	}
}
