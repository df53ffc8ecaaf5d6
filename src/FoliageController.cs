/*
 * Stacks foliage segments upward from the director's cache as the game camera climbs. GameStarted
 * clears the stack and places a start segment at height zero. After that, each Update places one
 * more segment on top once the camera gets near the top, and deactivates the segment two places
 * below the new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoliageController {

	FoliageSegment currentSegment;
	FoliageSegment prevSegment;
	float currentY;

	public FoliageController() {}
	
	/// <summary>
	/// Starts at a random index and walks forward, wrapping, until it finds an inactive segment.
	/// With 4 segments, a start of 2, and segments 2 and 3 active, it returns 0. If every segment
	/// is active, the walk returns to the start index and gives back that active segment.
	/// </summary>
	private FoliageSegment FindAvailableSegment() {
		List<FoliageSegment> list = Director.FoliageCache.Segments;
		
		int random = Random.Range(0, list.Count);
		int wrappedR = random;
		
		FoliageSegment fs = list[random];
		while (fs.gameObject.active) {
			random = (random + 1) % list.Count;
			fs = list[random];
			
			if (random == wrappedR) {
				break;
			}
		}
		return fs;
	}

	private FoliageSegment FindStartSegment() {
		List<FoliageSegment> list = Director.FoliageCache.StartSegments;
		if (list.Count == 0) {
			return null;
		}

		return list[Random.Range(0, list.Count)];
	}
	
	private void GetNextSegment() {
		if (prevSegment != null) {
			prevSegment.gameObject.SetActiveRecursively(false);
		}
		prevSegment = currentSegment;
		// A null current segment means this is the first placement after GameStarted, so a start
		// segment is used.
		if (currentSegment == null) {
			currentSegment = FindStartSegment();
		} else {
			currentSegment = FindAvailableSegment();
		}
		
		currentSegment.transform.position = new Vector3(0.0f, currentY, 0.0f);
		currentSegment.gameObject.SetActiveRecursively(true);
		currentSegment.SendMessage("Appear", SendMessageOptions.DontRequireReceiver);
		// The next segment is placed where this one ends.
		currentY += currentSegment.height;
	}

	public void GameStarted() {
		Director.FoliageCache.DeactivateAll();
		prevSegment = null;
		currentSegment = null;
		currentY = 0.0f;
		GetNextSegment();
	}
	
	public void Update() {
		// A new segment is added once the camera is within 15 units of the stack top.
		if (GameEssientials.Instance.gameCamera.transform.position.y + 15 > currentY) {
			GetNextSegment();
		}
	}
}
