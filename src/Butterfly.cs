/*
 * A collectible that flutters on a sine path around an anchor point and, once the player comes
 * within 5 units, drifts upward for the rest of its spawn.
 */
using UnityEngine;

public class Butterfly : GameElementTraits
{
	public bool movingFromPlayer = false;
	
	public void Collect()
	{
		GameElement.Despawn();
	}
	
	private float phase;
	public Vector3 mag;
	public Vector3 freq;
	private Vector3 offset;
	public float speed = 2;
	void Start()
	{
		// Random phase in 0 to 2π so butterflies do not flutter in step.
		phase = Random.value * Mathf.PI*2;
		offset = GameElement.transform.position;
	}
	
	void OnSpawned()
	{
		offset = GameElement.transform.position;
		phase = Random.value * Mathf.PI*2;
		movingFromPlayer = false;
	}
	
	void Update () 
	{
		GameElement.transform.position = offset + new Vector3(
			Mathf.Sin(freq.x * (phase + Time.timeSinceLevelLoad)) * mag.x,
			Mathf.Sin(freq.y * (phase + Time.timeSinceLevelLoad)) * mag.y,
			0);
		
		// Moving the anchor rather than the position keeps the flutter going while it climbs; the
		// flag is only cleared on respawn.
		if(movingFromPlayer)
		{
			offset += Vector3.up * Time.deltaTime * speed;
		}
		else
		{
			if(Vector3.Magnitude(Player.Instance.transform.position - GameElement.transform.position) < 5)
				movingFromPlayer = true;
		}
	}
}
