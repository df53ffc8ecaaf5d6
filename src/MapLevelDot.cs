/*
 * Map node placed in the editor that turns its instantiator's name into a level id and looks that
 * level up in the map level database. It decides whether the level is unlocked and complete from a
 * required gate, a required dot, or the previous level's mission. The remaining serialized
 * properties only store per-level settings and an instructions view name for other code to read.
 * HandleDrawGizmo draws the node and its prerequisite links in the scene view.
 */
using System;

using UnityEngine;

public class MapLevelDot : InstantiatorTraits {
	private MapGate requiredMapGate;
	private MapLevelDot requiredMapLevelDot;

	private bool disableCoinCounter = false;
	private bool disableComboMeter = false;
	private bool disableDoubleJump = false;
	private bool disableTimeFreeze = false;
	private bool disableShield = false;
	private bool disableContinue = false;

	private string instructionsViewName = string.Empty;

	/// <summary>
	/// Returned by MapLevelName when the id has no matching level, and compared against in
	/// HandleDrawGizmo to flag the node.
	/// </summary>
	private static string MAP_LEVEL_NAME_NOT_FOUND = "NOT FOUND - MapLevelData.asset is out of sync - Generate Serialized Modules!";
	public override void HandleDrawGizmo () {
		// Draws the level node collider
		Vector3 size = Vector3.one;
		Collider collider = gameObject.GetComponent<Collider>();
		if (collider != null) {
			// Pads the collider's extent by 0.1 on x and y; without a collider the cube is one
			// unit on each side.
			size.x = collider.bounds.size.x + 0.1f;
			size.y = collider.bounds.size.y + 0.1f;
		}
		Bounds bounds = new Bounds(Vector3.zero, size);
		
		// draw this a different color depending on whether or not the given level exists
		if (!Application.isPlaying && MapLevelName != MAP_LEVEL_NAME_NOT_FOUND) {
			Gizmos.color = new Color(0, 0, 0, 0);
		} else {
			Gizmos.color = new Color(1, 0, 0, 0.5f);
		}
		
		Gizmos.DrawCube(this.transform.position, bounds.size);

		// draw lines to the required map gate
		if (requiredMapGate != null) {
			Gizmos.color = Color.red;
			Gizmos.DrawLine(requiredMapGate.Instantiator.transform.position, Instantiator.transform.position);
			Gizmos.color = Color.white;
		}

		// draw lines to the required map level
		if (requiredMapLevelDot != null) {
			Gizmos.color = Color.red;
			Gizmos.DrawLine(requiredMapLevelDot.Instantiator.transform.position, Instantiator.transform.position);
			Gizmos.color = Color.white;
		}
	}

	public virtual void UpdateUI() {}
	
	/// <summary>
	/// A missing level is always locked. Otherwise a required gate takes precedence over a required
	/// dot, and with neither set, the database's previous-level mission check decides.
	/// </summary>
	public virtual bool GetIsUnlocked() {
		MapLevel mapLevel = GetMapLevel();
		if (mapLevel == null) {
			return false;
		}
				
		if (this.requiredMapGate != null){
			return this.requiredMapGate.GetIsComplete();
		} else if (this.requiredMapLevelDot != null) {
			return this.requiredMapLevelDot.GetIsComplete();
		}
		
		return Director.MapLevelDatabase.IsPreviousMapLeveMissionComplete(GetMapLevel());
	}

	public virtual bool GetIsComplete() {
		// A locked level returns false before the persisted state is read.
		if (!GetIsUnlocked()) {
			return false;
		} else {
			return GetMapLevelState().missionComplete;
		}
	}
	
	public MapLevel GetMapLevel() {
		return Director.MapLevelDatabase.GetMapLevelById(LevelId);
	}
	
	/// <summary>
	/// Returns null instead of querying the database when the id has no matching level.
	/// </summary>
	public MapLevel.PersistableState GetMapLevelState() {
		MapLevel mapLevel = GetMapLevel();
		if (mapLevel != null) {
			return Director.MapLevelDatabase.GetMapLevelState(mapLevel);
		} else {
			return null;
		}
	}

	[Instantiator.ReadOnlyProperty]
	public virtual int LevelId {
		get {
			int nodeId;

			// "3-12" gives 3*1000+12 = 3012, "42" gives 42, and a non-numeric name gives -1. In
			// the dashed form, a part that fails to parse counts as 0, and only the first two
			// parts are read.
			string nodeName = Instantiator.name;
			if(nodeName.Contains("-")){
				string[] split = nodeName.Split(new char[]{'-'});
				int page;
				int.TryParse(split[0], out page);
				int level;
				int.TryParse(split[1], out level);
				nodeId = page * 1000 + level;
			}else if(!int.TryParse(Instantiator.name, out nodeId)){
				nodeId = -1;
			}
			return nodeId;
		}
	}

	[Instantiator.ReadOnlyProperty]
	public string MapLevelName {
		get {
			MapLevel mapLevel = Director.MapLevelDatabase.GetMapLevelById(LevelId);
			if (mapLevel != null) {
				return mapLevel.sceneName;
			} else {
				return MAP_LEVEL_NAME_NOT_FOUND;
			}
		}
	}	
	
	[Instantiator.SerializeProperty]
	public string InstructionsViewName {
		get {
			return instructionsViewName;
		}
		set {
			instructionsViewName = value;
		}
	}
	
	[Instantiator.SerializeProperty]
	public MapGate RequiredMapGate {
		get {
			return requiredMapGate;
		}
		set {
			requiredMapGate = value;
		}
	}
	
	[Instantiator.SerializeProperty]
	public MapLevelDot RequiredMapLevel {
		get {
			return requiredMapLevelDot;
		}
		set {
			requiredMapLevelDot = value;
		}
	}
	
	/// <summary>
	/// Nothing in this class reads these disable flags; they are only stored and exposed for
	/// serialization.
	/// </summary>
	[Instantiator.SerializeProperty]
	public bool DisableCoinCounter {
		get {
			return disableCoinCounter;
		}
		set {
			disableCoinCounter = value;
		}
	}
	
	[Instantiator.SerializeProperty]
	public bool DisableComboMeter {
		get {
			return disableComboMeter;	
		}
		set {
			disableComboMeter = value;
		}
	}
	
	[Instantiator.SerializeProperty]
	public bool DisableDoubleJump {
		get {
			return disableDoubleJump;
		}
		set {
			disableDoubleJump = value;
		}
	}
	
	[Instantiator.SerializeProperty]
	public bool DisableTimeFreeze {
		get {
			return disableTimeFreeze;
		}
		set {
			disableTimeFreeze = value;
		}
	}
	
	[Instantiator.SerializeProperty]
	public bool DisableShield { 
		get {
			return disableShield;
		}
		set {
			disableShield = value;
		}
	}
	
	[Instantiator.SerializeProperty]
	public bool DisableContinue {
		get {
			return disableContinue;
		}
		set {
			disableContinue = value;
		}
	}
}
