/// <summary>
/// Marks a request as type "askforlives" through the base constructor; the three-argument
/// constructor also stores the sender name in FromName.
/// </summary>
public class FacebookAskForLifeRequestData : FacebookRequestData
{
    public const string REQUEST_TYPE = "askforlives";

    public FacebookAskForLifeRequestData()
        : base(REQUEST_TYPE)
    {
    }

    public FacebookAskForLifeRequestData(string cloudId, string facebookId, string senderName)
        : base(REQUEST_TYPE, cloudId, facebookId)
    {
        FromName = senderName;
    }
}
