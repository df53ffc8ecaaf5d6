/*
 * Forwards game events to AppsFlyer, GameAnalytics and Flurry from one static entry point.
 * EnsureInitialized configures the SDKs once and subscribes to app-resume and view-fade events, so
 * sessions and view shows are logged without explicit calls. Many events come in pairs: a generic
 * event on every call, and a "first" event gated by a persisted flag under the key
 * "OneTimeEventSent_" plus a name. Most gated events carry TotalRuns as their value. Session
 * count, first-install time and the continue counters are kept in TactilePlayerPrefs, so they
 * survive restarts.
 */
using UnityEngine;
using System;


public static class Analytics {

    /// <summary>
    /// Holds Time.realtimeSinceStartup at the latest StartSession call and is read only by
    /// SessionTime.
    /// </summary>
    private static float sessionStarted = 0f;
    /// <summary>
    /// Set only after every setup step has run, so a call that throws partway leaves it false and a
    /// later call repeats the whole setup.
    /// </summary>
    private static bool initialized = false;

    public static void EnsureInitialized()
    {
        if ( initialized ) { return; }

        // The user ID, key and app ID are all assigned before trackAppLaunch is called.
        AppsFlyer.setCustomerUserID( SystemInfoHelper.DeviceID );
        AppsFlyer.setAppsFlyerKey( Constants.APPS_FLYER_KEY );
        AppsFlyer.setAppID( Constants.ITUNES_ID );
        AppsFlyer.trackAppLaunch();

        // The build string joins both versions with a dot, e.g. short version "1.2" and bundle
        // version "34" give "1.2.34".
        GameAnalyticsAndroid.Initialize(
            Constants.GAME_ANALYTICS_KEY,
            Constants.GAME_ANALYTICS_SECRET,
            SystemInfoHelper.BundleShortVersion + "." + SystemInfoHelper.BundleVersion );

        FlurryUtils.InitializeIfNotInitialized( Constants.FLURRY_APP_KEY, true );

        // After these subscriptions, each return to foreground starts a new session and each
        // completed view fade logs a view show.
        ActivityManager.onResumeEvent += ApplicationWillEnterForeground;
        Director.ViewManager.OnViewFaded += HandleViewFadedEvent;

        // The launch session is counted here, and later sessions are counted through
        // ApplicationWillEnterForeground.
        StartSession( false );

        initialized = true;
    }

    private static void StartSession( bool resumedFromBackground )
    {
        // -1 is the getter's default when nothing is stored, so the install time is written only
        // on the first session. The stored count then becomes 0 after the first session and 1
        // after the second.
        if ( PersistedSessionCount == -1 )
        {
            PersistedFirstInstallTime = System.DateTime.UtcNow;
        }
        PersistedSessionCount++;

        // Resetting this on every start or resume makes SessionTime measure from the latest one.
        sessionStarted = Time.realtimeSinceStartup;
    }

    private static void ApplicationWillEnterForeground()
    {
        StartSession( true );
    }

    public static void LogUserRegistered( bool detectedAtLogin )
    {
        // The flag is set before anything is sent, so repeated calls send the registration events
        // only once per stored prefs. The detectedAtLogin argument picks between the Login and
        // Sync event names.
        if ( GetOneTimeEventSent( "UserRegistered" ) == false )
        {
            SetOneTimeEventSent( "UserRegistered" );

            AppsFlyer.trackEvent( "registration", String.Empty );
            if (detectedAtLogin)
            {
                GameAnalyticsAndroid.NewDesignEvent("UserRegistered:Login", TotalRuns);
            }
            else
            {
                GameAnalyticsAndroid.NewDesignEvent("UserRegistered:Sync", TotalRuns);
            }
        }
    }

    public static void LogUserCheated()
    {
        // These two events are sent on every call, while the first-cheat event below is gated and
        // carries TotalRuns.
        GameAnalyticsAndroid.NewDesignEvent("UserCheated");
        AppsFlyer.trackEvent("UserCheated", "1");

        if ( GetOneTimeEventSent( "UserFirstCheated" ) == false )
        {
            SetOneTimeEventSent( "UserFirstCheated" );
            GameAnalyticsAndroid.NewDesignEvent( "UserFirstCheated", TotalRuns );
        }
    }

    public static void HandleViewFadedEvent( ViewManager viewManager, ViewManager.FadeInOutType fadeInOutType, View fadeIn, View fadeOut )
    {
        // Only the ViewDidFade phase with a non-null incoming view is logged, and every other fade
        // phase is ignored.
        if ( fadeIn != null && fadeInOutType == ViewManager.FadeInOutType.ViewDidFade )
        {
            LogViewShown( fadeIn.name );
        }
    }

