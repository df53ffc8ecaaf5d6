/*
 * Result screen shown after a map level. ViewInitialize reads the last session, picks the bottom
 * button pivot and the tiki or cage stage, fills in the labels, and starts the Animate fiber.
 * Animate runs the stage animation, then the staggered stars, then grows the chosen bottom pivot.
 * The Home, Retry, Claim and Next buttons end the modal through Quit with a result constant or an
 * unlock preset, and OnDisable stops the animation if the view closes early.
 */
using UnityEngine;
using System.Collections;
using System;

public class MapLevelResultView : View
{
    [Serializable]
    public class AnimatableStar
    {
        private MapLevelResultView view;
        public Transform wobblePivot;
        public UISprite star;
        public UISprite glow;

        public void Initialize(MapLevelResultView view)
        {
            this.view = view;
            star.gameObject.SetActiveRecursively(false);
            glow.gameObject.SetActiveRecursively(false);
        }

        /// <summary>
        /// Plays only on success. The star sound's pitch rises by 0.05 per index (index 2 gives
        /// 1.1), and the glow fade and the pivot's grow-from-zero run together. The target scale is
        /// whatever wobblePivot.localScale is at the moment of the call.
        /// </summary>
        public IEnumerator Animate(bool success, int index)
        {
            if (success)
            {
                Director.GameSounds.starReceived.Play().pitch = 1.0f + 0.05f * index;

                star.gameObject.SetActiveRecursively(true);
                glow.gameObject.SetActiveRecursively(true);


                glow.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.value * 360);

                yield return FiberHelper.Compound
                (
                    FiberAnimations.FadeUISprite(glow, 0, 1.0f, view.GlowCurve, 1.5f),
                    FiberAnimations.ScaleTransform(wobblePivot, Vector3.one * 0, wobblePivot.localScale, view.WobbleCurve, 1.0f)
                );
            }
            else
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// Results handed to EndModalWait through Quit. ButtonClaim can pass an OutfitPreset instead of
    /// one of these.
    /// </summary>
    public const int MR_HOME = 0;
    public const int MR_RETRY = 1;
    public const int MR_NEXT = 2;
    public const int MR_UNLOCK = 3;

    public GameObject nextButton;
    public TextureQuad missionIcon;
    public UILabel labelTitle;
    public UISprite mainCheck;
    public UILabel scoreLabel;
    public UILabel labelMission;

    public ResultStageBase tikiStageRoot;
    public ResultStageBase cageStageRoot;

    public GameObject levelFailed;
    public GameObject rescueSuccessTopPivot;
    public GameObject rescueSuccessBottomPivot;
    public GameObject normalCenterPivot;

    public AnimationCurve GlowCurve;
    public AnimationCurve WobbleCurve;
    public AnimationCurve UnsolvedWobble;

    Fibers.Fiber animateFiber;

    public GameObject normalFailedPivot;
    public GameObject normalSuccessBottomPivot;
    public GameObject normalSuccessNoEveryplayBottomPivot;
    public GameObject normalSuccessWithShareBottomPivot;
    public GameObject shareButton;
    public GameObject shareButtonNoReward;
    public UILabel target2;
    public UILabel target3;

    public Instantiator Leaderboard;

    public AnimatableStar[] stars;

    public UILabel everyplayLabel1;
    public UILabel everyplayLabel2;

    ResultStageBase currentAnimationStage;


    void ViewInitialize()
    {
        MapLevelSession session = Game.Instance.LastMapLevelSession;
        // Either cage event counts as a rescue mission, and this decides which stage is kept.
        isRescueMission = session.MainEventType == GameEventType.BallCageKeyCollected || session.MainEventType == GameEventType.BallCageOpened;

        levelFailed.SetActiveRecursively(false);
        normalCenterPivot.SetActiveRecursively(true);
        rescueSuccessBottomPivot.SetActiveRecursively(false);
        normalFailedPivot.SetActive(false);
        normalSuccessBottomPivot.SetActive(false);
        normalSuccessNoEveryplayBottomPivot.SetActive(false);
        normalSuccessWithShareBottomPivot.SetActive(false);

        // activeBottomPivot has to be set here, before the Animate fiber is created further down,
        // because Animate scales it from zero.
        if (session.IsMissionComplete)
        {
            normalSuccessWithShareBottomPivot.SetActive(true);

            int sharingRewards = Director.ConfigurationManager.Config.ShareRewardWhenLevelComplete;
            shareButton.SetActive(sharingRewards > 0);
            shareButtonNoReward.SetActive(sharingRewards <= 0);
            if (sharingRewards > 0)
            {
                // Shows the reward as "+N", for example "+5" when the config value is 5.
                shareButton.GetComponentInChildren<UILabel>().text = "+" + sharingRewards.ToString();
            }
            activeBottomPivot = normalSuccessWithShareBottomPivot;
        }
        else
        {
            normalFailedPivot.SetActive(true);
            activeBottomPivot = normalFailedPivot;
        }

        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].Initialize(this);
        }


