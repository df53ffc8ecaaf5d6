/*
 * In the editor, outlines a 12-wide, 1-deep box rising height units above the object.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BackDropModule : MonoBehaviour
{
	public float height = 40;
	
	void OnDrawGizmos ()
	{	
		Gizmos.DrawWireCube (transform.position + new Vector3(0,height * 0.5f,0), new Vector3 (12, height, 1));
	}
}
