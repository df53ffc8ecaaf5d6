/*
 * A Bumper whose landing plays a sound and a hit animation, then queues idle.
 */
using UnityEngine;

public class Bird: Bumper 
{
	void Awake()
	{
		if(anim != null)
			anim.Play("idle");
	}
	
	/// <summary>
	/// Left empty, so the base squash-and-stretch wobble never runs here.
	/// </summary>
	public override void Update()
	{}
	
	public override void OnBallLanded()
	{
		elapsedWobble = 0f;
		
		Director.GameSounds.landBird.Play();
		anim.Play("hit", PlayMode.StopAll);
		anim.PlayQueued("idle");
	}

	public override void HandleDrawGizmo()
	{
		Bounds b = new Bounds(Vector3.zero, Vector3.one);
		Gizmos.color = new Color(0,0,0,0.2f);
		Gizmos.DrawCube(transform.position, b.size);
		
		if(Mover != null)
		{
			// Shows the Mover's travel: length units to each side of the current position.
			Vector3 diff = Vector3.left*Mover.length;
			Vector3 center = transform.position;
			Gizmos.color = new Color(1,1,1,0.2f);
			Gizmos.DrawSphere(center + diff, 0.1f);
			Gizmos.DrawSphere(center - diff, 0.1f);
			Gizmos.DrawLine(center + diff, center-diff);
		}
	}
	
	float lastTimeClicked;
	public void Clicked(UIEvent e)
	{
		// Accepts at most one click per second; since lastTimeClicked starts at 0, clicks before
		// one second of game time are ignored.
		if(Time.time - lastTimeClicked < 1f)
			return;
		lastTimeClicked = Time.time;
		OnBallLanded();
	}

	/// <summary>
	/// Looks the component up on every access; it can be null.
	/// </summary>
	SideToSideMover Mover { get { return GetComponent<SideToSideMover>(); } }
	
	public Animation anim;
}