        // The stage that is not used is destroyed, so currentAnimationStage is the only one left
        // under this view.
        if (isRescueMission)
        {
            currentAnimationStage = cageStageRoot;
            Destroy(tikiStageRoot.gameObject);
        }
        else
        {
            currentAnimationStage = tikiStageRoot;
            Destroy(cageStageRoot.gameObject);
        }

        currentAnimationStage.transform.localPosition = Vector3.zero;
        currentAnimationStage.Initialize(session.Level);

        labelTitle.text = string.Format(Language.Get("LEVEL"), Director.MapLevelDatabase.GetMapLevelIdString(session.Level));

        // Reads indices 1 and 2, so minScoreForStar needs at least three entries.
        target2.text = session.Level.minScoreForStar[1].ToString();
        target3.text = session.Level.minScoreForStar[2].ToString();
        labelMission.text = Director.MapLevelDatabase.GetMapLevelDescription(session.Level);

        missionIcon.SetTexture(Director.MapLevelDatabase.icons[(int)session.Level.mainEventType]);

        animateFiber = new Fibers.Fiber(Animate());

        Leaderboard.GetInstance<LevelScoreList>().Initialize(session.Level.id);
    }

    void ViewAppear()
    {
    }

    /// <summary>
    /// Stops the result animation if the view is disabled partway through.
    /// </summary>
    void OnDisable()
    {
        if (animateFiber != null)
        {
            animateFiber.Terminate();
        }
    }

    GameObject activeBottomPivot;
    bool isRescueMission;

    void ButtonHome(UIEvent e)
    {
        new Fibers.Fiber(Quit(MR_HOME, true));
    }

    void ButtonRetry(UIEvent e)
    {
        new Fibers.Fiber(Quit(MR_RETRY, false));
    }

    void ButtonClaim(UIEvent e)
    {
        OutfitDatabase.OutfitPreset presetToUnlock = Director.OutfitDatabase.GetPresetByID(Game.Instance.LastMapLevelSession.Level.CharacterIdToUnlock);
        if (presetToUnlock != null)
        {
            new Fibers.Fiber(Quit(presetToUnlock, true));
        }
        else
        {
            new Fibers.Fiber(Quit(MR_HOME, true));
        }
    }

    void ButtonNext(UIEvent e)
    {
        new Fibers.Fiber(Quit(MR_NEXT, true));

    }

    void ButtonEveryplay(UIEvent e)
    {
        Director.EveryplayManager.ShowSharingModal();
    }

    ShareViewParams shareViewParameters = new ShareViewParams();

    void ButtonShare(UIEvent dummy)
    {
        FiberCtrl.Pool.Run(ShareCr());
    }

    IEnumerator ShareCr()
    {
        normalSuccessWithShareBottomPivot.SetActive(false);
        // The modal's result replaces shareViewParameters, which is then used to choose which
        // bottom pivot comes back.
        IEnumerator shareModal = Director.ViewManager.ShowModalOverlayCr("ShareView", shareViewParameters,
            ViewManager.TransitionMode.Scale, delegate(object modalResult)
            {
                shareViewParameters = (ShareViewParams)modalResult;
            });
        do
        {
            yield return shareModal.Current;
        } while (shareModal.MoveNext());

        if (shareViewParameters.GetNumberOfAvailableShareServices() > 0)
        {
            normalSuccessWithShareBottomPivot.SetActive(true);
        }
        else
        {
            normalSuccessNoEveryplayBottomPivot.SetActive(true);
        }
    }




    /// <summary>
    /// Fades the vignette in, waits for the modal to close with the given result, and only fades
    /// back out when asked.
    /// </summary>
    IEnumerator Quit(object result, bool fadeInAgain)
    {
        yield return Director.ViewManager.FadeInVignetteCr();

        yield return EndModalWait(result);

        if (fadeInAgain)
        {
            yield return Director.ViewManager.FadeOutVignetteCr();
        }
    }

    IEnumerator Animate()
    {
        MapLevelSession sessionData = Game.Instance.LastMapLevelSession;

        MapLevel currentLevel = sessionData.Level;

        MapLevel.PersistableState mapLevelState = Director.MapLevelDatabase.GetMapLevelState(currentLevel);

        string mapLevelIdString = Director.MapLevelDatabase.GetMapLevelIdString(currentLevel);
        labelTitle.text = string.Format(Language.Get("LEVEL", "Level_Start").ToUpper(), mapLevelIdString);

        mainCheck.gameObject.SetActiveRecursively(sessionData.IsMissionComplete);
        // mainCheck reflects this session, while the Next button uses the saved level state, so a
        // level completed earlier still shows Next after a failed retry.
        nextButton.SetActiveRecursively(mapLevelState.missionComplete);

        // Both pivots start at zero scale so they can be grown in at the end of the animation.
        activeBottomPivot.transform.localScale = Vector3.zero;
        rescueSuccessBottomPivot.transform.localScale = Vector3.zero;

        scoreLabel.text = sessionData.IsMissionComplete ? PointsSystem.FormatScore(sessionData.FullPoints) : string.Empty;
        rescueSuccessTopPivot.SetActiveRecursively(false);
        rescueSuccessBottomPivot.SetActiveRecursively(false);

        labelTitle.text = sessionData.IsMissionComplete 
            ? string.Format(Language.Get("COMPLETE", "Result_Menu"), mapLevelIdString) 
            : string.Format(Language.Get("TRY_AGAIN", "Result_Menu"), mapLevelIdString);

        if (!sessionData.IsMissionComplete)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].wobblePivot.gameObject.SetActiveRecursively(false);
            }
        }

        levelFailed.SetActiveRecursively(!sessionData.IsMissionComplete);

        yield return currentAnimationStage.AnimationAfterScoreGiven(sessionData.IsMissionComplete);


        if (sessionData.IsMissionComplete)
        {


            if (isRescueMission)
            {
                // unlock new character if it doesn't exist yet

                OutfitDatabase.OutfitPreset outfitToUnlock = Director.OutfitDatabase.GetPresetByID(Game.Instance.LastMapLevelSession.Level.CharacterIdToUnlock);
                // The unlock only happens when the preset exists and is still locked.
                if (outfitToUnlock != null && !Director.OutfitDatabase.IsPresetUnlockedByID(outfitToUnlock.ID))
                {
                    Director.OutfitDatabase.UnlockPresetByID(outfitToUnlock.ID);
                }
            }

            int amountOfStars = currentLevel.GetStarsFromScore(sessionData.FullPoints);




            // Each star waits i × 0.2 s before animating (0, 0.2 and 0.4 s for three stars), and
            // Compound runs all of them at once. The stars array must hold at least amountOfStars
            // entries.
            IEnumerator[] starLogic = new IEnumerator[amountOfStars];

            for (int i = 0; i < amountOfStars; i++)
            {
                starLogic[i] = FiberHelper.Combine
                (
                    FiberHelper.Wait(i * 0.2f),
                    stars[i].Animate(true, i)
                );
            }

            yield return FiberHelper.Compound(starLogic);
        }


        // After the stars finish, the chosen bottom pivot grows from zero to full size over 0.4 s
        // with an ease-in-out curve.
        yield return FiberAnimations.ScaleTransform(activeBottomPivot.transform, Vector3.zero, Vector3.one, AnimationCurve.EaseInOut(0, 0, 1, 1), 0.4f);


        
        yield return currentAnimationStage.AnimationAfterButtonsAppear(sessionData.IsMissionComplete);
        Director.EveryplayManager.StopRecordingIfRecording();
    }

    IEnumerator CountNumberLabel(UILabel label, int source, int dest, float duration, bool useThousandSeparator)
    {
        // The OnExit delegate writes dest into the label, in the chosen format.
        yield return new Fibers.Fiber.OnExit(delegate() 
        { 
            label.text = useThousandSeparator ? PointsSystem.FormatScore(dest) : dest.ToString(); 
        });

        float timer = 0;
        while (true)
        {
            // The timer/duration fraction is clamped and then rounded up. For example, counting 0
            // to 100 over 1 s gives 50 at 0.5 s. The loop draws one more frame after the timer
            // passes duration, so dest is shown before it exits.
            int number = Mathf.CeilToInt(Mathf.Lerp(source, dest, Mathf.Clamp01(timer / duration)));
            label.text = useThousandSeparator ? PointsSystem.FormatScore(number) : number.ToString();
            if (timer > duration) break;
            timer += Time.deltaTime;
            yield return null;
        }
    }
}
