/*
 * Serializable asset that stores a plain list of strings under gameElements.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameElementCacheData : ScriptableObject 
{
	public List<string> gameElements;
}
