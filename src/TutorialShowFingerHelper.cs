/*
 * When spawned, runs a fiber that shows the HUD finger helper for one stretch of the climb. It
 * waits for the player to come within 2 units below this object and for at least 3 seconds of
 * session play. It then shows the helper and finishes once the player is 5 units above this
 * object. The OnExit registered first hides the helper whenever the fiber ends, including when
 * OnDespawned terminates it.
 */
using UnityEngine;
using System.Collections;

using static Instantiator;

public class TutorialShowFingerHelper : GameElementTraits
{
    private Fibers.Fiber logic;
    
    private void OnSpawned()
    {
        logic = new Fibers.Fiber(Logic());
    }
    
    private void OnDespawned()
    {
        if (logic != null)
        {
            logic.Terminate();
        }
    }
    
    private void OnDrawGizmos ()
    {   
        // The gizmo outlines a 30 by 0.1 unit rectangle, drawn whether or not the object is
        // selected.
        Vector2 size = new Vector2 (30, 0.1f);
        Gizmos.DrawLine (transform.position, transform.position + Vector3.right * size.x);
        Gizmos.DrawLine (transform.position, transform.position + Vector3.up * size.y);
        
        Gizmos.DrawLine (transform.position + Vector3.up * size.y, transform.position + Vector3.up * size.y + Vector3.right * size.x);
        Gizmos.DrawLine (transform.position + Vector3.right * size.x, transform.position + Vector3.up * size.y + Vector3.right * size.x);
        
        Gizmos.DrawIcon (transform.position, "tutorial_icon");
    }
    
    public override void HandleDrawGizmoSelected ()
    {
        OnDrawGizmos ();
    }
    
    public override void HandleDrawGizmo ()
    {
        OnDrawGizmos ();
    }
    
    private IEnumerator Logic()
    {
        // Registered before any wait, so the helper is hidden however the fiber stops.
        yield return new Fibers.Fiber.OnExit(() => GameEssientials.GameHUD.FingerHelper.Hide(false));
        
        yield return FiberHelper.Wait(.2f);
        while (true) 
        {
            if (Player.Instance != null)
            {
                // The trigger is 2 units below this object's y, so the sequence starts just before
                // the player reaches it.
                if (Player.Instance.transform.position.y > transform.position.y - 2)
                {
                    break;
                }
            }
            yield return null;
        }

        while(Player.Instance.SessionData.secondsPlayed < 3)
        {
           yield return null;
        }
           
        GameEssientials.GameHUD.FingerHelper.Show();

        while (true)
        {
            if (Player.Instance != null)
            {
                // The helper stays up until the player climbs 5 units past this object; the fiber
                // then ends and OnExit hides it.
                if (Player.Instance.transform.position.y > transform.position.y + 5 )
                {
                    break;
                }
            }  
            yield return null;
        }
    }
}
