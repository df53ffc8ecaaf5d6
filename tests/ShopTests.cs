using UnityEngine;
using Xunit;

public class ShopTests
{
	[Fact]
	public void BuyingWithCoinsSpendsTheSavedCoinsAndGivesTheItemUntilTheyRunOut()
	{
		TestWorld.Fresh();
		string output = TestWorld.Run("frames", "200", "tap", "ShopButton", "frames", "20", "tap", "SpecialsTab", "frames", "10",
			"tap", "BuyButton@Magnet", "frames", "20", "tap", "BuyButton@Magnet", "frames", "20", "tap", "BuyButton@Magnet", "frames", "20");
		Assert.Contains("view opened: ShopView", output);
		Assert.Equal(0, Director.UserSettingsManager.Coins);
		Assert.Equal(2, Director.UserSettingsManager.Boosts[PickupType.Magnet]);

		TestWorld.Restart();
		Assert.Equal(0, PlayerPrefs.GetInt("Coins", -1));
		Assert.Equal(2, PlayerPrefs.GetInt("Boosts.Magnet", -1));
	}
}
