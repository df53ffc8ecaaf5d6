/*
 * Instantiates the foliage segment prefabs listed for the active theme, parents them inactive
 * under one root object, and sorts them into start and regular lists. Load always begins with
 * Unload, so a reload destroys the previous instances and empties both lists before refilling
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoliageCache {
	
	private Transform root;

	public List<FoliageSegment> Segments { get; private set; }
	public List<FoliageSegment> StartSegments { get; private set; }
	
	public FoliageCache() {}
	
	public void Load() {
		Unload();
		
		if (root == null) {
			root = new GameObject("_FoliageRoot_").transform;
		}

		if (Segments == null) {
			Segments = new List<FoliageSegment>();
		}

		if (StartSegments == null) {
			StartSegments = new List<FoliageSegment>();
		}

		// The path depends on ThemeManager.ActiveTheme, so a theme change only takes effect on the
		// next Load.
		string path = "FoliagePrefabs/" + ThemeManager.ActiveTheme + "/Prefabs";
		var list = Resources.Load(path, typeof(PrefabList)) as PrefabList;
		
		foreach (var prefab in list.prefabs) {
			if (prefab == null) {
				continue;
			}
			
			var go = Object.Instantiate(prefab) as Transform;
			FoliageSegment segment = go.GetComponent<FoliageSegment>();
			segment.transform.parent = root;
			segment.gameObject.SetActiveRecursively(false);

			if (segment.isStartModule) {
				StartSegments.Add(segment);
			} else {
				Segments.Add(segment);
			}
		}
	}
	
	public void Unload() {
		if (root != null) {
			Object.Destroy(root.gameObject);
			root = null;
		}
		
		if (Segments != null) {
			Segments.Clear();
		}

		if (StartSegments != null) {
			StartSegments.Clear();
		}
	}
	
	public void DeactivateAll() {
		// Walks only the direct children of the root that Load created.
		foreach (Transform t in root) {
			t.gameObject.SetActiveRecursively(false);
		}
	}
}
