/*
 * Shows the pending mystery boxes on the beach menu and opens the box view when they are clicked.
 * Each enabled instance registers in a static list, so MysteryBoxCollected reaches every instance.
 * Update polls the manager's box count to refresh the icon and count label, and also steps a
 * manual fiber that plays the falling-box animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fibers;

public class MysteryBoxBeachMenu : MonoBehaviour
{
	public Transform boxMovementTop;
	public Transform boxMovementBottom;
	public Transform boxes;
    public AnimationCurve movementCurve;

    public UILabel count;

    Fiber fiber;	
    /// <summary>
    /// Starting at -1 forces the first Update to apply the current count.
    /// </summary>
    int pendingBoxes = -1;
    static List<MysteryBoxBeachMenu> menus = new List<MysteryBoxBeachMenu>();	
	static int lastVisited = -1;
	
    public static void MysteryBoxCollected(int mysteryBoxesCollected)
    {
        foreach (MysteryBoxBeachMenu menu in menus)
        {
            menu.OnMysteryBoxCollected(mysteryBoxesCollected);
        }
    }
	
	void OnEnable()
	{
		fiber = new Fiber(FiberBucket.Manual);
        menus.Add( this );
	}
	
	void OnDisable()
	{
		fiber.Terminate();
        menus.Remove( this );
   	}

    void Click(UIEvent e)
    {
		if(!Director.MysteryBoxManager.HasAny)
		{
			return;
		}
		// The pending box is claimed before the modal opens, and the coroutine runs on the
		// Director.
		Director.MysteryBoxManager.ClaimPendingBox();
		Director.Instance.StartCoroutine(
			Director.ViewManager.ShowModalOverlayCr(
				"MysteryBoxView",
				MysteryBoxManager.BoxType.Normal,
				ViewManager.TransitionMode.Scale, null));
	}
	
	void OnMysteryBoxCollected( int mysteryBoxesCollected )
	{
		// The box only falls in when the boxes just collected are all that is pending. For
		// example, a count of 1 with 1 collected gives 0, so it animates. A count of 3 with 1
		// collected only refreshes the count label's visibility.
		if (Director.MysteryBoxManager.Count - mysteryBoxesCollected <= 0)
		{
            fiber.Push(AnimateFallingBox(mysteryBoxesCollected, 1.00f));
		}
		else
		{
            count.gameObject.SetActiveRecursively( Director.MysteryBoxManager.Count > 1 );
		}
	}
	
	void Update()
	{
		if (lastVisited != Director.MOCKUP_numberOfTimesVisitedMenu)
		{
			lastVisited = Director.MOCKUP_numberOfTimesVisitedMenu;
		}

		if (Director.MysteryBoxManager.Count != pendingBoxes)
		{
			pendingBoxes = Director.MysteryBoxManager.Count;
			// Zero boxes hides the whole stack; exactly one hides the count label; more shows the
			// number.
			if (pendingBoxes <= 0)
			{
				boxes.gameObject.SetActiveRecursively(false);	
			}
            else if ( pendingBoxes == 1 )
            {
                count.gameObject.SetActiveRecursively( false );
            }
            else
            {
                count.text = pendingBoxes.ToString();
            }
		}
		
		fiber.Step();
	}
    
    /// <summary>
    /// Activates the boxes, shows the count only above one, then moves them from the top marker to
    /// the bottom marker in world space.
    /// </summary>
    IEnumerator AnimateFallingBox(int mysteryBoxesCollected, float duration)
    {
        boxes.gameObject.SetActiveRecursively( true );
        count.gameObject.SetActiveRecursively( Director.MysteryBoxManager.Count > 1 );
        yield return FiberAnimations.MoveTransform(boxes, boxMovementTop.position, boxMovementBottom.position, movementCurve, duration);
    }
}
