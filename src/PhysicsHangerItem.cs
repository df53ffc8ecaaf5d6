/*
 * Simulates a hanging item as a small Verlet rig and turns a child transform to follow its swing.
 * CreatePhysics must run first. Each Step then advances the simulation, orients Rotatable from the
 * rig's points, and feeds the transform's horizontal movement into the pinned top points, so
 * moving the item makes it swing. Velocity reports how far the bottom midpoint moved during the
 * last Step.
 */
using UnityEngine;
using System;

public class PhysicsHangerItem : MonoBehaviour
{
	public delegate void PhysicsHangerItemEvent(PhysicsHangerItem item);
	public event PhysicsHangerItemEvent IsActiveChanged;
	public event PhysicsHangerItemEvent FocusedChanged;
	
	public Transform Rotatable;
	public bool ZAxisOnly;
	
	
	private VerletPhysics.Simulation simulation;
	private VerletPhysics.Point[] points;
	private VerletPhysics.Spring[] springs;
	
	private Vector3 lastPosition;
	
	protected bool isActive;
	public virtual bool IsActive
	{
		get { return isActive; }
		// Deactivating parks the object far away at x 10000 before disabling it; IsActiveChanged
		// fires only when the value really changes.
		set
		{
			if(value == isActive)
				return;

			bool oldValue = isActive;
			
			isActive = value;
			if(!isActive)
			{
				transform.position = new Vector3(10000f, 0f, 0f);
			}
			
			gameObject.SetActiveRecursively(isActive);
			
			if(IsActiveChanged != null && isActive != oldValue)
				IsActiveChanged(this);
		}
	}
	
	/// <summary>
	/// Builds two pinned top points 1 unit apart on z (offset 0.5) and two free bottom points 4
	/// units below them, joined by one spring down each side and one across the bottom. It sets
	/// isActive directly, so no IsActiveChanged event fires.
	/// </summary>
	public void CreatePhysics()
	{
		points = new VerletPhysics.Point[4];
		for(int i = 0; i < points.Length; ++i)
			points[i] = new VerletPhysics.Point();
		
		springs = new VerletPhysics.Spring[3];
		for(int i = 0; i < springs.Length; ++i)
			springs[i] = new VerletPhysics.Spring();
		
		float offset = 0.50f;
		float length = 4;
		points[0].Enabled = false;
		points[1].Enabled = false;
		
		points[0].Move(new Vector3(0, 0, -offset));
		points[1].Move(new Vector3(0, 0,  offset));
		points[2].Move(new Vector3(0, -length, -offset));
		points[3].Move(new Vector3(0, -length,  offset));
		
		springs[0].SetPoints(points[1], points[3]);
		springs[1].SetPoints(points[0], points[2]);
		springs[2].SetPoints(points[2], points[3]);
		
		simulation = new VerletPhysics.Simulation();
		
		foreach(VerletPhysics.Point point in points)
			simulation.AddPoint(point, false);
		foreach(VerletPhysics.Spring spring in springs)
			simulation.AddSpring(spring, false);
		
		lastPosition = transform.localPosition;
		
		isActive = true;
	}
	
	void OnEnable()
	{
		// Resets the reference position so the next Step does not treat movement made while
		// disabled as a swing.
		lastPosition = transform.localPosition;
	}
	
	public void Step()
	{
		if(simulation == null)
			return;
		
		if(!isActive)
			return;
		
		if(Rotatable == null)
		{
			// If the item has been destroyed before we have a chance to init, don't break stuff.
			return;
		}
		
		// The arguments are fixed rather than taken from Time.deltaTime, so the swing speed
		// depends on how often Step is called.
		simulation.Simulate(1 / 24f, 10, 2, 0.6f);
		
		Vector3 avgTop = (points[0].Position + points[1].Position) * 0.5f;
		Vector3 avgBottom = (points[2].Position + points[3].Position) * 0.5f;
		Vector3 forward = avgBottom - avgTop;
		forward.Normalize();
		
		Vector3 rightVect = points[3].Position - points[2].Position;
		rightVect.Normalize();
		
		// Looks along the bottom edge, with up pointing from the bottom back toward the top.
		Rotatable.rotation = Quaternion.LookRotation(rightVect, -forward);
		
		// Attach the top points to the object's transform but let them move
		Vector3 delta = transform.localPosition - lastPosition;
		lastPosition = transform.localPosition;
		
		// Only horizontal movement counts; for example, a move of (2,1,0) becomes (0.6,0,0), while
		// (5,0,0) becomes 1.5 long and is clamped to (1,0,0).
		delta.y = 0;
		delta *= 0.3f;
		
		if(delta.magnitude > 1f)
			delta.Normalize();
		
		if(!ZAxisOnly)
		{
			// points[1] takes points[0]'s x and y before points[0] moves, and both get the same
			// delta, so the pinned pair stays apart only on z.
			points[1].Move(new Vector3(points[0].Position.x, points[0].Position.y, points[1].Position.z) + 
				new Vector3(delta.x, delta.y, delta.z));
			points[0].Move(points[0].Position + delta);
			
			// Nudges the bottom corners by unequal amounts, one against the move and one with it.
			points[2].Position -= delta * 0.02f;
			points[3].Position += delta * 0.015f;
		}
		else
		{
			// Further scales the movement to 0.06 of the original and leaves the bottom points
			// alone.
			delta *= 0.2f;
			points[1].Move(new Vector3(points[0].Position.x, points[0].Position.y, points[1].Position.z) + 
				new Vector3(delta.x, delta.y, delta.z));
			points[0].Move(points[0].Position + delta);
		}
		
		Vector3 velMiddle = (points[3].Position + points[2].Position) * 0.5f;
		lastVelocity = velMiddle - centerPositionLast;
		centerPositionLast = velMiddle;
	}

	private Vector3 centerPositionLast;
	private Vector3 lastVelocity;
	public Vector3 Velocity
	{
		get
		{
			// Zeroes y on the stored field as well, so only horizontal movement is reported.
			lastVelocity.y = 0;
			return lastVelocity;
		}
	}

	private bool focused = false;
	public virtual bool Focused
	{
		get { return focused; }
		set
		{
			if(focused == value)
				return;
			
			focused = value;
			if(FocusedChanged != null)
				FocusedChanged(this);
		}
	}
}
