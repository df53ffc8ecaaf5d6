// Stand-in for the in-app store's product (built into the game assembly): its identifier and the price the store gives for it.
public class InAppProduct
{
	public string Identifier { get; private set; }
	public TactileProductInfo TactileInfo { get; private set; }

	public InAppProduct (string identifier, float price, string currencyCode)
	{
		Identifier = identifier;
		TactileInfo = new TactileProductInfo(price, currencyCode);
	}
}

public class TactileProductInfo
{
	public float Price { get; private set; }
	public string CurrencyCode { get; private set; }

	public TactileProductInfo (float price, string currencyCode)
	{
		Price = price;
		CurrencyCode = currencyCode;
	}
}
