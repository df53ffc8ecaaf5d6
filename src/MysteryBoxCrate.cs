/*
 * Pulses a crate every frame. The lid samples the curve 0.02 s ahead of the body, and the shimmer
 * stretches with the lid while spinning 60 degrees per second.
 */
using UnityEngine;

public class MysteryBoxCrate : MonoBehaviour
{
	
	public Transform open;
	public Transform lid;
	public Transform shimmer;
	
	public AnimationCurve PulseCurve;
	
	float time = 0.0f;
	
	void Update()
	{
		float PULSE_AMOUNT = 0.35f;
		
		float xT = PulseCurve.Evaluate(time);
		float yT = PulseCurve.Evaluate(time+0.02f);
		float xS = xT * PULSE_AMOUNT;
		float yS = yT * PULSE_AMOUNT;
		
		// At a curve value of 1, the body scales to 1.35 and the lid to 1 + 0.35 * 1.35 = 1.4725.
		open.transform.localScale = Vector3.one * (1+xS);
		lid.transform.localScale = Vector3.one * (1+yS*1.35f);
		
		shimmer.transform.localScale = new Vector3(0.6f+(yS*5.95f), 1+(yS*1.65f), 0.6f+(yS*5.95f));
		shimmer.transform.localRotation = Quaternion.Euler(0.0f, time*60, 0.0f);

		time += Time.deltaTime;
	}
	
}
