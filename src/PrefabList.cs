using System.Collections.Generic;
using UnityEngine;

/// <summary>A list of prefabs kept as an asset (the foliage segments of a theme, by their root Transform).</summary>
public class PrefabList : ScriptableObject
{
	public List<Transform> prefabs = new List<Transform>();
}
