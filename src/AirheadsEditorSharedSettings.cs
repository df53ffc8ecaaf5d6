/*
 * Asset holding grid spacing, one unit per axis by default, and module tag names.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirheadsEditorSharedSettings : ScriptableObject
{
	public Vector2 gridSpacing = new Vector2(1f, 1f);
	public List<string> moduleTags = new List<string>();
}
