/*
 * Map gate that opens once its required level is complete and lights one key slot per key it
 * holds. Three or more keys complete the gate and hide its walls. GateId comes from the
 * instantiator's name, and the editor gizmo draws a line from the required level to the gate.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapGate : InstantiatorTraits {
	public GameObject disabled;
	public GameObject enabledPivot;
	public GameObject walls;

	public List<MapGateToken> slots = new List<MapGateToken>();
	
	private int numKeys;

	private MapLevelDot requiredLevel;

	public void UpdateUI(int keys){
		this.numKeys = keys;
		
		// Only the first three slots are touched, and missing or null slots are skipped. For
		// example, 2 keys light slots 0 and 1 and turn slot 2 off.
		for (int i = 0; i < 3; ++i) {
			if (i < this.slots.Count && this.slots[i] != null) {
				if (i < this.numKeys) {
					this.slots[i].SetOn();
				} else {
					this.slots[i].SetOff();
				}
			}
		}
		
		// The enabled pivot shows only between unlock and completion. The disabled object and the
		// walls are only ever hidden here.
		this.enabledPivot.SetActiveRecursively(GetIsUnlocked() && !GetIsComplete());
		if (GetIsUnlocked()){
			this.disabled.SetActiveRecursively(false);
			if (GetIsComplete()){
				this.walls.SetActiveRecursively(false);
			}
		}
	}

	[Instantiator.ReadOnlyProperty]
	public int GateId {
		get {
			int gateId;
			// A name that is not an integer gives -1.
			if (!int.TryParse(Instantiator.name, out gateId)) {
				gateId = -1;
			}
			return gateId;
		}
	}
	
	public bool GetIsUnlocked(){
		if (requiredLevel != null){
			return requiredLevel.GetIsComplete();
		}
		// Without a required level the gate never unlocks.
		return false;
	}
	
	public bool GetIsComplete(){
		return numKeys >= 3;
	}
	
	public int NumKeys {
		get {
			return numKeys;
		}
	}
	
	public override void HandleDrawGizmo() {
		base.HandleDrawGizmo();
		if (requiredLevel != null) {
			Gizmos.color = Color.green;
			Gizmos.DrawLine(requiredLevel.Instantiator.transform.position, Instantiator.transform.position);
			Gizmos.color = Color.white;
		}
	}
	
	[Instantiator.SerializeProperty]
	public MapLevelDot RequiredLevel {
		get {
			return requiredLevel;
		}
		set {
			requiredLevel = value;
		}
	}
}
