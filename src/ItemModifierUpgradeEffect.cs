using UnityEngine;

public class ItemModifierUpgradeEffect : MonoBehaviour {
	public AnimationCurve scaleCurve;
	
	public Transform shimmerTransform;
	public float RotateSpeed;
	private float progress;
	
	// Use this for initialization
	void Start ()
	{
		progress = 0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		shimmerTransform.localScale = Vector3.one * scaleCurve.Evaluate(progress);
		shimmerTransform.rotation = Quaternion.Euler(0, 0, progress * RotateSpeed);
		progress += Time.deltaTime;
	}
}
