/*
 * Moves the game camera in LateUpdate to follow the player. The chosen follow mode smooths
 * position, depth and orthographic size, x is kept inside the scene width, and shake plus
 * temporary position or offset overrides are layered on top. It also keeps a parallax backdrop:
 * four theme prefabs are instantiated inactive under a root, then picked at random and stacked
 * upward as the camera climbs, with at most two active at once. Awake stores the starting size and
 * offset, Start loads the backdrops and calls OnEnable to reset state, and until a player is set
 * LateUpdate only moves the backdrop.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class GameCamera : MonoBehaviour {
	public enum FollowMode
	{
		None,
		FollowPlayer,
		FollowAchievedHeightSoft,
		FollowAchievedHeightHard,
		FollowFall,
	}
	
	public float targetOrthoSize = 6;
	
	public float minDistance= 10;
	public float maxDistance = 20;
	public float minSpeed = 5;
	public float maxSpeed = 10;
	
	public Vector3 offset = new Vector3(0, 5, 0);
	public float offset2 = 0;
	public float followSpeed = 10;
	public Player player;
	
	public GameCamera.FollowMode followMode = GameCamera.FollowMode.FollowPlayer;
	
	/// <summary>
	/// Half the horizontal room the camera centre may travel; it is recomputed from the view width
	/// on every clamp.
	/// </summary>
	private float cameraWidthTravelLimit = 4.9f;
	/// <summary>
	/// Total scene width in world units that the view must stay inside.
	/// </summary>
	private float GAME_SCENE_WIDTH = 21.8f;
	
	private List<BackDropModule> backdropPrefabs;
	private List<BackDropModule> backdropInstances = new List<BackDropModule>();
	/// <summary>
	/// Slot 0 holds the newest (top) backdrop segment, and slot 1 the one below it.
	/// </summary>
	private BackDropModule[] activeBackdrops = new BackDropModule[2];

	Vector3 targetVelocity = Vector3.zero;
	/// <summary>
	/// The camera position and blend progress (0..1) captured by ChangeFollowMode; only FollowFall
	/// uses them.
	/// </summary>
	Vector3 posAtFollowModeChange;
	float followModeLerp;
	
	/// <summary>
	/// Local height inside the backdrop root where the next segment will be placed.
	/// </summary>
	float backdropHeight = 0.00f;
	Vector3 prevPos = Vector3.zero;
	/// <summary>
	/// The smoothed position before UpdatePosition applies shake and the custom overrides.
	/// </summary>
	public Vector3 currentPos = Vector3.zero;
	
	private Transform backdropRoot;
	private float orgOrthographicSize;
	private float orgTargetOrthoSize ;
	private Vector3 orgOffset;
	
	public float Shake { get; set; }
	public float ShakeFadeSpeed { get; set; }
	
	float aspect;
	
	void Awake() {
			
		orgOrthographicSize = camera.orthographicSize;	
		orgTargetOrthoSize = this.targetOrthoSize;
		orgOffset = this.offset;
	}
		
	void Start() {
		this.prevPos = transform.position;
		LoadBackdrops();
		// Set before calling OnEnable, which returns early until Start has run because the
		// backdrop root does not exist before then.
		this.hasStartBeenCalled = true;
		aspect = (float)Screen.width / (float)Screen.height;
        this.OnEnable();
	}

	public void UnloadBackdrops()
	{
		if( this.backdropRoot != null )
		{
			UnityEngine.Object.Destroy( this.backdropRoot.gameObject );
		}
		
		this.backdropRoot = null;
	}
	
	public void LoadBackdrops()
	{
		string theme = ThemeManager.ActiveTheme;
		
		// Destroys any previous root together with its instances, so a reload leaves no old
		// segments behind.
		UnloadBackdrops();
		
		this.backdropRoot = new GameObject("_BackdropRoot_").GetComponent<Transform>();
		
		backdropInstances.Clear();
		
		backdropPrefabs = new List<BackDropModule>();
		// Loads Backdrop1 to Backdrop4 from the active theme's resource folder. Each is
		// instantiated once, parented to the root and left inactive until chosen.
		backdropPrefabs.Add( UnityEngine.Resources.Load("BackdropPrefabs/" + theme + "/Backdrop1", typeof(BackDropModule)) as BackDropModule );
		backdropPrefabs.Add( UnityEngine.Resources.Load("BackdropPrefabs/" + theme + "/Backdrop2", typeof(BackDropModule)) as BackDropModule );
		backdropPrefabs.Add( UnityEngine.Resources.Load("BackdropPrefabs/" + theme + "/Backdrop3", typeof(BackDropModule)) as BackDropModule );
		backdropPrefabs.Add( UnityEngine.Resources.Load("BackdropPrefabs/" + theme + "/Backdrop4", typeof(BackDropModule)) as BackDropModule );
		
		foreach( BackDropModule bp in backdropPrefabs )
		{
			this.backdropInstances.Add( (BackDropModule)Instantiate(bp) );
			this.backdropInstances[this.backdropInstances.Count - 1].transform.parent = this.backdropRoot.transform;
			this.backdropInstances[this.backdropInstances.Count - 1].gameObject.SetActiveRecursively( false );
		}
		
		backdropPrefabs = null;
	}
	
	bool hasStartBeenCalled = false;
	
	void OnEnable()
	{
		if( !hasStartBeenCalled )
		{
			return;
		}

		// Clears the stack so the next UpdateBackdrop starts over at height zero with a fresh
		// segment.
		this.activeBackdrops[0] = null;
		this.activeBackdrops[1] = null;

	
		foreach( Transform child in this.backdropRoot) {			
			child.gameObject.SetActiveRecursively(false);
		}

		this.backdropRoot.transform.localPosition = Vector3.zero;
		this.backdropHeight = 0;
		ResetOrthoSize();
		this.offset = orgOffset;
		Shake = 0;
		ShakeFadeSpeed = 0;
				
		this.targetVelocity = Vector3.zero;		
		this.customOffsetAmount = 0;
		this.customPositionAmount = 0;
	}
	
	void OnDisable()
	{
		this.activeBackdrops[0] = null;
		this.activeBackdrops[1] = null;
		
		foreach (BackDropModule bdi in this.backdropInstances)
		{
			if( bdi != null )
			{
				bdi.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	public void ResetOrthoSize()
	{
		camera.orthographicSize = orgOrthographicSize;
		targetOrthoSize = orgTargetOrthoSize;
	}
	
	void LateUpdate() {

		//-- For the Menu Screen
		if (followMode == GameCamera.FollowMode.None || player == null) {
			UpdateBackdrop();
			return;
		}
		
		//-- For if the Post Game is shown and we're trying to show the games death position.

		if (followMode == GameCamera.FollowMode.FollowAchievedHeightHard) {
			UpdateFollowAchievedHeightHard();
			return;
		}
		//-- Normal Gameplay
		else {
				
			// Uses a fixed 0.1 s step outside play mode and the real-time delta during play.
			float delta = .1f;
			if (Application.isPlaying)
				delta = Director.Instance.DeltaRealTime;
			
			// Player speed in units per second comes from this frame's displacement and is
			// smoothed by moving halfway toward it each frame. InverseLerp maps it to 0..1 between
			// minSpeed and maxSpeed: with the defaults, a smoothed speed of 7.5 gives 0.5 and a
			// target distance of 15.
			Vector3 velocity = (player.transform.position - prevPos) * (1 / delta);
			prevPos = player.transform.position;
			
			targetVelocity = Vector3.Lerp(targetVelocity, velocity, 0.5f);
			float speed = Mathf.InverseLerp(minSpeed, maxSpeed, targetVelocity.magnitude);
			float targetDistance = Mathf.Lerp(minDistance, maxDistance, speed);
			
			if (camera.isOrthoGraphic) {
				// Eases the size toward targetOrthoSize by delta times followSpeed of the
				// remaining gap each frame.
				camera.orthographicSize += (targetOrthoSize - camera.orthographicSize) * delta * followSpeed;
			}
			
			Vector3 targetPos = Vector3.zero;
			if (followMode == GameCamera.FollowMode.FollowPlayer) {
				targetPos = player.transform.position + offset;
			} 

			else if (followMode == GameCamera.FollowMode.FollowAchievedHeightSoft) {
				// Takes the lower of the player's height plus offset and the best height plus
				// offset2. The camera therefore follows the player down but never rises past the
				// best-height cap.
				float newY = Mathf.Min(player.transform.position.y+offset.y, player.BestHeightInWorldPos + offset2);
				targetPos = new Vector3(player.transform.position.x, newY, 0);
			} 

			else if (followMode == GameCamera.FollowMode.FollowFall) {
				// Blends from where the camera stood at the mode change to the player over about
				// half a second, since followModeLerp grows by 2 per second, eased by SmoothStep
				// and keeping the current z. This mode writes transform.position directly,
				// bypassing currentPos, shake and the custom overrides.
				targetPos = player.transform.position;
				
				Vector3 pos = Vector3.Lerp(posAtFollowModeChange, new Vector3(targetPos.x, targetPos.y ,transform.position.z), Mathf.SmoothStep(0,1,followModeLerp)); 
				ClampToCameraWidth(ref pos);
				transform.position = pos;
				if( followModeLerp < 1f )
				{
					followModeLerp += Director.Instance.DeltaRealTime*2;
				}
			}
			
			if (followMode != GameCamera.FollowMode.FollowFall) {
				Vector3 newPos = currentPos;
				// Each axis closes a fraction of its gap per frame: x at 1.9 times the base rate,
				// y at the base rate and z at half, with z heading toward the speed-based target
				// distance. Example: delta 0.02 and followSpeed 10 close 38% of the x gap, 20% of
				// y and 10% of z.
				newPos.x += (targetPos.x - newPos.x) * delta * followSpeed * 1.9f;
				newPos.y += (targetPos.y - newPos.y) * delta * followSpeed;
				newPos.z += (targetDistance - newPos.z) * delta * followSpeed * .5f;
				
				// Keeps the camera no lower than y = 5.
				newPos.y = Mathf.Max(newPos.y, 5.0f);
				
				ClampToCameraWidth(ref newPos);
				currentPos = newPos;
				UpdatePosition();
			}
		}
		UpdateBackdrop();	
	}
	
	/// <summary>
	/// Uses the same smoothing as normal play, but targets the player's x and best height, and x
	/// moves at the base rate rather than 1.9 times it.
	/// </summary>
	public void UpdateFollowAchievedHeightHard() {
		float delta = Director.Instance.DeltaRealTime;
		Vector3 velocity = (player.transform.position - prevPos) * (1 / delta);
		prevPos = player.transform.position;
		
		targetVelocity = Vector3.Lerp(targetVelocity, velocity, 0.5f);
		float speed = Mathf.InverseLerp(minSpeed, maxSpeed, targetVelocity.magnitude);
		float targetDistance = Mathf.Lerp(minDistance, maxDistance, speed);
			
		if (camera.isOrthoGraphic) {
			camera.orthographicSize += (targetOrthoSize - camera.orthographicSize) * delta * followSpeed;
		}
			
		// The two-argument constructor leaves z at 0; only x and y are used below.
		Vector3 targetPos = new Vector3(player.transform.position.x, player.BestHeightInWorldPos);
		Vector3 newPos = currentPos;
		newPos.x += (targetPos.x - newPos.x) * delta * followSpeed;
		newPos.y += (targetPos.y - newPos.y) * delta * followSpeed;
		newPos.z += (targetDistance - newPos.z) * delta * followSpeed * .5f;
		
		ClampToCameraWidth( ref newPos );
		
		newPos.y = Mathf.Max(newPos.y, 5.0f);
		currentPos = newPos;
     	UpdatePosition();
	}
	
	private void UpdatePosition()
	{
		Vector3 finalPos;
		if (this.Shake > 0f)
		{
			// Shake jitters each axis by at most 0.05 times Shake, so under 0.05 units at Shake 1.
			// Shake then drops by ShakeFadeSpeed per second until it is no longer positive.
			float x = Mathf.Sin(this.Shake * 200f) * this.Shake * 0.05f;
			float y = Mathf.Cos((this.Shake + 1.5f) * 140f) * this.Shake * 0.05f;
			
			finalPos = this.currentPos + new Vector3(x, y, 0f);

            this.Shake -= Time.deltaTime * this.ShakeFadeSpeed;
		}
		else
		{
			finalPos = currentPos;
		}
		
		// A custom position pulls the result toward itself with a weight equal to its amount,
		// which decays by 1 per second. A single set fades out over one second, while
		// AnimateToPosition resets the weight to 1 every frame.
		if( this.customPositionAmount > 0 )
		{
			finalPos = Vector3.Lerp( finalPos, this.customPosition, Mathf.Clamp01(this.customPositionAmount) );
			this.customPositionAmount -= Time.deltaTime;
		}
		
		// The custom offset is added rather than blended, scaled by its decaying amount.
		if( this.customOffsetAmount > 0 )
		{
			finalPos += Vector3.Lerp( Vector3.zero, this.customOffset, Mathf.Clamp01(this.customOffsetAmount) );
			this.customOffsetAmount -= Time.deltaTime;
		}
		
		transform.position = finalPos;
	}
	
	
	public void SetPositionImmediately( Vector3 p )
	{
		this.ClampToCameraWidth( ref p );
		transform.position = p;
	}
	
	private void ClampToCameraWidth(ref Vector3 pos)
	{
		// View width is twice the ortho size times the screen aspect. Example: size 6 and aspect
		// 1.5 give a width of 18 and a travel limit of (21.8 - 18) / 2 = 1.9.
		float camWidth = camera.orthographicSize * 2 * aspect;
		this.cameraWidthTravelLimit = (this.GAME_SCENE_WIDTH - camWidth) / 2.0f;
		
		pos.x = Mathf.Clamp(pos.x, -cameraWidthTravelLimit, cameraWidthTravelLimit);
	}

	
	private BackDropModule GetNextBackdrop()
	{
		int randomIndex = Random.Range(0, this.backdropInstances.Count);
		
		// Avoids repeating the top segment by stepping to the next index; the pick may still match
		// the segment in slot 1.
		if( this.backdropInstances[randomIndex] == this.activeBackdrops[0] )
		{
			randomIndex = (randomIndex + 1) % this.backdropInstances.Count;
		}
	
		this.backdropInstances[randomIndex].gameObject.SetActiveRecursively(true);
		return this.backdropInstances[randomIndex];
	}
	
	private void AddBackdropSegment()
	{
		BackDropModule next = GetNextBackdrop();
		next.transform.parent = this.backdropRoot;
		next.transform.localPosition = Vector3.up * this.backdropHeight;
		this.backdropHeight += next.height;
		
		// Deactivates the segment two back unless it is the one being reused, so at most two stay
		// active.
		if( this.activeBackdrops[1] != null && next != this.activeBackdrops[1] )
		{
			this.activeBackdrops[1].gameObject.SetActiveRecursively(false);
		}
		
		this.activeBackdrops[1] = this.activeBackdrops[0];
		this.activeBackdrops[0] = next;
	}	
	
	private void UpdateBackdrop()
	{
		// The root follows the camera scaled by the parallax factor, lowered by 15 units, at the
		// backdrop layer's depth.
		float d = GameSettings.backDropParallaxFactor;
		
		float up = -15.0f;
		
		Vector3 pos = new Vector3(transform.position.x * d, transform.position.y * d + (0f + up), Layer.DepthFromLayer(Layer.Layers.Backdrop));
		this.backdropRoot.position = pos;
		
		// Adds a segment when none is active, or when the camera rises above the top segment's y
		// plus half its height.
		if( this.activeBackdrops[0] == null || 
			transform.position.y > this.activeBackdrops[0].transform.position.y+(this.activeBackdrops[0].height*.5f) )
		{
			AddBackdropSegment();
		}
	}
	
	public void Initialize(Player thePlayer) {
		this.player = thePlayer;
		// Snapping prevPos and currentPos to the player makes the first measured velocity zero.
		transform.position = player.transform.position;
		prevPos = transform.position;
		currentPos = prevPos;
		
		followMode = GameCamera.FollowMode.FollowAchievedHeightSoft;
	}
	
	public void ChangeFollowMode(GameCamera.FollowMode newMode) {
		followMode = newMode;
		// Records the start point and restarts the blend that FollowFall uses.
		posAtFollowModeChange = transform.position;
		followModeLerp = 0;
	}

	#region Camera tricks (position and rotation)
	Vector3 customPosition = new Vector3();
	float customPositionAmount = 0f;
	
	Vector3 customOffset = new Vector3();
	float customOffsetAmount = 0f;

	public Vector3 CustomPosition {
		get { return customPosition; }
		set
		{
			customPosition = value;
			// Setting either override restarts its weight at 1, and UpdatePosition fades it from
			// there.
			customPositionAmount = 1f;
		}
	}
	
	public Vector3 CustomOffset {
		get { return customOffset; }
		set
		{
			customOffset = value;
			customOffsetAmount = 1f;
		}
	}
	
	public IEnumerator AnimateToPosition(Vector3 fromPosition, Vector3 toPosition, float duration) {
		float progress = 0;
		// Progress advances before sampling, so the last frame samples the clamped end value. Each
		// frame also re-arms the override weight through the setter.
		while (progress <= duration) {
			progress += Time.deltaTime;
			this.CustomPosition = Vector3.Lerp(fromPosition, toPosition, Mathf.SmoothStep(0, 1, Mathf.Clamp01(progress/duration)));
			yield return null;
		}
	}

	public IEnumerator AnimateOffset(Vector3 fromOffset, Vector3 toOffset, float duration) {
		float progress = 0;
		while (progress <= duration) {
			progress += Time.deltaTime;
			this.CustomOffset = Vector3.Lerp(fromOffset, toOffset, Mathf.SmoothStep(0, 1, Mathf.Clamp01(progress/duration)));
			yield return null;
		}
	}
	
	#endregion

	public float height
	{
		// Reads Camera.main, which need not be this component's camera; the orthographic size is
		// half the view height.
		get {return Camera.main.orthographicSize;}
	}
}
