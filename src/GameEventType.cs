public enum GameEventType
{
	StarCollected,
	LandOnPlatform,
	LandOnBouncer,
	DoubleJump,					// when spin jumping during a double jump
	TouchCliffSide,				// can be triggered repeatedly
	EnterTeleport,
	PowerupRocket,				// raised when a rocket is activated
	PowerupSpring,				// raised when the spring boots are activated
	PowerupMagnet,				// raised when a magnet is activated
	PowerupDrifter,				// raised when a drifter is activated
	PowerupDoubleJump,			// raised when the player flies up with a double jump
	PowerupAllBouncers,			// raised when turning all platforms in bouncers
	PowerupDoubleStars,			// raised when all stars are worth 2x
	MysteryBox,					// you've collected a mystery box
	StarStreakEnded,			// raised when the game scene is destroyed or a player dies and you have a street of stars > 1
	ScoreIncreased,				// parameter is the number of points added to the total (typical use: think bubbles)
	GamePlayStarted,			// raised when you move away from the start scene
	PlayerDied,
	LandOnDeadlyPlatform,		// raised when bumping into a deadly tiki platform
	LandOnBreakablePlatform,	// raised when bouncing onto a breakable platform (platform will be removed some time later)
	DestroyThorn,				// raised when a thorn is destroyed (so not when a thorn is bumped into)
	DestroyRock,				// raised when a rock is destroyed, either by air attack or powerslide
    SecondsPlayed,
    DailyLetterCollected,
    DailyChallengeCompleted,
	Butterfly,					// bumping into a butterfly
	Smack,						// smacking tiki
	SmackStreakEnded,			// raised when the game scene is destroyed or a player dies and you've smacked at least 2 tikis in a row
	HeadStartActivated,
	SurviveRock,				// If the player dies from rock and the poor beast still had some coins left, give it more.
	BigStarCollected,			// Powerup spawns giving 20 sillies
	Powerslide,					// raised when you start a powerslide
	BallTakedown,				// knocking out the bal granny of poppa tuna
	LandOnBird,					// bumping into bird/parrot/fly
	TutorialEvent,				// all events in the tutorial
	ScoreBoostActivated,
	BirdClickedForCoin,
	BirdClickedForDiamond,
	BuyHeadStart,
	BuyScoreBooster,
	ConnectToFacebook,
	SendFacebookInvites,
	BuyMysteryBox,
	PokeFriend,
	PokeDifferentFriend,
	BuyBooster,
	UseBooster,
	ScoreBetween,		// targetdata1 = earnedHeight (as a rounded float), targetdata2 = playerHeight (as a rounded float)
	TakeDown,			// targetdata1 = world position (as a Vector3), targetdata2 = surface on which takedown took place
	SmackTikiOnBeach,	// targetdata1 = world position (as a Vector3)
	BeatFriendsScore,	// targetdata1 = friend's score (Int)
	WatchVideo,			// targetdata1 = purpose (String)
	StareAtBoostScreen,
	WearDifferentOutfit,
	ButtonClicked,		// hmm, we have a lot of buttons
	HeightIncreased,	// Pebble lake level up
	MarkerReached,
	BestHeightReached,	// DEPRICATED
	FeverModeActivated,	// DEPRICATED
	ParachuteMineDestroyed,	// DEPRICATED

	ClimbingTikiSmacked,
	BallCageOpened,
	BallCageKeyCollected,
	TukaFeatherCollected,
	PeekingTikiSmacked,
	ComboMultiplier,	// targetdata1 = the multiplier
	PostToSocialService,			// targetdata1 = service type (e.g. twitter or fb), targetdata2 = button id (e.g. highscoreScreen, ...)
	PowerSlideEnded,
	// Airhead events
	RescuedAirhead,		// targetdata1 = airhead nr 		# triggered when Mo is caught by an airhead
	LeveledUpAirhead,	// targetdata1 = new airhead level 	# triggered when Mo levels up
	AccumulatedHeight,	// targetdata1 = total height		# triggered with every heightgive, so meaning, every time you fly in an airhead.
	DailyLoginBonus,		// Inbox bonus! :-D
	None,
	Invalid = 9999
}
