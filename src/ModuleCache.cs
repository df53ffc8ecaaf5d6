using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModuleCache : MonoBehaviour {
    /// <summary>
    /// State for one of the four ring slots, reset and reused rather than recreated.
    /// </summary>
    public class LoadedModuleInfo {
        public SerializedModule module;                                             // The serialized module the generated game elements came from.
        public bool isModuleOwner;                                                   // True iff this module is the instantiated version of module.
        public Vector3 modulePos = Vector3.zero;                                     // The world position the game elements generate their local positions from.
        public int nextElementIdxToSpawn = 0;                                        // The index of the next serialized gameElement we should instantiate.
        public int moduleRank;                                                       // The module's rank / group
        public int moduleIndex;                                                      // The index inside the module's rank / group
        public BetterList<GameElement> gameElements = new BetterList<GameElement>(); // The instantiated gameElements from the serialized elements.
    }

    public const int BREATHER_MODULE_RANK = 99;
    public const int TUTORIAL_MODULE_RANK = 98;
    private ModuleCacheData data;
    private Dictionary<int, SerializedModule> serializedModulesByIdentifier;
    /// <summary>
    /// Awake fills every slot, so entries are never null; an empty slot has module == null.
    /// </summary>
    private LoadedModuleInfo[] spawnedModules = new LoadedModuleInfo[4];
    private GameObject[] cliffs = new GameObject[4];
    private int currentModuleIdx = 0;
    private bool isLoading = false;

    /**
     *  Allows us to inject SerializedGameElements before they're instantiated
     *  Useful for tweaking recipient GameElement types from the editor.
     */
    public delegate void SpawnHandler(SerializedGameElement serializedGameElement, out GameElementSettings.Id wantedGameElementName, ref Vector3 newPos);
    public SpawnHandler OnWillSpawn = null;
    private class LoadTime {
        public float batchedTotal = 0;
        public float serializedGameElementsTotal = 0;
    }

    public static int LoadAsyncYieldCount = 3;
    void Awake() {
        data = Resources.Load("ModuleCacheData") as ModuleCacheData;
        for (int i = 0; i < spawnedModules.Length; ++i) {
            spawnedModules[i] = new LoadedModuleInfo();
        }
    }

    public void UnloadCliffs() {
        for (int i = 0; i < cliffs.Length; ++i) {
            if (cliffs[i] != null) {
                UnityEngine.Object.Destroy(cliffs[i].gameObject);
                cliffs[i] = null;
            }
        }
    }

    public void LoadCliffs() {
        GameObject cliffPrefab = GameElementSettings.LoadSystemPrefab("Cliff", true);
        for (int i = 0; i < cliffs.Length; ++i) {
            cliffs[i] = Instantiate(cliffPrefab) as GameObject;
            cliffs[i].transform.parent = this.gameObject.transform;
            if (Application.isPlaying) {
                //When the game is running, we don't want panels (i.e. UIWidget uiStyleUvRemappers) to call UpdateUVGeometryAtRuntime on every update, 
                //as they're static. Even if they're repooled locally, their dimensions/position/etc will never change.
                UIWidget[] i_widgets = cliffs[i].GetComponentsInChildren<UIWidget>(true); //"includeInactive" so if they're init'ed as inactive, we still catch/update them.
                foreach (UIWidget iw in i_widgets) { iw.disabledUpdateAtRuntime = true; }
            }
        }
    }


    /**
     *  Spawns a module into the. Does not instantiate any game elements.
     */
    private void SpawnModule(LoadedModuleInfo moduleInfo, int rank, int moduleIndex, Vector3 newPos) {
        int moduleID = GetModuleIdentifier(rank, moduleIndex);
        SerializedModule module = serializedModulesByIdentifier[moduleID];

        moduleInfo.module = module; // Always reference the module we're using

        // Several slots can reference the same SerializedModule asset. Only the first one to load
        // owns its Position and Active state. Later duplicates just spawn elements at their own
        // modulePos.
        if (!module.Active) {
            // This is now the module, set as active as well as module position
            moduleInfo.module.Position = newPos;
            moduleInfo.module.Active = true;
            moduleInfo.isModuleOwner = true;
        }
        else {
            // If there was already an active module like this one, fine, all we need to do is spawn the game elements.
            // make sure that we're NOT the only module owner when we go to disable it.
            moduleInfo.isModuleOwner = false;
        }

        moduleInfo.modulePos = newPos;
        moduleInfo.moduleRank = rank;
        moduleInfo.moduleIndex = moduleIndex;
    }

    private void SpawnGameElement(LoadedModuleInfo moduleInfo, SerializedGameElement serializedGameElement, Vector3 newPos) {
        GameElementSettings.Id wantedGameElementName = serializedGameElement.gameElementId;

        // We may wish to provide a new spawn name or position
        if (OnWillSpawn != null) {
            // The handler must assign the id, which is an out parameter. Setting it to NULL
            // suppresses the spawn, and the position can be moved through ref.
            OnWillSpawn(serializedGameElement, out wantedGameElementName, ref newPos);
        }

        if (wantedGameElementName != GameElementSettings.Id.NULL) {
            GameElement spawned = Director.GameElementCache.Spawn(wantedGameElementName, serializedGameElement, newPos);
            moduleInfo.gameElements.Add(spawned);
        }
    }

    private void FinishNextModuleLoaded() {
        // Advancing the ring makes the slot just filled the current one. The next slot then holds
        // the oldest module, which is despawned below. For example, current 1 loads into slot 2,
        // current becomes 2, and slot 3 is released. Three modules stay loaded once that despawn
        // finishes.
        currentModuleIdx = ((++currentModuleIdx) % spawnedModules.Length);

        // Begin the despawn process for our previous neighbour.
        if (ScheduledForDespawnModuleInfo.module != null) {
            StartCoroutine(DespawnModule(ScheduledForDespawnModuleInfo));
        }
    }

    public void LoadNextModuleImmediate(int rank, int moduleIndex, Vector3 newPos) {
        // Don't allow any more loads (returns to our current module, above the currently loading module)
        if (ScheduledForDespawnModuleInfo.module != null) { return; }

        SpawnModule(ScheduledForDespawnModuleInfo, rank, moduleIndex, newPos);
        // Game elements are going to be spawned via an update-watching process
        // in order to handle the variable pacing of their generation

        FinishNextModuleLoaded();
    }

    public void LoadNextModuleAsync(int rank, int moduleIndex, Vector3 newPos) {
        StartCoroutine(LoadNextModuleAsyncInternal(rank, moduleIndex, newPos));
    }

    private IEnumerator LoadNextModuleAsyncInternal(int rank, int moduleIndex, Vector3 newPos) {
        isLoading = true;
        // Don't allow any more loads (returns to our current module, above the currently loading module)
        while (ScheduledForDespawnModuleInfo.module != null) {
            yield return null;
        }
        SpawnModule(ScheduledForDespawnModuleInfo, rank, moduleIndex, newPos);
        // Game elements are going to be spawned via an in-view watcher
        // in order to distribute batches over time, this provides a non-blocking flow.
        FinishNextModuleLoaded();
        Director.GameElementCache.DumpStats();
        isLoading = false;
    }

    // We go through all the game elements in the loaded modules, spawning any which are within a certain view.
    public void SpawnGameElementsInView() {
        if (GameEssientials.Instance != null && GameEssientials.Instance.gameObject.active) {
            float bottomOfView = GameEssientials.Instance.gameCamera.transform.position.y - 15;
            float topOfView = GameEssientials.Instance.gameCamera.transform.position.y + 15;

            for (int i = 0; i < spawnedModules.Length; ++i) {
                LoadedModuleInfo moduleInfo = spawnedModules[i];
                if (moduleInfo.module != null) {
                    Vector3 modulePos = moduleInfo.modulePos;
                    float h = moduleInfo.module.height;
                    // The module spans modulePos.y to modulePos.y + height, and the view is camera
                    // y ±15. With the camera at 100 the view is 85..115, so a module at 110 with
                    // height 40 overlaps it.
                    if (!(bottomOfView > (modulePos.y + h) || modulePos.y > topOfView)) {

                        SerializedModule m = serializedModulesByIdentifier[GetModuleIdentifier(moduleInfo.moduleRank, moduleInfo.moduleIndex)];
                        // Assumes serialized elements are ordered by rising y. The first element
                        // above the view stops the scan, and nextElementIdxToSpawn resumes from
                        // there next frame. Elements below the view are spawned too, since only
                        // the top edge is tested.
                        for (int b = moduleInfo.nextElementIdxToSpawn; b < m.serializedGameElements.Count; ++b) {
                            SerializedGameElement e = m.serializedGameElements[b];

                            if ((modulePos.y + e.posAndRot.y) <= topOfView) {
                                // spawn this one!
                                SpawnGameElement(moduleInfo, e, modulePos);
                                // Advances even when OnWillSpawn suppressed the element, so a
                                // suppressed element is never retried.
                                moduleInfo.nextElementIdxToSpawn = (b + 1);
                            }
                            else {
                                // more elements to check, but go to next module
                                break;
                            }
                        }
                    }
                }
            }

            // Runs after this frame's spawns so newly spawned platforms are replaced too.
            if (Player.Instance.allBounceLogic.IsActive) {
                Director.GameElementCache.ReplacePlatformsWithBumpers();
            }
        }
    }

    void AdjustCliffsForView() {
        if (GameEssientials.Instance != null && GameEssientials.Instance.gameObject.active) {
            Vector3 camPos = GameEssientials.Instance.gameCamera.transform.position;
            float startZ = Layer.DepthFromLayer(Layer.Layers.GameElements) + 3.5f;
            // Used as x scale: the cliffs are mirrored when the camera is at or left of x 0, and
            // then placed at x -9 instead of 9.
            float leftX = (camPos.x <= 0 ? -1 : 1);
            float rightX = (camPos.x <= 0 ? -9 : 9);
            // Snaps to the 8-unit cliff grid. For camera y 37, 37/8 rounds to 5, giving 40. With 4
            // cliffs nextY starts at 40 - 16 + 4 = 28, and cliffs sit at 28, 36, 44 and 52.
            int startYCliff = ((int)Mathf.Round(camPos.y / 8)) * 8;
            float nextY = startYCliff - (8 * (cliffs.Length / 2)) + 4;

            foreach (GameObject cliff in cliffs) {
                cliff.transform.position = new Vector3(rightX, nextY, startZ);
                cliff.transform.localScale = new Vector3(leftX, 1, 1);

                nextY += 8;
            }
        }
    }

    /// <summary>
    /// Spawning runs before the cliff move, both from the same camera position.
    /// </summary>
    public void Update() {
        SpawnGameElementsInView();
        AdjustCliffsForView();
    }

    void OnDrawGizmos() {
        if (GameEssientials.Instance) {
            // NOTE these are slightly lagging to the left and right of the screen
            float bottomOfView = GameEssientials.Instance.gameCamera.transform.position.y - 15;
            float topOfView = GameEssientials.Instance.gameCamera.transform.position.y + 15;

            UnityEngine.Gizmos.color = Color.red;
            UnityEngine.Gizmos.DrawLine(new Vector3(-15, bottomOfView), new Vector3(15, bottomOfView));
            UnityEngine.Gizmos.color = Color.red;
            UnityEngine.Gizmos.DrawLine(new Vector3(-15, topOfView), new Vector3(15, topOfView));
        }
    }

    /**
     *  We despawn in two stages: stage one, set the state of the module to inactive and separate out our local game
     *  elements. We do this first so that we separate our dependencies on these gameelements
     * 
     *  Stage two, unset the reference to the module entirely, releasing it for reuse, if no other module is
     *  supposed to be active.
     * 
     */
    private IEnumerator DespawnModule(LoadedModuleInfo moduleInfo) {
        // Waits a frame before despawning elements and another before releasing the slot. The
        // module field stays set the whole time, so pending loads keep waiting on this slot.
        yield return null;
        // Note, if we get something like a monster kill trigger, exclude it from despawn

        foreach (GameElement ge in moduleInfo.gameElements) {
            // Such elements stay alive but are still dropped from this slot's list at the end, so
            // this slot no longer tracks them.
            if (ge.AutoRemovesOnKillTrigger == false) { // leave this out for AutoRemovedOnKillTrigger purposes
                Director.GameElementCache.Despawn(ge);
            }
        }
        yield return null;
        // Only false when this module has been marked not to control positioning etc
        if (moduleInfo.isModuleOwner) {
            // Loop with our other spawned things, finding the 'lowest' position duplicate. We'll set to active that guy.
            moduleInfo.module.Active = false;
            float lowestModuleY = float.MaxValue;
            int lowestModule = -1;

            // Find next lowest module position of matching module type and set it to own the modulePos.
            for (int i = 0; i < spawnedModules.Length; ++i) {
                // Skip the slot being released; the comparison below is by reference to the same
                // asset.
                if (spawnedModules[i] == moduleInfo) { continue; }
                if (spawnedModules[i].module != moduleInfo.module) { continue; }

                if (spawnedModules[i].modulePos.y < lowestModuleY) {
                    lowestModule = i;
                    lowestModuleY = spawnedModules[i].modulePos.y;
                }
            }

            if (lowestModule != -1) {
                // transfer ownership to this guy.
                spawnedModules[lowestModule].module.Position = spawnedModules[lowestModule].modulePos;
                spawnedModules[lowestModule].module.Active = true;
                spawnedModules[lowestModule].isModuleOwner = true;
            }
        }

        moduleInfo.gameElements.Clear();
        moduleInfo.nextElementIdxToSpawn = 0;
        // Clearing module is what frees the slot for LoadNextModule*. moduleRank and moduleIndex
        // stay stale, but IsModuleLoaded ignores slots whose module is null.
        moduleInfo.module = null;
        moduleInfo.modulePos = Vector3.zero;
        moduleInfo.isModuleOwner = false;
    }

    UnityEngine.Object TimedResourcesLoad(string path, ref float time) {
        return Resources.Load(path);
    }

    public IEnumerator LoadAsync() {
        serializedModulesByIdentifier = new Dictionary<int, SerializedModule>(CollectionUtils.IntComparer.Instance);

        LoadTime loadTime = new LoadTime();
        for (int i = 0; i < data.moduleGroupsByRank.Count; ++i) {
            LoadModuleGroupAtRank(data.moduleGroupsByRank[i], i, loadTime);
            // One rank per frame spreads the loading cost.
            yield return null; // Give the app next gen a chance to do its thing. Experiment with different loading handovers.
        }
        // Tutorial modules are keyed under rank 98, i.e. ids from 98000.
        LoadModuleGroupAtRank(data.tutorialModules, TUTORIAL_MODULE_RANK, loadTime);

        LoadCliffs();
    }

    public void DespawnAllModules() {
        for (int i = 0; i < spawnedModules.Length; ++i) {
            if (spawnedModules[i].module == null) { continue; }
            // Unlike DespawnModule, this despawns every element, including those with
            // AutoRemovesOnKillTrigger.
            foreach (var ele in spawnedModules[i].gameElements) {
                Director.GameElementCache.Despawn(ele);
            }

            // No ownership transfer is needed because every slot is cleared.
            if (spawnedModules[i].isModuleOwner) {
                spawnedModules[i].module.Active = false;
            }

            spawnedModules[i].gameElements.Clear();
            spawnedModules[i].nextElementIdxToSpawn = 0;
            spawnedModules[i].module = null;
            spawnedModules[i].modulePos = Vector3.zero;
            spawnedModules[i].isModuleOwner = false;
        }
    }

    private string GetGroupName(int rank) {
        switch (rank) {
            case BREATHER_MODULE_RANK:
                return "Breather";
            case TUTORIAL_MODULE_RANK:
                return "Tutorial";
            default:
                // Other ranks become two-digit folder names, e.g. 3 gives
                // "SerializedModules/03/<name>".
                return rank.ToString("00");
        }
    }

    private void LoadModuleGroupAtRank(ModuleCacheData.ModuleGroup moduleGroup, int rank, LoadTime loadTime) {
        int moduleIndex = 0;
        foreach (string moduleName in moduleGroup.moduleNames) {
            string groupName = GetGroupName(rank);
            string fullPath = "SerializedModules/" + groupName + "/" + moduleName;

            int moduleID = this.GetModuleIdentifier(rank, moduleIndex);

            SerializedModule loadedModule = TimedResourcesLoad(fullPath, ref loadTime.serializedGameElementsTotal) as SerializedModule;

            // The index still advances so ids keep matching positions in moduleNames and
            // GetModuleName. A module that failed to load has no dictionary entry, and indexer
            // lookups for its id will throw.
            if (loadedModule == null) {
                moduleIndex += 1;
                continue;
            }

            // We need a refresh step here for the serializedGameElements
            foreach (SerializedGameElement element in loadedModule.serializedGameElements) {
                // Parses once and clears the string, so a later pass over the same object keeps
                // JsonTable instead of parsing again.
                if (!string.IsNullOrEmpty(element.jsonString)) {
                    element.JsonTable = element.jsonString.hashtableFromJson();
                    element.jsonString = string.Empty;
                }
            }

            // Add throws on a duplicate id. LoadAsync builds a fresh dictionary, so a repeated
            // load starts empty.
            serializedModulesByIdentifier.Add(moduleID, loadedModule);
            moduleIndex += 1;
        }
    }

    public LoadedModuleInfo CurrentModuleInfo { get { return spawnedModules[currentModuleIdx]; } }
    /// <summary>
    /// The slot after the current one in the four-slot ring. New modules load into it, and while
    /// its module is still set (a despawn has not finished), no new load may use it.
    /// </summary>
    public LoadedModuleInfo ScheduledForDespawnModuleInfo { get { return spawnedModules[((currentModuleIdx + 1) % spawnedModules.Length)]; } }
    public bool IsLoading { get { return isLoading; } }

    public int GetModuleIdentifier(int rank, int moduleIndex) {
        // Packs rank and index into one key, e.g. rank 98, index 5 gives 98005.
        // GetModuleRankFromIdentifier and GetModuleIndexFromIdentifier only recover the parts
        // while moduleIndex stays between 0 and 999.
        return (rank * 1000 + moduleIndex);
    }

    public int GetModuleRankFromIdentifier(int id) {
        return (id / 1000);
    }

    public int GetModuleIndexFromIdentifier(int id) {
        return (id % 1000);
    }

    public int GetNumRanks() {
        return this.data.moduleGroupsByRank.Count;
    }

    private SerializedModule GetModuleFromRankAndIndex(int rank, int index) {
        int moduleId = GetModuleIdentifier(rank, index);
        return serializedModulesByIdentifier[moduleId];
    }

    public int GetModulesAtRank(int rank) {
        switch (rank) {
            case BREATHER_MODULE_RANK:
                return data.breatherModules.moduleNames.Count;
            case TUTORIAL_MODULE_RANK:
                return data.tutorialModules.moduleNames.Count;
            default:
                // Any rank other than the two special ones must be a valid index into
                // moduleGroupsByRank.
                return data.moduleGroupsByRank[rank].moduleNames.Count;
        }
    }

    public int GetRandomUnloadedModuleIndexAtRank(int rank) {
        int moduleCount = GetModulesAtRank(rank);
        int idx = UnityEngine.Random.Range(0, moduleCount);
        int triedLookups = 0;
        // Walks forward with wraparound from a random start. If every module is loaded, it returns
        // the loaded start index after a full lap. With zero modules it returns 0.
        while (IsModuleLoaded(rank, idx) && triedLookups < moduleCount) {
            idx = (idx + 1) % moduleCount;
            triedLookups += 1;
        }
        return idx;
    }

    private List<int> GetModulesAtRank(int rank, List<string> avoidTags) {
        List<int> modulesAtRank = new List<int>();
        // Candidates follow dictionary order; the random start makes that order irrelevant to the
        // pick.
        foreach (KeyValuePair<int, SerializedModule> pair in serializedModulesByIdentifier) {
            if (GetModuleRankFromIdentifier(pair.Key) == rank) {
                if (!pair.Value.HasTag(avoidTags)) {
                    modulesAtRank.Add(pair.Key);
                }
            }
        }
        return modulesAtRank;
    }

    public int GetRandomUnloadedModuleIndexAtRank(int rank, List<string> avoidTags) {
        List<int> moduleIds = GetModulesAtRank(rank, avoidTags);
        if (moduleIds.Count == 0) {
            return GetRandomUnloadedModuleIndexAtRank(rank);
        }
        int idx = UnityEngine.Random.Range(0, moduleIds.Count);
        int triedLookups = 0;
        while (IsModuleLoaded(rank, GetModuleIndexFromIdentifier(moduleIds[idx])) && triedLookups < moduleIds.Count) {
            idx = (idx + 1) % moduleIds.Count;
            triedLookups += 1;
        }
        // Every tagged candidate is loaded, so fall back to any module at the rank.
        if (triedLookups >= moduleIds.Count) {
            return GetRandomUnloadedModuleIndexAtRank(rank);
        }
        // idx is a position in the filtered list; the module index comes from the identifier.
        return GetModuleIndexFromIdentifier(moduleIds[idx]); //Not idx
    }

    private List<int> GetModulesAtRank(int rank, string tag) {
        List<int> modulesAtRank = new List<int>();
        foreach (KeyValuePair<int, SerializedModule> pair in serializedModulesByIdentifier) {
            if (GetModuleRankFromIdentifier(pair.Key) == rank) {
                if (pair.Value.HasTag(tag)) {
                    modulesAtRank.Add(pair.Key);
                }
            }
        }
        return modulesAtRank;
    }

    public int GetRandomUnloadedModuleIndexAtRank(int rank, string tag) {
        List<int> moduleIds = GetModulesAtRank(rank, tag);
        if (moduleIds.Count == 0) {
            return GetRandomUnloadedModuleIndexAtRank(rank);
        }

        int idx = UnityEngine.Random.Range(0, moduleIds.Count);
        int triedLookups = 0;
        while (IsModuleLoaded(rank, GetModuleIndexFromIdentifier(moduleIds[idx])) && triedLookups < moduleIds.Count) {
            idx = (idx + 1) % moduleIds.Count;
            triedLookups += 1;
        }
        if (triedLookups >= moduleIds.Count) {
            return GetRandomUnloadedModuleIndexAtRank(rank);
        }
        return GetModuleIndexFromIdentifier(moduleIds[idx]);
    }

    private List<int> GetModulesAtRank(int rank, string tag, List<string> avoidTags) {
        List<int> modulesAtRank = new List<int>();
        foreach (KeyValuePair<int, SerializedModule> pair in serializedModulesByIdentifier) {
            if (GetModuleRankFromIdentifier(pair.Key) == rank) {
                if (pair.Value.HasTag(tag)) {
                    if (!pair.Value.HasTag(avoidTags)) {
                        modulesAtRank.Add(pair.Key);
                    }
                }
            }
        }
        return modulesAtRank;
    }

    public int GetRandomUnloadedModuleIndexAtRank(int rank, string tag, List<string> avoidTags) {

        List<int> moduleIds = GetModulesAtRank(rank, tag, avoidTags);
        if (moduleIds.Count == 0) {
            // Falls back to the tag-only search, dropping avoidTags first.
            return GetRandomUnloadedModuleIndexAtRank(rank, tag);
        }


        int idx = UnityEngine.Random.Range(0, moduleIds.Count);
        int triedLookups = 0;
        while (IsModuleLoaded(rank, GetModuleIndexFromIdentifier(moduleIds[idx])) && triedLookups < moduleIds.Count) {
            idx = (idx + 1) % moduleIds.Count;
            triedLookups += 1;
        }
        if (triedLookups >= moduleIds.Count) {
            return GetRandomUnloadedModuleIndexAtRank(rank, tag);
        }
        return GetModuleIndexFromIdentifier(moduleIds[idx]);
    }


    public string GetModuleName(int rank, int moduleIndex) {
        if (rank == BREATHER_MODULE_RANK) {
            return data.breatherModules.moduleNames[moduleIndex];
        }
        else if (rank == TUTORIAL_MODULE_RANK) {
            return data.tutorialModules.moduleNames[moduleIndex];
        }
        else {
            return data.moduleGroupsByRank[rank].moduleNames[moduleIndex];
        }
    }

    public float GetModuleHeight(int rank, int moduleIndex) {
        int moduleId = GetModuleIdentifier(rank, moduleIndex);
        SerializedModule module = serializedModulesByIdentifier[moduleId];
        return module.height;
    }

    /**
     *  Used for high level Level screen, which requests the selection of a random unloaded module.
     */
    public bool IsModuleLoaded(int rank, int moduleIndex) {
        foreach (LoadedModuleInfo moduleInfo in spawnedModules) {
            if (moduleInfo.module == null) { continue; } // We will have some unset modules yet for the 4 spawned slots

            if (moduleInfo.moduleRank == rank && moduleInfo.moduleIndex == moduleIndex) {
                return true;
            }
        }
        return false;
    }

    public SerializedModule GetModuleFromHeight(float y) {
        return GetModuleContainingRange(y, y);
    }

    public SerializedModule GetModuleContainingRange(float minY, float maxY) {
        for (int i = (spawnedModules.Length - 1); i >= 0; --i) {
            SerializedModule spawned = spawnedModules[i].module;
            if (spawned == null) { continue; }

            // Strict bounds: a range touching the module's bottom or top edge does not match.
            // Slots are checked from the last, and the first match wins.
            if (minY > spawnedModules[i].modulePos.y && maxY < (spawnedModules[i].modulePos.y + spawned.height)) {
                return spawned;
            }
        }

        return null;
    }

    public bool HasModuleScene(string sceneName) {
        foreach (KeyValuePair<int, SerializedModule> keyval in serializedModulesByIdentifier) {
            // Substring match, so a short name can match several modules.
            if (keyval.Value.name.Contains(sceneName)) {
                return true;
            }
        }

        return false;
    }

    public int GetIdentifierForModuleScene(string sceneName) {
        foreach (KeyValuePair<int, SerializedModule> keyval in serializedModulesByIdentifier) {
            // Returns the first substring match in dictionary order, or -1 when none match.
            if (keyval.Value.name.Contains(sceneName)) {
                return keyval.Key;
            }
        }
        return -1;
    }

    public int GetIdentifierForModuleScene(string sceneName, int rank) {
        foreach (KeyValuePair<int, SerializedModule> keyval in serializedModulesByIdentifier) {
            if (rank == GetModuleRankFromIdentifier(keyval.Key) && keyval.Value.name.Contains(sceneName)) {
                return keyval.Key;
            }
        }
        return -1;
    }

    public int GetIdentifierForModule(SerializedModule m) {
        foreach (KeyValuePair<int, SerializedModule> keyval in serializedModulesByIdentifier) {
            if (m == keyval.Value) {
                return keyval.Key;
            }
        }

        return -1;
    }

    public Dictionary<int, SerializedModule> SerializedModulesByIdentifier { get { return serializedModulesByIdentifier; } }
    public ModuleCacheData Data { get { return this.data; } }
}
