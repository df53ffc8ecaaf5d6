/// <summary>
/// Marks a request as type "invite" through the base constructor and adds no fields of its own.
/// </summary>
public class FacebookInviteRequestData : FacebookRequestData
{
    public const string REQUEST_TYPE = "invite";

    public FacebookInviteRequestData()
        : base(REQUEST_TYPE)
    {
    }

    public FacebookInviteRequestData(string cloudId, string facebookId)
        : base(REQUEST_TYPE, cloudId, facebookId)
    {
    }
}
