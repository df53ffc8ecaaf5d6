/*
 * Tracks the cooldown between rewarded diamond videos. The last show time is kept in secured
 * prefs, and a fiber polls every half second. When the cooldown ends, the fiber sets the
 * watch-video badge. EarnDiamondsVideoWasShown restarts the cooldown, and GetTimeLeftString
 * formats what remains.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Globalization;

public class WatchVideoEarnDiamondsManager
{
    bool timerIsActive;
    DateTime lastVideoShown;

    public WatchVideoEarnDiamondsManager()
    {
        lastVideoShown = PersistedLastVideoShown;
        timerIsActive = IsTimerActive();
        FiberCtrl.Pool.Run(UpdateCr());
    }

    IEnumerator UpdateCr()
    {
        while (true)
        {
            var timerIsActiveTemp = IsTimerActive();
            // The badge is set only when the timer goes from active to inactive, not when it is
            // already inactive at construction.
            if (timerIsActive != timerIsActiveTemp)
            {
                timerIsActive = timerIsActiveTemp;
                if (!timerIsActive)
                {
                    Director.BadgeManager.SetBadge(BadgeManager.WATCH_VIDEO_GET_DIAMONDS_BADGE, 1);
                }
            }

            yield return FiberHelper.Wait(0.5f);
        }
    }

    public bool IsTimerActive()
    {
        int secondsToWait = Director.ConfigurationManager.Config.MinSecondsBetweenEarnDiamondsVideo;
        var seconds = (DateTime.UtcNow - lastVideoShown).TotalSeconds;
        // With no stored time, MinValue makes the elapsed seconds huge, so this returns false.
        return seconds <= secondsToWait;
    }

    public void EarnDiamondsVideoWasShown()
    {
        lastVideoShown = DateTime.UtcNow;
        PersistedLastVideoShown = lastVideoShown;
    }

    public String GetTimeLeftString()
    {
        // Reads the cached flag, which the poll loop updates only every 0.5 s.
        if (!timerIsActive) { return String.Empty; }

        var secondsToWait = Director.ConfigurationManager.Config.MinSecondsBetweenEarnDiamondsVideo;
        var seconds = (DateTime.UtcNow - lastVideoShown).TotalSeconds;
        var secondsLeft = secondsToWait - seconds;

        var timeLeft = TimeSpan.FromSeconds(secondsLeft);
        // Only the Hours, Minutes and Seconds parts are shown, so whole days are dropped. Example:
        // 3725 seconds gives "01:02:05".
        return String.Format("{0:D2}:{1:D2}:{2:D2}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
    }

    private DateTime PersistedLastVideoShown
    {
        set
        {
            // Stored to whole seconds in an invariant format; ParseExact below must use the same
            // pattern.
            TactilePlayerPrefs.SetSecuredString("WatchVideoEarnDiamondsManagerLastVideoShown", value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }
        get
        {
            var stamp = TactilePlayerPrefs.GetSecuredString("WatchVideoEarnDiamondsManagerLastVideoShown", string.Empty);
            if (stamp.Length > 0)
            {
                return DateTime.ParseExact(stamp, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }

            // Return a long time ago, so the timer is not active.
            return DateTime.MinValue;

        }
    }
}
