using UnityEngine;
using System.Collections;
using Fibers;

/// <summary>
/// Animates a lock popping off a box as a coroutine.
/// </summary>
public class MysteryBoxLockAnimation : MonoBehaviour
{
	public delegate void EventHandler();
	
	public AnimationCurve rattleCurve;
	
	public Transform pivot;
	
	public Transform handle;
	public AnimationCurve unlockMotion;
	
	public Transform rotationPivot;
	
	public AnimationCurve xAxis;
	public AnimationCurve yAxis;
	
	/// <summary>
	/// The pivot rattles between -10 and 10 degrees over 0.5 s while the handle lifts 0.1 units,
	/// then there is a 0.5 s pause. The caller's callback fires just before the lock flies off. The
	/// lock then follows separate x and y curves toward local (2, -3) of its pivot while spinning a
	/// full turn over 0.65 s.
	/// </summary>
	public IEnumerator Animate(EventHandler lockAboutToPop)
	{
		yield return FiberHelper.Compound(
			FiberAnimations.RotateTransform(pivot, new Vector3(0, 0, -10), new Vector3(0, 0, 10), rattleCurve, 0.5f),
			FiberHelper.Combine(
				FiberHelper.Wait(0),
				FiberAnimations.MoveLocalTransform(handle, handle.localPosition, handle.localPosition + new Vector3(0, 0.1f, 0), unlockMotion, 1)));
		
		yield return new Fiber.Wait(0.5f);
		
		lockAboutToPop();
		
		yield return FiberHelper.Compound(
			Move(rotationPivot, 
				rotationPivot.TransformPoint(new Vector3(0,0,0)), 
				rotationPivot.TransformPoint(new Vector3(2,-3,0)), 
				xAxis,
				yAxis,
				1,
				0.65f),
			FiberAnimations.RotateTransform(rotationPivot, new Vector3(0, 0, 0), new Vector3(0, 0, 360), null, 0.65f));
		
	}
	
	/// <summary>
	/// Progress is timer divided by duration, clamped to 0..1. The loop ends after exitDuration or
	/// duration, whichever comes first. With duration 1 and exitDuration 0.65, it stops near
	/// progress 0.65, so the destination is not reached. Z is kept from the source position.
	/// </summary>
	IEnumerator Move(Transform transform, Vector3 sourcePosition, Vector3 destPosition, AnimationCurve xAxis, AnimationCurve yAxis, float duration, float exitDuration)
	{
		var timer = 0.0f;
		while(true)
		{
			if (timer > exitDuration)
			{
				break;
			}
			
			var progress = Mathf.Clamp01(timer / duration);
			
			transform.position = new Vector3(
				sourcePosition.x + (destPosition.x - sourcePosition.x) * xAxis.Evaluate(progress),
				sourcePosition.y + (destPosition.y - sourcePosition.y) * yAxis.Evaluate(progress),
				sourcePosition.z
				);
			if (timer > duration)
			{
				break;
			}
			
			timer += Time.deltaTime;
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Puts the pivot and handle back in their starting local positions so Animate can be replayed.
	/// </summary>
	public void Reset()
	{
		rotationPivot.localPosition = Vector3.zero;
		handle.localPosition = new Vector3(0.06800079f, -0.2219543f, 0);
	}
}
