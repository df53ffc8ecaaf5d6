/*
 * Shows one slide-in per active boost, stacked vertically, and animates each one out once the
 * player no longer has that boost. Initialize builds the stack, Update lays it out every frame and
 * starts hide fibers, and the shared animating flag makes those hide animations run one at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HudBoostPanel : MonoBehaviour {
	public float spacing = 0.4f;
	public HUDBoostSlideIn slideInPrefab;

	public AnimationCurve moveCurve;

	private List<HUDBoostSlideIn> slideins = new List<HUDBoostSlideIn>();
	private bool animating = false;

	private List<Fibers.Fiber> fibers = new List<Fibers.Fiber>();

	/// <summary>
	/// Stopping a fiber mid-animation would leave animating stuck at true, so the flag is reset
	/// here as well.
	/// </summary>
	void OnDisable() {
		foreach (var fiber in fibers) {
			Fibers.Fiber.TerminateIfAble(fiber);
		}
		fibers.Clear();
		animating = false;
	}

	/// <summary>
	/// Destroys any earlier slide-ins first, so calling this again rebuilds the stack from the
	/// current active boosts.
	/// </summary>
	public void Initialize(){
		foreach (var slidein in slideins) {
			Destroy(slidein.gameObject);
		}
		slideins.Clear();

		foreach(BoostType boostType in Game.Instance.ActiveBoosts){
			HUDBoostSlideIn slidein = (HUDBoostSlideIn)Instantiate(slideInPrefab);
			NGUITools.SetLayer(slidein.gameObject, gameObject.layer);
			slidein.Initialize(boostType);
			slidein.transform.parent = this.transform;
			slidein.transform.localPosition = Vector3.zero;
			slidein.height = this.spacing;
			slidein.visible = true;
			slideins.Add(slidein);
		}
	}

	private bool SlideinShouldHide(HUDBoostSlideIn s){
		return s.visible && !Player.Instance.IsBoostActive(s.boostType);
	}

	void Update(){
		// Each slide-in sits at the sum of the heights before it: with spacing 0.4, three
		// slide-ins get y values of 0, 0.4 and 0.8, and a shrinking height pulls the later ones
		// down.
		float y = 0;
		foreach (var slidein in slideins) {
			var t = slidein.transform.localPosition;
			t.y = y;
			slidein.transform.localPosition = t;

			y += slidein.height;

			if (SlideinShouldHide(slidein)){
				fibers.Add(new Fibers.Fiber(AnimateOut(slidein)));
			}
		}
	}

	IEnumerator AnimateOut(HUDBoostSlideIn s){
		// Clearing visible is what stops SlideinShouldHide from matching this slide-in on later
		// frames.
		s.visible = false;
	
		while (this.animating){
			yield return null;
		}
		this.animating = true;

		Vector3 animateFromPos = s.transform.localPosition;
		Vector3 animateToPos = animateFromPos + Vector3.left;
		yield return FiberAnimations.MoveLocalTransform(s.transform, animateFromPos, animateToPos, moveCurve, 0);

		float timer = 0;
		float originalHeight = s.height;
		while (timer < 0.2f) {
			s.height = Mathf.Lerp(originalHeight, 0f, timer / 0.2f);
			timer += Time.deltaTime;
			yield return null;
		}
		this.animating = false;
	}
}
