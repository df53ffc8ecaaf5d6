/// <summary>
/// The payload of a Facebook app request (gift, invite, ask for life/key...), kept as JSON.
/// </summary>
public class FacebookRequestData
{
	[JsonSerializable("t")]
	public string RequestType { get; set; }

	[JsonSerializable("c")]
	public string RequestSenderCloudId { get; set; }

	[JsonSerializable("f")]
	public string RequestSenderFacebookId { get; set; }

	/// <summary>The sender's name.</summary>
	public string FromName { get; set; }

	public FacebookRequestData(string requestType)
	{
		RequestType = requestType;
	}

	public FacebookRequestData(string requestType, string cloudId, string facebookId) : this(requestType)
	{
		RequestSenderCloudId = cloudId;
		RequestSenderFacebookId = facebookId;
	}
}
