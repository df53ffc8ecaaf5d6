using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A game element placed in a SerializedModule, at a position relative to the module.
/// </summary>
[Serializable]
public class SerializedGameElement
{
	public GameElementSettings.Id gameElementId;
	public Vector3 posAndRot;			// x, y, and the rotation around z in degrees
	public bool mirror;
	public string jsonString;			// the element's [Instantiator.SerializeProperty] values
	[NonSerialized]
	public Hashtable JsonTable;			// jsonString parsed by ModuleCache

	public Vector3 Position
	{
		get { return new Vector3(posAndRot.x, posAndRot.y, 0f); }
	}

	public Quaternion Rotation
	{
		get { return Quaternion.Euler(0f, 0f, posAndRot.z); }
	}
}
