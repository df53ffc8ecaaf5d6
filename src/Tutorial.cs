/*
 * Runs a scripted tutorial as a fiber created in Awake: a short wait, a coin-collecting challenge,
 * a mystery-box challenge, then a faded switch into claiming the box, after which the tutorial is
 * marked as seen and the game restarts. Game events reach the active step through HandleGameEvent,
 * which forwards them to whatever OnGameEvent handler that step has installed; each step clears
 * the handler when it ends. ShowChallenge is the shared loop that shows the goal, runs a start
 * callback and polls the step's goal predicate once per yield. Done turns true once the fiber is
 * gone or terminated, and CleanUp and OnDisable both stop it.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    Fibers.Fiber fiber;
    
    delegate bool GoalEvaluater();
    
    /// <summary>
    /// Scene names cycled by CycleCoinsModules; their order sets the order the coin modules appear
    /// in.
    /// </summary>
    List<string> coinModules  = new List<string>() { "01_Coins", "02_Coins", "03_Coins", "04_Coins" };
    /// <summary>
    /// Set by the running step and reset to null between steps, so events that arrive then are
    /// dropped.
    /// </summary>
    Action<GameEvent> OnGameEvent;

    /// <summary>
    /// Never reset; the modulo in CycleCoinsModules wraps it, so a value of 5 selects index 1,
    /// "02_Coins".
    /// </summary>
    int coinModuleIndex;

    public static ModuleController.RankAndIndex GetStartTutorialModule()
    {
        return GetTutorialModule("Tutorial");
    }

    /// <summary>
    /// Resolves a scene name at the tutorial rank to an identifier and then to a module index, and
    /// pairs that index with the rank.
    /// </summary>
    private static  ModuleController.RankAndIndex GetTutorialModule(string name)
    {
        int rank = ModuleCache.TUTORIAL_MODULE_RANK;
        int id = Director.ModuleCache.GetIdentifierForModuleScene(name, rank);
        int index = Director.ModuleCache.GetModuleIndexFromIdentifier(id);
        return new ModuleController.RankAndIndex(rank, index);
    }
    
    private void Awake()
    {
        fiber = new Fibers.Fiber(Flow());
    }
    
    /// <summary>
    /// Nulling the field after Terminate is what makes Done report true.
    /// </summary>
    private void OnDisable()
    {
        if (fiber != null)
        {
            fiber.Terminate();
        }
        fiber = null;
    }
    
    public bool Done
    {
        get { return fiber == null || fiber.IsTerminated; }
    }
    
    /// <summary>
    /// Does what OnDisable does and also destroys the GameObject, so the fiber is already null by
    /// the time a later OnDisable runs.
    /// </summary>
    public void CleanUp()
    {
        if (fiber != null)
        {
            fiber.Terminate();
            fiber = null;
        }
        
        Destroy(gameObject);
    }

    public void HandleGameEvent(GameEvent e)
    {
        if(OnGameEvent != null)
            OnGameEvent(e);
    }

    IEnumerator Flow()
    {
        yield return FiberHelper.Wait(.5f);
        yield return Moving();
        
        yield return CollectCoins(20);
        
        
        yield return CollectMysteryBox();
        
        // Fade screen to black
        yield return Director.ViewManager.FadeVignetteToCr(1.0f);
        // The cameras are switched off only after the vignette is fully black, so the change is
        // hidden; the fade back to clear then runs alongside the claim overlay through Compound.
        GameEssientials.GameCamera.camera.enabled = false;
        GameEssientials.GameHUD.camera.enabled = false;
        yield return FiberHelper.Compound( Director.ViewManager.FadeVignetteToCr(0.0f),
                                            ClaimMysteryBox());


        // Set only after the claim sequence has finished, and the cameras are restored before the
        // game restarts.
        Persistence.HasSeenTutorial = true;
        
        GameEssientials.GameCamera.camera.enabled = true;
        GameEssientials.GameHUD.camera.enabled = true;
        Director.Instance.GameToGame(() => { });
    }

    ModuleController.RankAndIndex CycleCoinsModules()
    {
        // Post-increment: the first call uses index 0 ("01_Coins"), the fifth call wraps back to
        // it.
        return GetTutorialModule(coinModules[coinModuleIndex ++ % coinModules.Count]);
    }

    ModuleController.RankAndIndex GetMysteryBoxModule()
    {
        return GetTutorialModule("05_Tikies");
    }
    
    IEnumerator Moving()
    {    
        yield break;
    }

    /// <summary>
    /// Adds up the amount of every StarCollected event; for example, amounts 5, 10 and 5 reach 20
    /// and satisfy the predicate. The start callback writes the initial "0/20" so the counter is on
    /// screen before the first coin.
    /// </summary>
    IEnumerator CollectCoins(int coinsToCollect)
    {
        int coinsCollected = 0;
        OnGameEvent = gameEvent =>
        {
            if(gameEvent.type == GameEventType.StarCollected)
            {
                coinsCollected += gameEvent.amount;
                GameEssientials.GameHUD.guidingOverlay.progressText.text =
                    string.Format("{0}/{1}", coinsCollected, coinsToCollect);
            }
        };
        
        string goalString = String.Format("Collect {0} Tiki coins.", coinsToCollect);
        yield return ShowChallenge("You are pretty good! I think you are ready for your first challenge. Let's collect some [TIKI] treasure!", goalString, TutorialGoal.Helper.None, () =>
                                    coinsCollected >= coinsToCollect, () =>
        {
            GameEssientials.GameHUD.guidingOverlay.progressText.text =
                string.Format("{0}/{1}", coinsCollected, coinsToCollect);
        }, true);
        // Cleared so that later star events no longer update this counter.
        OnGameEvent = null;
    }

    IEnumerator CollectMysteryBox()
    {
        bool mysteryBoxCollected = false;
        OnGameEvent = gameEvent =>
        {
            if(gameEvent.type == GameEventType.MysteryBox)
                mysteryBoxCollected = true;
        };

        string goalString = "Find a Mystery Box";
        yield return ShowChallenge("Time to reclaim the lost cargo from your plane!", goalString, TutorialGoal.Helper.None, () => mysteryBoxCollected, () => { }, false);

        // The handler stays installed for a brief pause after the goal is met, then is removed.
        yield return FiberHelper.Wait(.25f);
        OnGameEvent = null;
    }

    /// <summary>
    /// Claims the pending box, then shows the box view as a modal overlay with DisableFadeOut set,
    /// and fades the vignette back to black once the overlay coroutine finishes.
    /// </summary>
    IEnumerator ClaimMysteryBox()
    {
        Director.MysteryBoxManager.ClaimPendingBox();

        MysteryBoxViewFast mysteryView = View.Load("UI/MysteryBoxView", new MysteryBoxViewFast.MysteryBoxViewParameters(MysteryBoxManager.BoxType.Normal, null), Director.ViewManager) as MysteryBoxViewFast;
        mysteryView.DisableFadeOut = true;
        yield return Director.ViewManager.ShowModalOverlayCr(mysteryView);
        
        yield return Director.ViewManager.FadeVignetteToCr(1.0f);
    }
    
    /// <summary>
    /// The predicate is checked before the first yield, so a goal that is already met ends the loop
    /// without waiting a frame. After the loop the goal overlay is cleared, and showMissionComplete
    /// adds a mission-complete overlay plus a three-second wait.
    /// </summary>
    IEnumerator ShowChallenge(string speak, string goal, TutorialGoal.Helper helper, GoalEvaluater goalEvaluater, System.Action challengeStarted, bool showMissionComplete)
    {
        Fibers.Fiber speakFiber = null;

        if(!string.IsNullOrEmpty(speak))
        {
        }
        
        if (speakFiber == null)
        {
            if (!string.IsNullOrEmpty(goal))
            {
                GameEssientials.GameHUD.ShowGuidingOverlay(goal);
            }
            ShowHelper(helper);
            
            if(challengeStarted != null)
                challengeStarted();
        }
        
        while (true)
        {
            if (speakFiber != null)
            {
                speakFiber.Step();
                if (speakFiber.IsTerminated && !string.IsNullOrEmpty(goal))
                {
                    GameEssientials.GameHUD.ShowGuidingOverlay(goal);
                    
                    ShowHelper(helper);
                    
                    speakFiber = null;
                                        
                    if(challengeStarted != null)
                        challengeStarted();
                }
            }
            
            if (goalEvaluater())
                break;
            
            yield return null;
        }
        
        
        if (speakFiber != null)
        {
            speakFiber.Terminate();
        }
        
        GameEssientials.GameHUD.ShowGuidingOverlay(null);
        if(showMissionComplete)
        {
            // The overlay runs on its own fiber, so this step's length comes from the fixed
            // three-second wait and not from the overlay.
            new Fibers.Fiber(GameEssientials.GameHUD.ShowMissionCompleteOverlay(goal));
            yield return FiberHelper.Wait(3.0f);
        }
    }

    void ShowHelper(TutorialGoal.Helper helper)
    {
    }
}