    public static void LogViewShown( string viewName )
    {
        GameAnalyticsAndroid.NewDesignEvent( "View:Shown:" + viewName );

        // The flag key is the view name plus a suffix, e.g. "Shop" is stored as
        // "OneTimeEventSent_ShopViewFirstShown".
        if ( GetOneTimeEventSent( viewName + "ViewFirstShown" ) == false )
        {
            SetOneTimeEventSent( viewName + "ViewFirstShown" );

            GameAnalyticsAndroid.NewDesignEvent( "View:FirstShown:" + viewName, TotalRuns );
        }
    }

    public static void LogButtonTapped( string buttonName )
    {
        GameAnalyticsAndroid.NewDesignEvent( "Button:Tapped:" + buttonName );

        if ( GetOneTimeEventSent( buttonName + "ButtonFirstTapped" ) == false )
        {
            SetOneTimeEventSent( buttonName + "ButtonFirstTapped" );

            GameAnalyticsAndroid.NewDesignEvent( "Button:FirstTapped:" + buttonName, TotalRuns );
        }
    }

    public static void LogContinueUsed()
    {
        GameAnalyticsAndroid.NewDesignEvent( "Continue:Used" );

        // The counter only rises while it is below 25, so the numbered events run from
        // Continue:Used:01 to Continue:Used:25. After that, only the generic event is logged. The
        // {0:00} format pads the count, e.g. 3 becomes "03".
        if ( ContinuesUsed < 25 )
        {
            ContinuesUsed++;
            // The counter and the flag are stored separately, so if the counter is ever lower than
            // before, the flag still stops a number from being sent twice.
            if ( GetOneTimeEventSent( "ContinueUsed" + ContinuesUsed ) == false )
            {
                SetOneTimeEventSent( "ContinueUsed" + ContinuesUsed );

                GameAnalyticsAndroid.NewDesignEvent( string.Format( "Continue:Used:{0:00}", ContinuesUsed ), TotalRuns );
            }
        }
    }

    public static void LogFreeContinueUsed()
    {
        GameAnalyticsAndroid.NewDesignEvent( "Continue:FreeUsed" );

        // Uses the same cap of 25 as LogContinueUsed, but with its own counter and flag keys.
        if ( FreeContinuesUsed < 25 )
        {
            FreeContinuesUsed++;
            if ( GetOneTimeEventSent( "ContinueFreeUsed" + FreeContinuesUsed ) == false )
            {
                SetOneTimeEventSent( "ContinueFreeUsed" + FreeContinuesUsed );

                GameAnalyticsAndroid.NewDesignEvent( string.Format( "Continue:FreeUsed:{0:00}", FreeContinuesUsed ), TotalRuns );
            }
        }
    }

    public static void LogBoostSelected( BoostType type )
    {
        // The enum member name becomes the last part of the event name.
        GameAnalyticsAndroid.NewDesignEvent("Boost:Selected:" + type.ToString());
    }

    public static void LogFreeBoostSelected()
    {
        GameAnalyticsAndroid.NewDesignEvent("Boost:Selected:Free");
    }

    public static void LogAirheadShown( string airheadName )
    {
        GameAnalyticsAndroid.NewDesignEvent("Airhead:Shown:" + airheadName);

        if (GetOneTimeEventSent(airheadName + "AirheadFirstShown") == false)
        {
            SetOneTimeEventSent(airheadName + "AirheadFirstShown");

            GameAnalyticsAndroid.NewDesignEvent("Airhead:FirstShown:" + airheadName, TotalRuns);
        }
    }

    public static void LogAirheadUsed( string airheadName )
    {
        GameAnalyticsAndroid.NewDesignEvent("Airhead:Used:" + airheadName);

        if (GetOneTimeEventSent(airheadName + "AirheadFirstUsed") == false)
        {
            SetOneTimeEventSent(airheadName + "AirheadFirstUsed");

            GameAnalyticsAndroid.NewDesignEvent("Airhead:FirstUsed:" + airheadName, TotalRuns);
        }
    }

    public static void LogAirheadPurchasedShop( string airheadName )
    {
        GameAnalyticsAndroid.NewDesignEvent("Airhead:PurchasedShop:" + airheadName, TotalRuns);
    }

    public static void LogAirheadPurchasedLevel( string airheadName )
    {
        GameAnalyticsAndroid.NewDesignEvent("Airhead:PurchasedLevel:" + airheadName, TotalRuns);
    }

