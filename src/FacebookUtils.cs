using System.Collections;

/// <summary>
/// Facebook sign-in steps on Director.FacebookClient. A failed login leaves the user signed out,
/// which callers check afterwards.
/// </summary>
public static class FacebookUtils
{
	/// <summary>Signed in to Facebook and known to the cloud server.</summary>
	public static bool IsLoggedInAndUserRegistered
	{
		get { return Director.FacebookClient.IsSessionValid && Director.CloudClient.CachedMe != null; }
	}

	public static IEnumerator EnsureLoggedInAndUserRegistered()
	{
		if (!Director.FacebookClient.IsSessionValid)
			yield return Director.FacebookClient.Login(delegate(object error) {});
	}

	/// <summary>Publish permissions come with a login here.</summary>
	public static IEnumerator EnsurePublishPermissions()
	{
		if (!Director.FacebookClient.HasPublishPermissions)
			yield return Director.FacebookClient.Login(delegate(object error) {});
	}
}
