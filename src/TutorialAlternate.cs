/*
 * Drives a tutorial by the player's height: Awake collects the tutorial module's player-start
 * positions and the child TutorialGoal components, sorts both by y, and can teleport the player to
 * a saved start. Sequence_Cr then steps through the goals, showing each goal text and waiting
 * until the player climbs past the next goal before showing a mission-complete overlay. The static
 * whereToSpawn keeps the last reached step across instances, so a new tutorial resumes at that
 * start point and goal, and a PlayerDied event cleans up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TutorialAlternate : MonoBehaviour
{
    Fibers.Fiber fiber;
    /// <summary>
    /// Written only by TutorialEvent handling; Sequence_Cr tracks progress in its own local.
    /// </summary>
    int currentStep = -1;
    private List<TutorialGoal>  tutorialGoals = new List<TutorialGoal>();
    private List<Vector3>  playerStarts = new List<Vector3>();
    /// <summary>
    /// Static, so it outlives this object and carries progress into the next tutorial instance.
    /// </summary>
    static int whereToSpawn = 0;
    
    void Awake ()
    {
        // The tutorial module is always looked up at rank index 0.
        SerializedModule module = Director.ModuleCache.SerializedModulesByIdentifier [Director.ModuleCache.GetModuleIdentifier(ModuleCache.TUTORIAL_MODULE_RANK, 0)];

        foreach(var element in module.serializedGameElements)
        {
            if(element.gameElementId == GameElementSettings.Id.PlayerStart)
                playerStarts.Add(element.Position);
        }
        
        tutorialGoals.AddRange(GetComponentsInChildren<TutorialGoal>());
        // Ascending y, so list order matches the order the player climbs past the goals.
        tutorialGoals.Sort(
        (a , b) =>
            {
                if(a.transform.position.y > b.transform.position.y)     return 1;
                if(a.transform.position.y < b.transform.position.y)     return -1;
                return 0;
            });

        
        playerStarts.Sort(
            (a , b) =>
        {
            if(a.y > b.y)     return 1;
            if(a.y < b.y)     return -1;
            return 0;
        });
            
        // Step 0 keeps the default position; other in-range steps teleport the player and zero
        // velocity so no momentum carries over.
        if(whereToSpawn > 0 && whereToSpawn < playerStarts.Count)
        {
            Player.Instance.transform.position = playerStarts[whereToSpawn];
            Player.Instance.rigidbody.velocity = Vector3.zero;
        }
        
        fiber = new Fibers.Fiber(Sequence_Cr());
    }
    
    public void HandleGameEvent(GameEvent e)
    {
        switch(e.type)
        {
            case GameEventType.TutorialEvent:
            {
                // Only raises the value: an amount of 3 with currentStep 1 sets it to 2, while
                // lower amounts are ignored.
                if(e.amount > currentStep)
                    currentStep = e.amount - 1;
            }
            break;
            case GameEventType.PlayerDied:
            CleanUp();
            break;
        }
    }
    public bool Done
    {
        get { return fiber == null || fiber.IsTerminated; }
    }
    
    public void CleanUp()
    {
        if (fiber != null)
        {
            fiber.Terminate();
            fiber = null;
        }
        
        DestroyObject(gameObject);
    }
        
    IEnumerator Sequence_Cr()
    {
        // Registers EndTutorial with the fiber through OnExit before any other step.
        yield return new Fibers.Fiber.OnExit(() => Player.Instance.EndTutorial());

        // Only a fresh start waits two seconds; a resumed run begins at once.
        if(whereToSpawn == 0)
            yield return FiberHelper.Wait(2);
        
        int activeStep = whereToSpawn;
        // The last goal only marks the end height: with four goals, steps 0 to 2 run, waiting on
        // goals 1 to 3 in turn.
        int numSteps = tutorialGoals.Count - 1;
            
        GameEssientials.GameHUD.ShowGuidingOverlay(null);
        while(activeStep < numSteps)
        {
            TutorialGoal goal = tutorialGoals[activeStep];
            if(!String.IsNullOrEmpty(goal.tukaSpeech))
            {
            }
            
            if(!String.IsNullOrEmpty(goal.goalText))
            {
                GameEssientials.GameHUD.ShowGuidingOverlay(goal.goalText);
            }
            
            if(goal.helper == TutorialGoal.Helper.Finger)
            {
            }
            else if(goal.helper == TutorialGoal.Helper.Tilt)
            {
            }
            
            TutorialGoal nextGoal = tutorialGoals[activeStep+1];
            // Polls once per frame with no timeout.
            while(Player.Instance.transform.position.y < nextGoal.transform.position.y)
                yield return null;
            
            activeStep++;
            // Progress is saved before the overlay plays, so dying during the overlay resumes at
            // the new step.
            whereToSpawn = activeStep;
            GameEssientials.GameHUD.ShowGuidingOverlay(null);
            
            yield return GameEssientials.GameHUD.ShowMissionCompleteOverlay(goal.goalText);
        }
        
        Persistence.HasSeenTutorial = true;
    }
    
}
