/// <summary>
/// Marks a request as type "life" through the base constructor; the three-argument constructor also
/// stores the sender name in FromName.
/// </summary>
public class FacebookLifeRequestData : FacebookRequestData
{
    public const string REQUEST_TYPE = "life";

    public FacebookLifeRequestData()
        : base(REQUEST_TYPE)
    {
    }

    public FacebookLifeRequestData(string cloudId, string facebookId, string senderName)
        : base(REQUEST_TYPE, cloudId, facebookId)
    {
        FromName = senderName;
    }
}
