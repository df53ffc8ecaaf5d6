using UnityEngine;

/// <summary>Swings its object from side to side, length either way of where it was placed.</summary>
public class SideToSideMover : MonoBehaviour
{
	public float length = 2f;
	public float speed = 1f;

	Vector3 center;
	float phase;

	void Awake()
	{
		center = transform.localPosition;
	}

	void OnSpawned()
	{
		phase = Random.value * Mathf.PI * 2f;
	}

	void Update()
	{
		phase += Time.deltaTime * speed;
		transform.localPosition = center + Vector3.right * Mathf.Sin(phase) * length;
	}
}
