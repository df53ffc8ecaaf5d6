/*
 * Turns presses and drags on this object into character reactions. A press records the hit
 * collider, a plane through the hit point, the time and the screen position, then starts the
 * stroke fiber, which advances only when Update steps it. A drag projects the touch onto that
 * plane to move the look-at point, and after 0.4 s it sets isStroking, which the fiber reads to
 * run the stroke animations. A release stops the fiber, and a press shorter than 0.4 s plays a
 * poke or a slap.
 */
using UnityEngine;
using System.Collections;
using Fibers;

public class CharacterInteractor : MonoBehaviour
{
	public Character character;
	
	private float downTime;
	private Vector2 downPosition;
	
	private Vector3 planePosition;
	
	private Transform colliderTransform;
	
	private Plane plane;
	
	private bool isStroking = false;
	
	void OnEnable()
	{
		// FiberBucket.Manual means the fiber does not advance by itself; Update's Step call drives
		// it, and OnDisable terminates it.
		strokeLogic = new Fiber(FiberBucket.Manual);
	}
	
	void OnDisable()
	{
		strokeLogic.Terminate();
	}
	
	private void OnPress(bool pressed)
	{
		if (character == null)
			return;
	
		if (pressed)
		{
			colliderTransform = UICamera.lastHit.collider.transform;
			planePosition = UICamera.lastHit.point;
			// The plane faces -z through the touched point, so later drag rays are projected at
			// the depth where the press landed.
			plane = new Plane(new Vector3(0, 0, -1), planePosition);
			downTime = Time.time;
			downPosition = UICamera.currentTouch.pos;
			
			strokeLogic.Start(StrokeLogic());
		}
		else
		{
			strokeLogic.Terminate();
			isStroking = false;
			
			// Only presses under 0.4 s count as taps. For example, 0.3 s with 40 px of total drag
			// gives a poke and 150 px gives a slap, with the variant chosen by the sign of the
			// horizontal move.
			float timeDown = Time.time - downTime;
			if (timeDown < 0.4f)
			{
				Vector2 diff = UICamera.currentTouch.pos - downPosition;
				bool fast = UICamera.currentTouch.totalDelta.magnitude < 100;
				if (fast)
				{
					if (diff.x > 0)
					{
						character.PlayPoke1Animation();
					}
					else
					{
						character.PlayPoke2Animation();
					}
				}
				else
				{
					if (diff.x > 0)
					{
						character.PlaySlap1Animation();
					}
					else
					{
						character.PlaySlap2Animation();
					}
				}
				character.SetLookatPoint(character.transform.position + new Vector3(0,-3.5f,-2));
			}
			else
			{
				//Already looking at point
			}
		}
	}
	
	private Fiber strokeLogic;
	
	void Update()
	{
		if (character == null)
			return;

		// This is the only place the stroke fiber advances, so it pauses while character is null.
		strokeLogic.Step();
	}
	
	/// <summary>
	/// Waits for isStroking, then waits 0.4 s and checks again. The OnExit callback makes a
	/// Terminate mid-stroke still play the stop animation. It is cleared with null after a normal
	/// end because the stop animation is then played directly.
	/// </summary>
	private IEnumerator StrokeLogic()
	{
		while (true)
		{
			while (!isStroking)
				yield return null;
			yield return new Fiber.Wait(0.4f);
			if (!isStroking)
				continue;
			
			yield return new Fiber.OnExit(()=>{
				
				character.PlayStopStrokeAnimation();
			});
			character.PlayStartStrokeAnimation();
			yield return new Fiber.Wait(0.6f);
			while(isStroking)
			{
				character.PlayStrokeCycle2Animation();
				yield return null;
			}
			yield return new Fiber.OnExit(null);
			character.PlayStopStrokeAnimation();
			yield return new Fiber.Wait(1f);
		}
	}
	
	private void OnDrag (Vector2 vector)
	{
		if (character == null)
			return;

		UpdateLookAt();
	}
	
	private void UpdateLookAt()
	{
		if (colliderTransform == null)
		{
			return;
		}
		
		var ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
		
		float distance;
		if (plane.Raycast(ray, out distance))
		{
			var pointInWorld = ray.GetPoint(distance);
			float center = 1;
			// center is 1, so x and y pass unchanged, and z is placed one unit in front of this
			// object.
			Vector3 posAtLine = new Vector3(pointInWorld.x * center, pointInWorld.y * center, transform.position.z - 1);
			
			Debug.DrawLine(posAtLine, posAtLine + new Vector3(0,10,0), Color.black, 0.2f);
			character.SetLookatPoint(posAtLine);
			
			// Stroking is decided only after a 0.4 s hold and ignores z. An offset of (0.3, 0.2)
			// has length about 0.36, which is under 0.5, so stroking starts.
			if (Time.time - downTime >= 0.4f)
			{
				Vector3 diff = pointInWorld - character.transform.position;
				diff.z = 0;
				if (diff.magnitude < 0.5f)
				{
					isStroking = true;
				}
				else
				{
					isStroking = false;
				}
			}
		}
	}
}
