/// <summary>
/// Marks a request as type "gift" through the base constructor and adds a GiftType string tagged
/// with JsonSerializable under the key "st".
/// </summary>
public class FacebookGiftRequestData : FacebookRequestData
{
    public const string REQUEST_TYPE = "gift";

	[JsonSerializable("st")]
	public string GiftType {
		get;
		set;
	}

    public FacebookGiftRequestData()
        : base(REQUEST_TYPE)
    {
    }

    public FacebookGiftRequestData(string cloudId, string facebookId)
        : base(REQUEST_TYPE, cloudId, facebookId)
    {
    }
}
