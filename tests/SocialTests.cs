/*
 * Covers the social paths that finish without a signed-in user: the loading screen's friends
 * button, the JSON form of request payloads, and the replay sharing screen. The friends button
 * can't sign in, so loading carries on to the main menu. The payloads round-trip through short
 * keys while the sender's name is left out, and a replay closed without upload reports false.
 */
using System.Collections;
using StandIn;
using Xunit;

public class SocialTests
{
	[Fact]
	public void PlayWithFriendsOnTheLoadingScreenCannotSignInSoTheLoadingGoesOnToTheMap()
	{
		TestWorld.Fresh();
		TestWorld.Run("frames", "4");
		// The message is sent after only four frames, while the loading controller still exists.
		Engine.FindActive("LoadingController")[0].SendMessage("PlayWithFriends", new UIEvent());
		TestWorld.Frames(200);
		Assert.False(FacebookUtils.IsLoggedInAndUserRegistered);
		Assert.IsType<MainMenuView>(Director.ViewManager.TopView);
		Assert.Empty(Engine.FindActive("LoadingController"));
	}

	[Fact]
	public void RequestPayloadsTravelAsJsonWithTheirShortKeys()
	{
		FacebookGiftRequestData gift = new FacebookGiftRequestData("cloud7", "fb9");
		gift.GiftType = "MysteryBox";
		gift.FromName = "Ann";
		string json = JsonSerializer.Encode(gift);
		Assert.Contains("\"t\":\"gift\"", json);
		Assert.Contains("\"st\":\"MysteryBox\"", json);
		Assert.DoesNotContain("Ann", json);
		FacebookGiftRequestData back = JsonSerializer.Decode<FacebookGiftRequestData>(json);
		Assert.Equal("cloud7", back.RequestSenderCloudId);
		Assert.Equal("fb9", back.RequestSenderFacebookId);
		Assert.Equal("MysteryBox", back.GiftType);
		// Each request type decodes back with its own RequestType, which is kept through JSON.
		Assert.Equal("askforkey", JsonSerializer.Decode<FacebookAskForKeyRequestData>(JsonSerializer.Encode(new FacebookAskForKeyRequestData("c", "f", "Bo"))).RequestType);
		Assert.Equal("invite", new FacebookInviteRequestData("c", "f").RequestType);
	}

	[Fact]
	public void TheReplayScreenClosesWithoutAnUploadSoNothingIsShared()
	{
		TestWorld.Fresh();
		int sharingScreens = 0;
		Everyplay.WasClosedDelegate closed = delegate { sharingScreens++; };
		Everyplay.SharedInstance.WasClosed += closed;
		TestWorld.Run("frames", "200", "tap", "1", "frames", "30", "tap", "ButtonPlay", "tilt", "0.3", "until", "MapLevelResultView",
			"frames", "30", "tap", "ButtonEveryplay", "frames", "5");
		Everyplay.SharedInstance.WasClosed -= closed;
		Assert.Equal(1, sharingScreens); // the replay's sharing screen showed and closed
		Assert.IsType<MapLevelResultView>(Director.ViewManager.TopView);

		bool? shared = null;
		// The callback is still unset five frames in and reports false after twenty, with the
		// closed handler cleared.
		FiberCtrl.Pool.Run(SocialSharingHelper.ShowEveryPlayReplay(delegate(bool s) { shared = s; }));
		TestWorld.Frames(5);
		Assert.Null(shared);
		TestWorld.Frames(15);
		Assert.False(shared.Value);
		Assert.Null(Everyplay.SharedInstance.WasClosed);
	}
}
