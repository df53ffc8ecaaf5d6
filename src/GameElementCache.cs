/*
 * Keeps one spawn pool named "GameElements", with a prefab pool for each known game element id,
 * and spawns, despawns and queries elements through it. Awake loads the name list and must run
 * before Load. Load fills the id-to-prefab dictionary, which every spawn and lookup reads. Several
 * helpers walk a prefab pool's spawned list to act on every live element of one type: despawning
 * those near a point, swapping platforms and thorns for other elements, or finding the nearest
 * platform.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;

public class GameElementCache : MonoBehaviour 
{
    GameElementCacheData data;
	/// <summary>
	/// Filled by CacheGameElements and stays null until Load runs.
	/// </summary>
	Dictionary<GameElementSettings.Id, GameObject> gameElementIdToPrefab;
	
	void Awake() {
		data = Resources.Load("GameElementCacheData") as GameElementCacheData;
	}
	
	public void Load() {
		CacheGameElements();		
	}
	
	public void DumpStats() {
    }
	
	/// <summary>
	/// Uses the dictionary indexer, so an id that has no cached prefab throws KeyNotFoundException.
	/// </summary>
	public GameElement Spawn(GameElementSettings.Id gameElementId, Vector3 pos) {
		Transform prefabTransform = GetPrefabForGameElementId(gameElementId);
		Transform instance = PoolManager.Pools["GameElements"].SpawnForceActiveRecursively(prefabTransform, pos, Quaternion.identity);
		if (instance != null) {
			return instance.gameObject.GetComponent<GameElement>();
		}
		return null;
	}

	public GameElement Spawn(GameElementSettings.Id gameElementId, SerializedGameElement serializedGameElement, Vector3 newPos)
	{
		// Unlike the other overload, this one returns null for an uncached id instead of throwing.
		if (gameElementIdToPrefab.ContainsKey(gameElementId)) {
			PrefabPool prefabPool = GetPrefabPoolForGameElementId(gameElementId);
			if (prefabPool == null) {
				return null;
			}
			GameObject prefabGo = prefabPool.prefab.gameObject;
			Transform instance = PoolManager.Pools["GameElements"].SpawnForceActiveRecursively(
				prefabGo.transform, serializedGameElement.Position + newPos, serializedGameElement.Rotation);
			if (instance != null) {
				GameElement element = instance.gameObject.GetComponent<GameElement>();
				// If the spawned object has no GameElement, this returns null and skips applying
				// the serialized settings.
				if (element == null) {
					return element;
				}
				element.UpdateFromSerializedGameElement(serializedGameElement);
				return element;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Only pooled instances are despawned here; GameElement.Despawn deactivates unpooled ones
	/// itself.
	/// </summary>
	public void Despawn(GameElement instance) {
		if (instance.IsSpawned) {
			PoolManager.Pools["GameElements"].Despawn(instance.transform);
		}
	}
	
	public Transform GetPrefabForGameElementId(GameElementSettings.Id gameElementId) {
		return gameElementIdToPrefab[gameElementId].transform;
	}
	
	public PrefabPool GetPrefabPoolForGameElementId(GameElementSettings.Id gameElementId) {
		return PoolManager.Pools["GameElements"].GetPrefabPool(GetPrefabForGameElementId(gameElementId));
	}
	
	public void DespawnAllGameElements() {
		PoolManager.Pools["GameElements"].DespawnAll();	
	}
	
	/// <summary>
	/// This function does a hard-coded check.  It's not very clean,
	/// but didn't want to introduce any unnecessary intermediate objects
	/// in the common case where we don't use this function at all...
	/// </summary>
	public void RemoveElementsWithinRadius(GameElementSettings.Id gameElementId, Vector3 center, float radius, GameEventType eventToSend) {
		// The radius is squared so it can be compared with sqrMagnitude without a square root. For
		// example, radius 3 becomes 9, and an offset of (2,2,0) gives 8, which is inside. The z
		// offset counts toward the distance.
		radius *= radius;
		BetterList<Transform> spawned = GetPrefabPoolForGameElementId(gameElementId).spawned;
		int despawnCount = 0;
		foreach (Transform t in spawned) {
			if ((t.position - center).sqrMagnitude < radius) {
				Despawn(t.GetComponent<GameElement>());
				Director.PrefabCache.SpawnPuff(t.transform.position);
				++despawnCount;
			}
		}
		// Fires one event carrying the number removed, rather than one event per element.
		if (despawnCount > 0) {
			GameEventManager.Instance.FireGameEvent(eventToSend, despawnCount, false);
		}
	}
	
	/// <summary>
	/// Plain platforms fire no event per replacement; breakable and deadly platforms fire their
	/// landing events. Thorns become stars at the same pose. Live stompable critters are stomped at
	/// a point shifted sideways by -1, 0 or 1 unit, since the integer Random.Range excludes 2.
	/// </summary>
	public void ReplacePlatformsWithBumpers() {
		ReplacePlatformsWithBumpers(GameElementSettings.Id.Platform);
		ReplacePlatformsWithBumpers(GameElementSettings.Id.PlatformBreakable, GameEventType.LandOnBreakablePlatform);
		ReplacePlatformsWithBumpers(GameElementSettings.Id.PlatformDeadly, GameEventType.LandOnDeadlyPlatform);
		
		// Until GameElementCache handles drawing gizmos, replace thorns with stars.
		BetterList<Transform> thorns = GetPrefabPoolForGameElementId(GameElementSettings.Id.Thorn).spawned;
		Transform star = GetPrefabForGameElementId(GameElementSettings.Id.Star);
		foreach (Transform t in thorns) {
			PoolManager.Pools["GameElements"].SpawnForceActiveRecursively(star, t.position, t.rotation);
			Despawn(t.GetComponent<GameElement>());
		}

		BetterList<Transform> normalCritters = GetPrefabPoolForGameElementId(GameElementSettings.Id.StompableCritter).spawned;
		foreach(var critter in normalCritters) {
    		var stomp = critter.gameObject.GetComponentInChildren<StompableCritter>();
    		//see if we are able to stomp the critter
            if (stomp.Stomp(critter.position + Vector3.left * UnityEngine.Random.Range(-1,2), false)) {
                //critter was stomped, simulate a smack to kill it
                Player.Instance.DoSmack(stomp.transform);
            }
		}

	}
	
	private void ReplacePlatformsWithBumpers(GameElementSettings.Id platformId) {
		// Casting -1 to the enum marks "no event"; the check below compares against it.
		ReplacePlatformsWithBumpers(platformId, (GameEventType)(-1));
	}
	
	private void ReplacePlatformsWithBumpers(GameElementSettings.Id platformId, GameEventType eventToFireForEach) {
		
		BetterList<Transform> normalPlatforms = GetPrefabPoolForGameElementId(platformId).spawned;
		Transform bumper = GetPrefabForGameElementId(GameElementSettings.Id.Bumper);
		foreach (Transform t in normalPlatforms) {
			PoolManager.Pools["GameElements"].SpawnForceActiveRecursively(
					bumper, t.position + GameSettings.bumperReplacePlatformOffset, t.rotation);
			Despawn(t.GetComponent<GameElement>());
			if (Player.Instance != null) {
				Player.Instance.SpawnMushroomEffect(t.position);
			}
			if (eventToFireForEach != (GameEventType)(-1)) {
				GameEventManager.Instance.FireGameEvent(eventToFireForEach);
			}
		}
	}
	
	public Transform FindNearestPlatform(Vector3 worldPosition) {
		BetterList<Transform> normalPlatforms = GetPrefabPoolForGameElementId(GameElementSettings.Id.Platform).spawned;
		// Starting at float.MaxValue lets the first platform always win. The result is null when
		// no platform is spawned.
		float nearestPlatformDistance = float.MaxValue;
		Transform nearestPlatform = null;
		foreach (Transform t in normalPlatforms) {
			Vector3 pos = worldPosition - t.position;
			pos.z = 0; // we only care about lateral distance
			float distance = pos.sqrMagnitude;
			if (distance < nearestPlatformDistance) {
				nearestPlatform = t;
				nearestPlatformDistance = distance;
			}
		}

		return nearestPlatform;
	}
	
	private UnityEngine.Object TimedResourcesLoad(string path) {
		return Resources.Load(path);
	}
	
	private void TimedCreatePrefabPool(PrefabPool prefabPool, SpawnPool spawnPool) {
		spawnPool.CreatePrefabPool(prefabPool);
	}
	
	/// <summary>
	/// Walks the pool object's direct children and destroys each child's instance. LoadGameElements
	/// rebuilds them, leaving each one inactive.
	/// </summary>
	public void UnloadGameElements() {
		SpawnPool spawnPool = PoolManager.Pools["GameElements"];
	    foreach(Transform child in spawnPool.gameObject.transform) {
			var ge = child.GetComponent<GameElement>();
			ge.DestroyInstance();
	    }
	}
	
	public void LoadGameElements() {
		SpawnPool spawnPool = PoolManager.Pools["GameElements"];
	    foreach(Transform child in spawnPool.gameObject.transform) {
			var ge = child.GetComponent<GameElement>();
			ge.CreateInstance();
			ge.gameObject.SetActive(false);
	    }
	}
	
	private void CacheGameElements() {
		// Keys are compared with IdTypeComparer instead of the default enum comparer.
		gameElementIdToPrefab = new Dictionary<GameElementSettings.Id, GameObject>(GameElementSettings.IdTypeComparer.Instance);
		
		//remember that the pools where not created in the editor. so we need to create them right now.
	    PoolManager.Pools.Create("GameElements", gameObject);
		
		//load the pool prefabs according to the cached list of element names.
		foreach(string gameObjectName in data.gameElements) {
			
			// Prefabs are loaded from Resources under GameElementPrefabs by their listed name; a
			// name that does not load is skipped.
			string path = "GameElementPrefabs/" + gameObjectName;
			var go = TimedResourcesLoad(path) as GameObject;
			if (go == null) {
	    		continue;
	    	}
	    	
	    	int preloadAmount = 0;
	    	
			GameElementSettings.Id gameElementId;
			// A name with no id mapping gets no prefab pool and no dictionary entry, because all
			// the setup sits in the else branch.
			if (!GameElementSettings.TypeIdToId.TryGetValue(gameObjectName, out gameElementId)) {
				gameElementId = GameElementSettings.Id.Unknown;
			} else {
				// A failed TryGetValue leaves preloadAmount at 0.
				if (!GameElementSettings.PreloadAmounts.TryGetValue(gameElementId, out preloadAmount)) {
					// Missing entry in PRELOAD_AMOUNTS means don't preload this game element type.
					// Needed for some uncommon game elements like upgrade letters.
				}
		    	PrefabPool prefabPool = new PrefabPool(go.transform);
		    	
		    	prefabPool.preloadAmount = preloadAmount;
		    	prefabPool.preloadTime = false;
		    	// Despawned instances are kept in the pool rather than culled.
		    	prefabPool.cullDespawned = false;
		    	
		    	TimedCreatePrefabPool(prefabPool, PoolManager.Pools["GameElements"]);
		    	
				// Each id may map from only one listed name. A second name with the same id makes
				// Add throw ArgumentException, after that name's pool has already been created.
				gameElementIdToPrefab.Add(gameElementId, go);
			}
		}
	}
}
