/*
 * Builds localized share messages for game moments and sends them to a social service as
 * coroutines. Each public Post method formats a message with Language.Get and then branches on
 * ServiceType. Facebook goes through a confirm box, login or permission steps, and an Open Graph
 * post passed in as a delegate. Google Plus goes to GooglePlayClient.Share, and Twitter goes to
 * TweetScreenShotToTwitter. Results reach the caller only through didShareCallback, where true
 * means the post went out, and callers must run these methods as coroutines because dialogs and
 * network calls are awaited by yielding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class SocialSharingHelper
{
    /// <summary>
    /// Everyplay and _total have no branch in the Post methods; ShowEveryPlayReplay is the separate
    /// Everyplay path.
    /// </summary>
    public enum ServiceType
    {
        Facebook,
        Twitter,
        GooglePlus,
        Everyplay,

        _total,
    }

    public static IEnumerator PostRescuedAirheadStory(string airheadId, ServiceType service, System.Action<bool> didShareCallback)
    {
        // The airhead's preset name fills the first placeholder of the localized story text.
        var characterName = Director.OutfitDatabase.GetPresetByID(airheadId).name;
        var message = string.Format(Language.Get("STORY_RESCUE_AIRHEAD"), characterName);

        // Any service other than the three handled below yields one frame and returns without
        // calling didShareCallback.
        if (service == ServiceType.Facebook)
        {
            yield return ShowFacebookPostMessageBox
            (
                message,
                doShareCallback: (callback) =>
                {
                    // Only the post call is passed in; ShowFacebookPostMessageBox decides whether
                    // to run it and supplies its completion callback.
                    return Director.FacebookOpenGraphManager.PostStoryRescuedAirhead(airheadId, callback);
                },
                didShareCallback: didShareCallback
            );
        }
        else if (service == ServiceType.Twitter)
        {
            yield return TweetScreenShotToTwitter(message, didShareCallback);
        }
        else if (service == ServiceType.GooglePlus)
        {
            yield return PostToGooglePlus(message, didShareCallback);
        }
        else
        {
            yield return null;
        }
    }

    public static IEnumerator PostLeveledUpAirheadStory(string airheadId, int level, ServiceType service, System.Action<bool> didShareCallback)
    {
        var characterName = Director.OutfitDatabase.GetPresetByID(airheadId).name;
        // The name fills placeholder {0} and the level fills {1}, so level 5 gives {1} = 5.
        var message = string.Format(Language.Get("STORY_LEVELUP_AIRHEAD"), characterName, level);

        if (service == ServiceType.Facebook)
        {
            yield return ShowFacebookPostMessageBox
            (
                message,
                doShareCallback: (callback) =>
                {
                    return Director.FacebookOpenGraphManager.PostStoryLeveledUpAirhead(level, airheadId, callback);
                },
                didShareCallback: didShareCallback
            );
        }
        else if (service == ServiceType.Twitter)
        {
            yield return TweetScreenShotToTwitter(message, didShareCallback);
        }
        else if (service == ServiceType.GooglePlus)
        {
            yield return PostToGooglePlus(message, didShareCallback);
        }
        else
        {
            yield return null;
        }
    }

    public static IEnumerator PostNewHiScoreStory(int level, int score, ServiceType service, System.Action<bool> didShareCallback)
    {
        // Level goes to {0} and score to {1`}`, so level 3 with score 1200 formats as {0}=3,
        // {1}=1200.
        var message = string.Format(Language.Get("STORY_NEW_HISCORE"), level, score);

        if (service == ServiceType.Facebook)
        {
            yield return ShowFacebookPostMessageBox
            (
                message,
                doShareCallback: (callback) =>
                {
                    return Director.FacebookOpenGraphManager.PostStoryNewHiScore(level, score, callback);
                },
                didShareCallback: didShareCallback
            );
        }
        else if (service == ServiceType.Twitter)
        {
            yield return TweetScreenShotToTwitter(message, didShareCallback);
        }
        else if (service == ServiceType.GooglePlus)
        {
            yield return PostToGooglePlus(message, didShareCallback);
        }
        else
        {
            yield return null;
        }
    }

    public static IEnumerator PostLevelCompleted(int level, int score, ServiceType service, System.Action<bool> didShareCallback)
    {
        // The argument order here is score then level, the reverse of PostNewHiScoreStory, so {0}
        // is the score.
        var message = string.Format(Language.Get("STORY_END_RUN"), score, level);

        if (service == ServiceType.Facebook)
        {
            yield return ShowFacebookPostMessageBox
            (
                message,
                doShareCallback: (callback) =>
                {
                    return Director.FacebookOpenGraphManager.PostLevelComplete(level, score, callback);
                },
                didShareCallback: didShareCallback
            );
        }
        else if (service == ServiceType.Twitter)
        {
            yield return TweetScreenShotToTwitter(message, didShareCallback);
        }
        else if (service == ServiceType.GooglePlus)
        {
            yield return PostToGooglePlus(message, didShareCallback);
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// Shows a confirm box, ensures a Facebook session with publish rights, then runs
    /// doShareCallback under a progress box. Declining, or failing either check, reports false;
    /// otherwise the result comes from the post's err callback.
    /// </summary>
    private static IEnumerator ShowFacebookPostMessageBox(string message, System.Func<System.Action<object>, IEnumerator> doShareCallback, System.Action<bool> didShareCallback)
    {
        var message_title = string.Format(Language.Get("POST_TO_FACEBOOK_TITLE"));
        var message_text = message;
        var message_but = string.Format(Language.Get("POST_TO_FACEBOOK_BUTTON"));

        var messageView = View.Load("UI/MessageBoxView", new MessageBoxParams(message_title, message_text, message_but), Director.ViewManager);
        yield return Director.ViewManager.ShowModalOverlayCr(messageView);
        // ModalResult 0 is taken as the confirm button; any other result cancels the share.
        var doShare = messageView.ModalResult == 0;

        if (doShare)
        {
            // Only one of these steps runs per call: after a login, publish permission is not
            // requested here, so the share goes ahead only if the login already granted it.
            if (Director.FacebookClient.IsSessionValid == false)
            {
                // Do login but ignore it if it fails
                yield return FacebookUtils.EnsureLoggedInAndUserRegistered();
            }
            else if (Director.FacebookClient.HasPublishPermissions == false)
            {
                // Do request permissions but ignore it if it fails
                yield return FacebookUtils.EnsurePublishPermissions();
            }


            // Failure messages are started on the fiber pool and not awaited, so the method falls
            // straight through to report false below.
            if (Director.FacebookClient.IsSessionValid == false || Director.FacebookClient.HasPublishPermissions == false)
            {
                if (Director.FacebookClient.IsSessionValid == false)
                {
                    // Tell the user they failed because they didnt log in
                    FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr("UI/MessageBoxView", new MessageBoxParams(
                        Language.Get("TITLE_SHARE_FAILED", "Message_Box"),
                        Language.Get("ERROR_NOT_LOGGED_STORY", "Message_Box"))));
                }
                else
                {
                    // Tell the user they failes because they didnt grant permissions
                    FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr("UI/MessageBoxView", new MessageBoxParams(
                        Language.Get("TITLE_SHARE_FAILED", "Message_Box"),
                        Language.Get("ERROR_PERMISSIONS_STORY", "Message_Box"))));
                }
            }
        }

        // Can only do this If everything is ok and the user wanted to share
        if (doShare && Director.FacebookClient.IsSessionValid && Director.FacebookClient.HasPublishPermissions)
        {
            var text = string.Format(Language.Get("FB_POSTING_PLEASE_WAIT"));
            var progressView = View.Load("UI/ProgressBoxView", text, Director.ViewManager);
            // The progress box runs detached, and the yield null gives it a frame to appear before
            // the post starts.
            FiberCtrl.Pool.Run(Director.ViewManager.ShowModalOverlayCr(progressView));
            yield return null;

            // A null err means success: the caller gets true and a PostToSocialService game event
            // fires. Any non-null err reports false.
            yield return doShareCallback((err) =>
            {
                didShareCallback(err == null);
                if (err == null)
                {
                    GameEventManager.Instance.FireGameEvent(GameEventType.PostToSocialService);
                }
            });

            // Closes the progress box with result 0 once the post coroutine has finished.
            yield return progressView.EndModalWait(0);
        }
        else
        {
            didShareCallback(false);
        }
    }

    public static IEnumerator TweetScreenShotToTwitter(string message, System.Action<bool> didShareCallback)
    {
        yield break;
    }

    public static IEnumerator PostToGooglePlus(string message, System.Action<bool> didShareCallback)
    {
        // The flag is raised only for the duration of Share and lowered after the callback runs.
        ActivityManager.IgnoreNextOnResumeEventIfNoNewIntent = true;
        // Stays false if Share finishes without invoking its callback.
        var didShare = false;

        yield return Director.GooglePlayClient.Share(message, Director.ConfigurationManager.Config.GooglePlusTrackUrl,
            (succes) =>
            {
                didShare = succes;
            });

        didShareCallback(didShare);
        ActivityManager.IgnoreNextOnResumeEventIfNoNewIntent = false;
    }

    public static IEnumerator ShowEveryPlayReplay(System.Action<bool> didShareCallback)
    {
        // Both flags are set from Everyplay delegates and polled by this coroutine.
        bool uploadWasStarted = false;
        bool everyplayWasClosed = false;

        var uploadDidStart = new Everyplay.UploadDidStartDelegate((videoId) =>
        {
            uploadWasStarted = true;
        });
        var wasClosed = new Everyplay.WasClosedDelegate(() =>
        {
            everyplayWasClosed = true;
        });

        // Yields a Fiber.OnExit wrapping removal of both handlers before they are added. This ties
        // the unhooking to the fiber's exit instead of to code after the wait loop.
        yield return new Fibers.Fiber.OnExit(() =>
        {
            Everyplay.SharedInstance.UploadDidStart -= uploadDidStart;
            Everyplay.SharedInstance.WasClosed -= wasClosed;
        });

        Everyplay.SharedInstance.UploadDidStart += uploadDidStart;
        Everyplay.SharedInstance.WasClosed += wasClosed;

        Director.EveryplayManager.ShowSharingModal();

        // Polls once per frame until the sharing modal reports that it was closed.
        while (!everyplayWasClosed)
        {
            yield return null;
        }
        // After a half-second pause, reports true only if an upload started while the modal was
        // open.
        yield return FiberHelper.Wait(0.5f);
        didShareCallback(uploadWasStarted);
    }
}
