// Stand-in for the maker's Facebook Open Graph poster: nobody is signed in, so every post answers with an error.
using System;
using System.Collections;

public class FacebookOpenGraphManager
{
	public IEnumerator PostLevelComplete (int level, int score, Action<object> callback) { return Fail(callback); }

	public IEnumerator PostStoryLeveledUpAirhead (int level, string airheadId, Action<object> callback) { return Fail(callback); }

	public IEnumerator PostStoryNewHiScore (int level, int score, Action<object> callback) { return Fail(callback); }

	public IEnumerator PostStoryRescuedAirhead (string airheadId, Action<object> callback) { return Fail(callback); }

	static IEnumerator Fail (Action<object> callback)
	{
		yield return null;
		callback("not signed in to Facebook");
	}
}
