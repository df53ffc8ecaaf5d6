using UnityEngine;
using System.Reflection;
using System;

/// <summary>
/// This single script component is a convenient replacement for both of:
/// Game.cs and GameController.cs. First, this component will check 
/// for the existence of globally necessary game objects and its subcomponent
/// scripts: Game, GameCamera, and ModuleController.  Then it handles coordinating the
/// initialization and usage of these objects after the user starts playing.
/// 
/// Note that references to these objects are cached at the beginning of gameplay,
/// so objects should not be destroyed, or at least new objects should not be re/created
/// without calling an appropriate API like <see cref="GameController">GameController's
/// CreateSubObjectsIfNeeded</see>.  Also, it is important to not use the UnityEngine
/// GameObject.Find family of functions (FindHelper functions are okay).  These functions
/// find objects by name string, which can easily have typos/changed.  It could also bind
/// someone's name to how the code behaves - who will know who is the creator of the class
/// the next time this class is changed????  Finally, these functions use string hashes
/// for searching, and also are just inefficient because they itterate over all the objects
/// in the scene.
/// </summary>
public class GameEssientials : MonoBehaviour
{
	public ModuleController moduleController;
	public GameCamera gameCamera;
	public PowerupSpawner powerupSpawner;
	public GameObject MovingDeadlyTriggerPrefab;
	public FeverModeLogic FeverMode;
    /// <summary>
    /// These static accessors go through Instance and throw if no GameEssientials has woken yet.
    /// </summary>
    public static FoliageController FoliageController {
        get {
            return Instance.foliageController;
        }
    }

	public static GameHUD GameHUD {
		get {
			return Instance.gameHUD;
		}
	}

	public static GameCamera GameCamera {
		get {
			return Instance.gameCamera;
		}
    }

	public static Player Player {
		get {
			return Instance.player;
		}
	}

	public static GameEssientials Instance {
		get;
		private set;
	}

	public static ModuleController ModuleController {
		get {
			return Instance.moduleController;
		}
	}

	public static MovingDeadlyTrigger MovingDeadlyTrigger {
		get {
			return Instance.movingDeadlyTrigger;
		}
	}
	
	private GameHUD gameHUD;
	private Player player;

	public FoliageController foliageController;
	
	private bool hasStartBeenCalled = false;
	private string lastOutfitSkin;
	private string lastOutfitTop;
	private string lastOutfitFront;
	private MovingDeadlyTrigger movingDeadlyTrigger;
	
	public TutorialConfiguration tutorialConfig = new TutorialConfiguration ();
	
	void Awake ()
	{
		// The first instance to wake wins, and later instances never replace it.
		if (Instance == null) {
			Instance = this;
		}
		
		lastOutfitSkin = null;
		lastOutfitTop = null;
		lastOutfitFront = null;
	}
	
	public void Start() {
		// Share the start logic for both mobile and standalone Run scene.
		hasStartBeenCalled = true;
		// Unity calls OnEnable before Start, so the guard makes that first call do nothing. Start
		// then runs the same setup that every later re-enable runs.
		OnEnable();
	}
	
	public void CreateSubObjectsIfNeeded()
	{
		if (foliageController == null) {
			foliageController = new FoliageController();
		}
		CreateGameHUD();
		CreatePlayerBall ();
	}
	
	void OnEnable ()
	{
		if (!hasStartBeenCalled) {
			return;
		}
		
		// player must already exist here, so CreateSubObjectsIfNeeded has to run before Start.
		ConfigureInitialPlayerBall();
		
		GameEventManager.Instance.FireGameEvent(GameEventType.GamePlayStarted);
		
		// A null last value means no outfit has been recorded yet, so the first run never fires
		// the event.
		bool wearDifferentOutfit = (lastOutfitSkin != null
			&& Director.UserSettingsManager.SkinAccessoryItemID != lastOutfitSkin)
			|| (lastOutfitTop != null
			&& Director.UserSettingsManager.TopAccessoryItemID != lastOutfitTop)
			|| (lastOutfitFront != null
			&& Director.UserSettingsManager.FrontAccessoryItemID != lastOutfitFront);
		if (wearDifferentOutfit) {
			//we have a transition where we don't have the same outfit accessory on anymore
			//trigger the event
			GameEventManager.Instance.FireGameEvent(GameEventType.WearDifferentOutfit);
		}
		// The outfit is recorded after the comparison, so the next enable compares against this
		// one.
		lastOutfitSkin = Director.UserSettingsManager.SkinAccessoryItemID;
		lastOutfitTop = Director.UserSettingsManager.TopAccessoryItemID;
		lastOutfitFront = Director.UserSettingsManager.FrontAccessoryItemID;
		
		// Each enable creates a new trigger and OnDisable destroys it, so only one exists at a
		// time.
		CreateDeadlyTrigger();
	}
	
	void OnDisable()
	{
		if (movingDeadlyTrigger != null) {
			Destroy(movingDeadlyTrigger.gameObject);
		}
		movingDeadlyTrigger = null;
	}
	
	private void CreateGameHUD()
	{
		if (Game.Instance != null) {
			gameHUD = Game.Instance.gameHUD;
		}
		// The HUD is taken from Game when it has one. Otherwise it is loaded from Resources and
		// parented here.
		if (gameHUD == null) {
			var hudPrefab = Resources.Load("GameHUD");
			gameHUD = ((GameObject)Instantiate(hudPrefab)).GetComponent<GameHUD>();
			gameHUD.transform.parent = this.transform;
		}
	}

	private void CreatePlayerBall()
	{
	    if (Game.Instance != null) {
			player = Game.Instance.player;
		}
		
		if (player == null) {
			var prefab = Resources.Load("PlayerBall");
			player = ((GameObject)Instantiate(prefab)).GetComponent<Player>();
		}
	}
	
	
	private void ConfigureInitialPlayerBall()
	{
		PlayerStart ps = null;

		// The first PlayerStart found is used, including ones on inactive children. Which module
		// is searched first depends on the order FindSceneObjectsOfType returns.
		Module[] modules = (Module[]) FindSceneObjectsOfType(typeof(Module));

		foreach ( Module module in modules ) {

			PlayerStart[] playerStarts = module.GetComponentsInChildren<PlayerStart>(true);

			if( playerStarts.Length > 0 ) {
				ps = playerStarts[ 0 ];
				break;
			}
		}

		if (ps != null)
		{
			Vector3 pos = ps.transform.position;
			// z is forced to 0 so the player starts on the gameplay plane whatever depth the
			// marker has.
			pos.z = 0;
            player.transform.position = pos;
		} else {
            // This is the fallback position when no module has a PlayerStart.
            player.transform.position = new Vector3(0, 3, 0);
		}

		Instance.gameCamera.Initialize(player);
	}
	
	private void CreateDeadlyTrigger() {
		if (MovingDeadlyTrigger.IsDeadlyTriggerDisabled) {
			return;
		}
		
		GameObject mdlInstance = (GameObject) Instantiate(MovingDeadlyTriggerPrefab);
		mdlInstance.transform.parent = this.transform;
		// The trigger starts 10 units below this object.
		mdlInstance.transform.localPosition = new Vector3(0.0f, -10.0f, 0.0f);
		movingDeadlyTrigger = mdlInstance.GetComponent<MovingDeadlyTrigger>();
	}
	
	#region Subclasses
	
	[System.Serializable]
	public class TutorialConfiguration {
		public TutorialConfiguration() {
			// CurrentId starts at -1, which is outside any array index.
			CurrentId = -1;
		}

		public int CurrentId {
			get;
			set;
		}
		
		public View[] signs;
	}
	
	#endregion
}
