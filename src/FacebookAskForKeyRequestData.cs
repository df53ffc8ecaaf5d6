/// <summary>
/// Marks a request as type "askforkey" through the base constructor; the three-argument constructor
/// also stores the sender name in FromName.
/// </summary>
public class FacebookAskForKeyRequestData : FacebookRequestData
{
    public const string REQUEST_TYPE = "askforkey";

    public FacebookAskForKeyRequestData()
        : base(REQUEST_TYPE)
    {
    }

    public FacebookAskForKeyRequestData(string cloudId, string facebookId, string senderName)
        : base(REQUEST_TYPE, cloudId, facebookId)
    {
        FromName = senderName;
    }
}