    public static void LogAirheadRescued( string airheadName )
    {
        GameAnalyticsAndroid.NewDesignEvent("Airhead:Rescued:" + airheadName, TotalRuns);
    }

    public static void LogAirheadUpgrade( string airheadName, int level )
    {
        // The level is padded to two digits, e.g. "Hero" at level 3 gives
        // "Airhead:Upgrade:Hero:03".
        GameAnalyticsAndroid.NewDesignEvent(string.Format("Airhead:Upgrade:{0}:{1:00}", airheadName, level), TotalRuns);

        // All character level ups
        if ( GetOneTimeEventSent( "AnyCharacterRankUp" + level ) == false )
        {
            // The flag key holds only the level, so each level is reported once across all
            // airheads, by whichever reaches it first.
            SetOneTimeEventSent( "AnyCharacterRankUp" + level );

            GameAnalyticsAndroid.NewDesignEvent(string.Format("Airhead:RankUpAny:{0:00}", level), TotalRuns);
        }

        // First character level up
        if ( GetOneTimeEventSent( "FirstCharacterRankUp" ) == false )
        {
            SetOneTimeEventSent( "FirstCharacterRankUp" );

			// Fires once, on the very first upgrade of any airhead, and sends the reached level as
			// the value instead of TotalRuns.
			GameAnalyticsAndroid.NewDesignEvent("Airhead:FirstRankUp:" + airheadName, level);
        }
    }

    public static void LogEOR( PlaySessionData sessionData, MapLevelSession mapLevelSession )
    {
        UserSettingsManager userSettings = Director.UserSettingsManager;

        // TotalRuns is a float, so it is cast to int here for the modulo tests.
        int totalRuns = ( (int)TotalRuns);

        // Sampling keeps every run up to 10, then every 10th below 500, every 50th below 10000,
        // and every 500th after that. For example, 20 and 550 are logged, while 25 is not. 10500
        // is logged, while 10050 is not.
        if ( totalRuns <= 10 || ( totalRuns < 500 && ( totalRuns % 10 == 0 ) ) || ( totalRuns < 10000 && ( totalRuns % 50 == 0 ) ) || totalRuns % 500 == 0 )
        {
            // The run number is padded to five digits, e.g. run 42 gives "Run:00042:Coins".
            GameAnalyticsAndroid.NewDesignEvent(string.Format("Run:{0:00000}:Coins", totalRuns), (float)userSettings.Coins);
            GameAnalyticsAndroid.NewDesignEvent(string.Format("Run:{0:00000}:Diamonds", totalRuns), (float)userSettings.Diamonds);
        }

        // This label splits each level metric into Complete and Failed variants.
        string completed = mapLevelSession.IsMissionComplete ? "Complete" : "Failed";
        // Casting to int first drops the fractional part of the height before it is sent as a
        // float.
        GameAnalyticsAndroid.NewDesignEvent(string.Format("Level:{0:000}:{1}:Height", mapLevelSession.Level.id, completed), (float)(int)sessionData.bestHeight);
        GameAnalyticsAndroid.NewDesignEvent(string.Format("Level:{0:000}:{1}:Score", mapLevelSession.Level.id,completed), (float)mapLevelSession.FullPoints);
        GameAnalyticsAndroid.NewDesignEvent(string.Format("Level:{0:000}:{1}:Time", mapLevelSession.Level.id, completed), sessionData.secondsPlayed);
        GameAnalyticsAndroid.NewDesignEvent(string.Format("Level:{0:000}:{1}:Coins", mapLevelSession.Level.id, completed), (float)sessionData.coinsCollected);
        GameAnalyticsAndroid.NewDesignEvent(string.Format("Level:{0:000}:{1}:Continues", mapLevelSession.Level.id, completed), (float)sessionData.retriesBought);

        if ( mapLevelSession.IsMissionComplete )
        {
            // Keyed by level id, so each level's first completion is reported once.
            string eventName = string.Format("Level:{0:000}:FirstComplete", mapLevelSession.Level.id);
            if (GetOneTimeEventSent(eventName) == false)
            {
                SetOneTimeEventSent(eventName);

                GameAnalyticsAndroid.NewDesignEvent(eventName, TotalRuns);
            }
        }
        else
        {
            // Sent on every failed run with the end reason, and has no one-time gate.
            GameAnalyticsAndroid.NewDesignEvent(string.Format("Level:{0:000}:{1}:Death:{2}", mapLevelSession.Level.id, completed, sessionData.endReason));
        }
    }

