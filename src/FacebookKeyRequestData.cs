/// <summary>
/// Marks a request as type "key" through the base constructor; the three-argument constructor also
/// stores the sender name in FromName.
/// </summary>
public class FacebookKeyRequestData : FacebookRequestData
{
    public const string REQUEST_TYPE = "key";

    public FacebookKeyRequestData()
        : base(REQUEST_TYPE)
    {
    }

    public FacebookKeyRequestData(string cloudId, string facebookId, string senderName)
        : base(REQUEST_TYPE, cloudId, facebookId)
    {
        FromName = senderName;
    }
}
