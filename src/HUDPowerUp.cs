/*
 * Modal HUD view that sets its label from a string parameter, steps its animation clip manually
 * and ends the modal with 0 once the clip has run.
 */
using System.Collections;

using UnityEngine;

public class HUDPowerUp : View {
	public Animation powerupAnim;
	public UILabel label1;

	void ViewInitialize(object param){
		if (param is string) {
			label1.text = (string)param;
		}
	}

	void ViewAppear(){
		StartCoroutine(AnimateCr());
	}
	
	IEnumerator AnimateCr(){
		AnimationClip clip = powerupAnim.clip;
		float duration = clip.length;
		float t = 0f;
		while (t < duration) {
			// The clip is sampled at time t rather than played, so its progress follows
			// Director.Instance.DeltaRealTime.
			powerupAnim.gameObject.SampleAnimation(clip, t);
			t += Director.Instance.DeltaRealTime;
			yield return null;
		}
		EndModal(0);
	}
}