    public static void LogUnvalidatedPurchase( string productID, int amount, string transactionID, string base64Receipt )
    {
    }

    public static void LogValidatedPurchase( InAppProduct p, int amount, string transactionID )
    {
        // The price is multiplied by 100 and truncated to an int, e.g. a price of 2.5 is sent as
        // 250.
        GameAnalyticsAndroid.NewBusinessEvent("PurchaseValid:" + p.Identifier, p.TactileInfo.CurrencyCode, (int)(p.TactileInfo.Price*100));
        AppsFlyer.trackEvent("purchase", string.Format( "{0:00}", p.TactileInfo.Price ));
    }

    public static void LogPurchaseBegin( string productID )
    {
        GameAnalyticsAndroid.NewDesignEvent("PurchaseBegin:" + productID);
    }

    public static void LogPurchaseFailed( string productID, string error )
    {
        GameAnalyticsAndroid.NewDesignEvent("PurchaseFailed:" + productID);
    }

    public static void LogPurchaseCompleted( string productID )
    {
        GameAnalyticsAndroid.NewDesignEvent("PurchaseCompleted:" + productID);
    }

    public static void LogInvalidPurchase( string productID )
    {
        GameAnalyticsAndroid.NewDesignEvent("PurchaseInvalid:" + productID);
    }

    public static void LogInvalidPurchaseRestore( string productID )
    {
        GameAnalyticsAndroid.NewDesignEvent("PurchaseRestoreInvalid:" + productID);
    }

    public static void LogRestoredPurchase( string productID )
    {
        GameAnalyticsAndroid.NewDesignEvent("PurchaseRestored:" + productID);
    }

    #region Properties
    /// <summary>
    /// Seconds elapsed since the latest StartSession.
    /// </summary>
    private static float SessionTime
    {
        get { return Time.realtimeSinceStartup - sessionStarted; }
    }

    private static System.TimeSpan Age
    {
        // When no install time is stored, the getter returns DateTime.MinValue, which makes this
        // span very large.
        get { return System.DateTime.UtcNow - PersistedFirstInstallTime; }
    }

    private static int PersistedSessionCount
    {
        get
        {
            // int.Parse throws if the stored string is not an integer, and the default "-1" means
            // no session has started yet.
            return int.Parse( TactilePlayerPrefs.GetSecuredString( "AnalyticsSessionCount", "-1" ) );
        }

        set
        {
            TactilePlayerPrefs.SetSecuredString( "AnalyticsSessionCount", value.ToString() );
        }
    }

    private static int ContinuesUsed
    {
        get
        {
            return TactilePlayerPrefs.GetInt( "ContinuesUsed", 0 );
        }

        set
        {
            TactilePlayerPrefs.SetInt( "ContinuesUsed", value );
        }
    }

    private static int FreeContinuesUsed
    {
        get
        {
            return TactilePlayerPrefs.GetInt( "FreeContinuesUsed", 0 );
        }

        set
        {
            TactilePlayerPrefs.SetInt( "FreeContinuesUsed", value );
        }
    }

    /// <summary>
    /// Returns whether the one-time event has already been sent
    /// </summary>
    private static bool GetOneTimeEventSent( string eventName )
    {
        // Every one-time flag shares this prefix, so event names must not clash across categories.
        return TactilePlayerPrefs.GetBool( "OneTimeEventSent_" + eventName, false );
    }

    private static void SetOneTimeEventSent( string eventName )
    {
        TactilePlayerPrefs.SetBool( "OneTimeEventSent_" + eventName, true );
    }

    private static System.DateTime PersistedFirstInstallTime
    {
        get
        {
            string dateString = TactilePlayerPrefs.GetSecuredString( "AnalyticsFirstInstallTime", string.Empty );

            // An empty string means the setter never ran.
            if ( dateString.Length > 0 )
            {
                // The format matches the setter's, so a value round-trips except for sub-second
                // precision, which is dropped.
                return DateTime.ParseExact( dateString, "yyyy-MM-dd HH:mm:ss", null );
            }
            return System.DateTime.MinValue;
        }

        set
        {
            TactilePlayerPrefs.SetSecuredString( "AnalyticsFirstInstallTime", value.ToString( "yyyy-MM-dd HH:mm:ss" ) );
        }
    }

    private static float TotalRuns
    {
        get
        {
            // This is the settings manager's run count, not PersistedSessionCount, which counts
            // app sessions.
            return Director.UserSettingsManager.SessionsPlayed;
        }
    }
    #endregion
}
