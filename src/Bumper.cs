/*
 * A landing surface that squashes and stretches wobbleRoot for one second after a ball lands, and
 * plays a landing sound.
 */
using UnityEngine;

public class Bumper: GameElementTraits 
{
	public float speed = 25;
	
	public Transform wobbleRoot;
	
	bool alwaysInControl = false;
	[Instantiator.SerializeProperty]
	public bool AlwaysInControl
	{
		get { return alwaysInControl; }
		set { alwaysInControl = value; }
	}
		
	public bool snapPlayerToPos { get { return true; } }

	/// <summary>
	/// Starts at 1 so no wobble runs until OnBallLanded resets it to 0.
	/// </summary>
	protected float elapsedWobble = 1f;

	void Awake()
	{
		if(wobbleRoot != null)
			orgScale = wobbleRoot.localScale;
	}
	
	/// <summary>
	/// Baseline scale captured in Awake; each wobble frame is offset from it.
	/// </summary>
	Vector3 orgScale;
	public AnimationCurve wobble;
	public float factor = 0.5f;
	public virtual void OnBallLanded()
	{
		elapsedWobble = 0f;
		
		Director.GameSounds.landBouncer.Play();
	}
	
	public virtual void Update()
	{
		if(wobbleRoot != null && elapsedWobble < 1)
		{
			elapsedWobble += Time.deltaTime;
			float v = wobble.Evaluate(elapsedWobble);
			Vector3 scale = orgScale;
			// Width and height move in opposite directions: with v 0.4 and factor 0.5, x grows by
			// 0.2 and y shrinks by 0.2.
			scale.x += v*factor;
			scale.y -= v*factor;
			wobbleRoot.localScale = scale;
		}
	}

	public override void HandleDrawGizmo()
	{
		// Fully transparent, so the 3 by 4 cube is drawn invisibly.
		Gizmos.color = Color.clear;
		Gizmos.DrawCube(transform.position, new Vector3(3,4,1));
	}
}
