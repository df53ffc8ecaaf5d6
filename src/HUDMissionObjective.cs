/*
 * Modal view that shows the active level's description, then moves the label to the target after
 * 1.5 seconds. It closes without a fade once it is the top view again. As in the cage view,
 * ViewInitialize creates the manually stepped fiber that Update advances.
 */
using UnityEngine;
using Fibers;
using System.Collections;

public class HUDMissionObjective : View
{
	public Transform objectivePivot;
	public UILabel objectiveLabel;
	public Transform target;
	public AnimationCurve moveCurve;
	Fiber animateFiber;

	void ViewInitialize()
	{
	 	MapLevelSession session = Game.Instance.ActiveMapLevelSession;

		objectiveLabel.text = Director.MapLevelDatabase.GetMapLevelDescription(session.Level);

		animateFiber = new Fiber(Animate(), FiberBucket.Manual);
	}
	void OnDisable()
	{
		if(animateFiber != null)
		{
			animateFiber.Terminate();
		}
	}

	void Update()
	{
		if(Application.isPlaying)
		{
			animateFiber.Step();
		}
	}

	IEnumerator Animate()
	{
		yield return FiberHelper.Wait(1.5f);
		// This is the game-time move, unlike the move in the cage view.
		yield return FiberAnimations.MoveTransformGameTime(objectivePivot, objectivePivot.position, target.position, moveCurve, 0.25f);

		// Closing is put off while another view is stacked above this one, so this view never
		// closes out of order.
		while(Director.ViewManager.TopView != this) { yield return null; }

		DisableFadeOut = true;
		EndModal(0);
	}
}
