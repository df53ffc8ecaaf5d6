using UnityEngine;

[ExecuteInEditMode]
public class GameElement : Instantiator
{
	[HideInInspector]
	[SerializeField]
	private string typeId = null;
	
	[HideInInspector]
	[SerializeField]
	private bool mirror = false;

	private bool isSpawned = false;
	private GameElementSettings.Id cachedId;

	// Use this for initialization
	protected override void Awake()
	{
		// If typeId is null, that means it was dragged into the scene.  Define the typeId based on
		// the name of the prefab it is currently an instance of.
		if (string.IsNullOrEmpty(typeId)) {
			if (prefab != null) {
				typeId = prefab.name;
			} else {
				typeId = gameObject.name;
			}
		}

		// A typeId that is not in the table maps to Id.Unknown instead of failing.
		if (!GameElementSettings.TypeIdToId.TryGetValue(typeId, out cachedId)) {
			cachedId = GameElementSettings.Id.Unknown;
		}

		base.Awake();

		// There's currently a bug where the instantiator shares the cached text.  Clear this as a workaround.
		jsonString = string.Empty;
	}
	
	/// <summary>
	/// The pool calls this on spawn and OnDespawned on despawn. isSpawned therefore tells whether
	/// the pool owns this object.
	/// </summary>
	void OnSpawned() {
		isSpawned = true;
	}
	
	void OnDespawned() {
		isSpawned = false;
	}
	
	public override void CreateInstance()
	{
		if (typeId != null) {
			// When a typeId is present, the prefab is reloaded from it, so the type id wins over
			// any prefab assigned before.
			prefab = GameElementSettings.LoadSystemPrefab(typeId);
		}
		base.CreateInstance();
		
		AdjustInstancePositionForLayerAndSorting();

		// Disable updating UI widgets on start. For performance.
		if( Application.isPlaying ) {
			UIWidget[] rects = instance.GetComponentsInChildren<UIWidget>(true);
			foreach( UIWidget current in rects ) {
				current.disabledUpdateAtRuntime = true;
			}
		}

		if( GameElementInstanceTraits != null && GameElementInstanceTraits.canMirror ) {
			GameElementInstanceTraits.UpdateMirror(mirror);
		}
		
		// The object is renamed after its type, so the hierarchy shows what each element is.
		name = typeId != null ? typeId : "Unknown";
	}
	
	private void AdjustInstancePositionForLayerAndSorting() {
		if (GameElementInstanceTraits != null) {
			// Each sorting step adds -0.1 to the layer depth. For example, sorting 3 shifts the
			// instance a further 0.3 toward negative z.
			float depthFromLayer = Layer.DepthFromLayer(GameElementInstanceTraits.layer)
				+ -0.1f * GameElementInstanceTraits.sorting;
			
			// Move object itself
			Vector3 oldPos = instance.transform.position;
			oldPos.z += depthFromLayer;
			instance.transform.position = oldPos;
			
			// Move colliders
			BoxCollider[] boxes = instance.GetComponentsInChildren<BoxCollider>(true);
			foreach (BoxCollider b in boxes) {
				Vector3 p = b.center;
				// Collider centers, and the spline positions below, move by the opposite amount so
				// they keep their original depth while the instance moves.
				p.z -= depthFromLayer;
				b.center = p;
			}
			SphereCollider[] spheres = instance.GetComponentsInChildren<SphereCollider>(true);
			foreach (SphereCollider s in spheres) {
				Vector3 p = s.center;
				p.z -= depthFromLayer;
				s.center = p;
			}
			
			// Move splines
			Spline[] splines = instance.GetComponentsInChildren<Spline>(true);
			foreach (Spline s in splines) {
				Vector3 p = s.transform.position;
				p.z -= depthFromLayer;
				s.transform.position = p;
			}
		}
	}

	protected override void Update()
	{
		base.Update();

		// Removal runs only in play mode. Elements whose traits opt out are never removed here,
		// and elements without traits are removed.
		if (!Application.isPlaying || !AutoRemovesOnKillTrigger || GameEssientials.Instance == null) {
			return;
		}

		var kill = GameEssientials.ModuleController.killTrigger.transform;
		// This is the top edge of the kill trigger. For example, a trigger at y = -10 with a y
		// scale of 4 gives -8. Elements whose pivot is below that are removed.
		float triggerY = kill.position.y + kill.localScale.y * 0.5f;
		if (triggerY > transform.position.y) {
			// don't send eogameevent or register a hit
			if (GameElementInstanceTraits != null)
				GameElementInstanceTraits.DespawnedByKillTrigger();
			Despawn();
		}
	}
	
	public void Despawn() {
		// Pooled instances go back to the pool. Elements placed outside the pool are only
		// deactivated.
		if (isSpawned) {
			Director.GameElementCache.Despawn(this);
		} else {
			gameObject.SetActiveRecursively(false);
		}
	}
	
	public void UpdateFromSerializedGameElement(SerializedGameElement serializedGameElement)
	{
		Mirror = serializedGameElement.mirror;
		ApplyParameters(serializedGameElement.JsonTable);
	}
	
	/// <summary>
	/// Returns the string id of this game element
	/// </summary>
	public string TypeId {
		get {
			return typeId;
		}
		set {
		}
	}
	
	public GameElementSettings.Id Id {
		get {
			return cachedId;
		}
	}

	public bool Mirror {
		get {
			return mirror;
		}
		set {
			// Returning early on an unchanged value avoids a repeated UpdateMirror call.
			if (mirror == value) {
				return;
			}

			mirror = value;
			if (GameElementInstanceTraits != null && GameElementInstanceTraits.canMirror) {
				GameElementInstanceTraits.UpdateMirror(mirror);
			}
		}
	}

	public GameElementTraits GameElementInstanceTraits {
		get {
			return InstanceTraits as GameElementTraits;
		}
	}

	public bool IsSpawned {
		get {
			return isSpawned;
		}
	}
	
	public bool AutoRemovesOnKillTrigger {
		get {
			return GameElementInstanceTraits == null || GameElementInstanceTraits.autoRemoveOnKillTrigger;
		}
	}
}
