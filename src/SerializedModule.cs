using System.Collections.Generic;
using UnityEngine;

public enum FallingRockMode
{
	Off,
	On
}

/// <summary>
/// A module: a stretch of level with its game elements, loaded from Resources/SerializedModules/&lt;group&gt;/&lt;name&gt;.
/// </summary>
public class SerializedModule : ScriptableObject
{
	public float height;
	public List<string> tags = new List<string>();
	public FallingRockMode fallingRockMode;
	public float fallingRockInterval;
	public List<SerializedGameElement> serializedGameElements = new List<SerializedGameElement>();

	// Set by ModuleCache: where the module is placed and whether a spawned copy owns that place.
	public Vector3 Position { get; set; }
	public bool Active { get; set; }

	public bool HasTag(string tag)
	{
		return tags.Contains(tag);
	}

	public bool HasTag(List<string> anyOfTags)
	{
		foreach (string tag in anyOfTags)
		{
			if (tags.Contains(tag))
				return true;
		}
		return false;
	}
}
