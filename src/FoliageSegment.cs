/*
 * Moves a segment's parallax layer by a tenth of the game camera's offset from the parallax
 * position recorded in Appear.
 */
using UnityEngine;

public class FoliageSegment : MonoBehaviour {
	
	float factor = 0.1f;
	
	Vector3 localOrgPos;
	Vector3 orgPos;

	public float height = 40;
	public bool isStartModule = false;
	public Transform parallax;
		
	public void Awake() {
		if (parallax != null) {
			localOrgPos = parallax.localPosition;
		}
	}
	
	public void Appear() {
		if (parallax != null) {
			// The local offset captured in Awake is restored before the world anchor is recorded,
			// so each appearance starts from the same layout.
			parallax.localPosition = localOrgPos;
			orgPos = parallax.position;
		}
	}
	
	private void OnDrawGizmos() {
		Gizmos.DrawWireCube(transform.position + new Vector3(0, height * 0.5f, Layer.DepthFromLayer(Layer.Layers.FoliageBack)),
			new Vector3(14, height, 1));	
	}
	
	private void Update() {
		var camera = GameEssientials.Instance != null ? GameEssientials.Instance.gameCamera : null;
		if (GameEssientials.Instance != null && camera != null && parallax != null) {
			Vector3 pos = camera.transform.position - orgPos;
			// With the camera 10 units above orgPos, the layer shifts 1 unit up, and z stays at
			// orgPos.z.
			parallax.position = orgPos + new Vector3(pos.x, pos.y, 0) * factor;
		}
	}
}
