/*
 * The character's visible state is built from three outfit slots, named animation clips and an eye
 * direction. Wear swaps one slot at a time, destroying the old instance before parenting the new
 * one under its pivot. The Apply methods only choose which items go into the three slots: from
 * user settings, a preset, a preset id or a random preset. Update eases the eyes toward lookTarget
 * each frame. With lookRandomly set, it picks a new random target whenever the scheduled time
 * passes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The ball's look: the skin, top and front items of an outfit (made by the OutfitDatabase and worn on
/// their pivots), its animations (clips of anim played by name) and the eyes looking at a point.
/// </summary>
public class Character : MonoBehaviour
{
	public Animation anim;
	public Transform skinPivot;
	public Transform topPivot;
	public Transform frontPivot;
	public Transform eyes;
	public string[] expressions = { "ExpressionHappy", "ExpressionWink", "ExpressionSurprised" };
	public bool lookRandomly;
	public bool animateMaterials;

	/// <summary>
	/// Indices 0, 1 and 2 hold the skin, top and front instances; Wear needs these slots to find
	/// and destroy what it replaces.
	/// </summary>
	GameObject[] worn = new GameObject[3];
	Vector3 lookPoint;
	Vector3 lookTarget;
	float nextRandomLook;

	void Awake()
	{
		// Both points start equal, 5 units along negative z from the character, so the eyes rest
		// there and do not swing on the first frame.
		lookPoint = lookTarget = transform.position + Vector3.back * 5f;
	}

	void Update()
	{
		if (lookRandomly && Time.time > nextRandomLook)
			RandomLookAt(false);
		// This is exponential easing. At 30 frames per second the factor is about 0.27, so each
		// frame closes roughly a quarter of the remaining gap. From 0.125 seconds per frame up,
		// Lerp clamps the factor to 1 and the point jumps straight to the target.
		lookPoint = Vector3.Lerp(lookPoint, lookTarget, Time.deltaTime * 8f);
		// The inequality keeps LookRotation from being given a zero vector when the point sits
		// exactly on the eyes.
		if (eyes != null && lookPoint != eyes.position)
			eyes.rotation = Quaternion.LookRotation(lookPoint - eyes.position);
	}

	#region Outfit

	public void ApplyCustomizationFromUserSettings()
	{
		OutfitDatabase db = Director.OutfitDatabase;
		UserSettingsManager settings = Director.UserSettingsManager;
		Wear(0, db.GetItemById(settings.SkinAccessoryItemID), skinPivot);
		Wear(1, db.GetItemById(settings.TopAccessoryItemID), topPivot);
		Wear(2, db.GetItemById(settings.FrontAccessoryItemID), frontPivot);
	}

	public void ApplyCustomization(OutfitDatabase.OutfitPreset preset)
	{
		if (preset == null)
			return;
		Wear(0, preset.skin, skinPivot);
		Wear(1, preset.top, topPivot);
		Wear(2, preset.front, frontPivot);
	}

	public void ApplyCustomizationByPresetID(string id)
	{
		ApplyCustomization(Director.OutfitDatabase.GetPresetByID(id));
	}

	public void ApplyRandomCustomization()
	{
		List<OutfitDatabase.OutfitPreset> presets = new List<OutfitDatabase.OutfitPreset>(Director.OutfitDatabase.outfitPresets);
		// An empty preset list leaves the current outfit as it is, since Random.Range would have
		// no valid index.
		if (presets.Count > 0)
			ApplyCustomization(presets[Random.Range(0, presets.Count)]);
	}

	/// <summary>
	/// The new object takes the character's layer, so it is rendered and culled together with the
	/// rest of the ball.
	/// </summary>
	void Wear(int slot, OutfitItem item, Transform pivot)
	{
		if (worn[slot] != null)
			Destroy(worn[slot]);
		// The slot is cleared even when the new item is null, so passing null removes that
		// accessory entirely.
		worn[slot] = null;
		if (item == null)
			return;
		worn[slot] = Director.OutfitDatabase.InstantiateObjectByItemID(item.ID);
		// With no pivot assigned, the item sits at the character's own origin.
		worn[slot].transform.parent = pivot != null ? pivot : transform;
		worn[slot].transform.localPosition = Vector3.zero;
		worn[slot].layer = gameObject.layer;
	}

	#endregion

	#region Animations

	void Play(string clip)
	{
		if (anim != null)
			anim.Play(clip);
	}

	public void PlayPoke1Animation() { Play("Poke1"); }
	public void PlayPoke2Animation() { Play("Poke2"); }
	public void PlaySlap1Animation() { Play("Slap1"); }
	public void PlaySlap2Animation() { Play("Slap2"); }
	public void PlayStartStrokeAnimation() { Play("StrokeStart"); }
	public void PlayStopStrokeAnimation() { Play("StrokeStop"); }
	public void PlayStrokeCycle2Animation() { Play("StrokeCycle2"); }

	public void SetRandomExpression()
	{
		// An empty expressions array plays nothing; Random.Range with an int upper bound excludes
		// it, so the index stays in range.
		if (expressions.Length > 0)
			Play(expressions[Random.Range(0, expressions.Length)]);
	}

	#endregion

	#region Look at

	public void SetLookatPoint(Vector3 point)
	{
		lookTarget = point;
	}

	/// <summary>Looks at a random point in front of the character, at once when immediately.</summary>
	public void RandomLookAt(bool immediately)
	{
		// x is drawn from -3 to 3 and y from -2 to 2, always 5 units along negative z. For
		// example, (1.5, -0.5, -5) is added to the position.
		lookTarget = transform.position + new Vector3(Random.Range(-3f, 3f), Random.Range(-2f, 2f), -5f);
		if (immediately)
			lookPoint = lookTarget;
		// The next random look is scheduled 1 to 3 seconds later, also when this is called from
		// outside Update.
		nextRandomLook = Time.time + Random.Range(1f, 3f);
	}

	public void StartLookRandomly()
	{
		lookRandomly = true;
		// Passing true makes the eyes jump to the first target instead of easing toward it.
		RandomLookAt(true);
	}

	#endregion
}
