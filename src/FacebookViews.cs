/// <summary>Asks Facebook friends for lives or keys (needs a Facebook login, which this build never has).</summary>
public class FacebookAskFriendsView : View
{
}

/// <summary>Shows the lives sent by Facebook friends.</summary>
public class FacebookReceiveLivesView : View
{
}
