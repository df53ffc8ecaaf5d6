// Stand-in for NGUI 2.x (UIGeometry, fork with indices): the vertex lists a widget fills; here nobody draws them.
using UnityEngine;

public class UIGeometry
{
	public BetterList<Vector3> verts = new BetterList<Vector3>();
	public BetterList<Vector2> uvs = new BetterList<Vector2>();
	public BetterList<Color> cols = new BetterList<Color>();
	public BetterList<int> indices = new BetterList<int>();

	public void Clear ()
	{
		verts.Clear();
		uvs.Clear();
		cols.Clear();
		indices.Clear();
	}
}
