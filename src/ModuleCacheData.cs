/*
 * Stores module names in rank-indexed groups, plus breather and tutorial groups, in a Unity asset
 * whose rank list grows on demand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModuleCacheData : ScriptableObject {
    [Serializable]
    public class ModuleGroup {
        public List<string> moduleNames = new List<string>();
    }

    public List<ModuleGroup> moduleGroupsByRank;
    public ModuleGroup breatherModules;
    public ModuleGroup tutorialModules;

    public ModuleCacheData() {
        Clear();
    }

    public void Clear() {
        moduleGroupsByRank = new List<ModuleGroup>();
        breatherModules = new ModuleGroup();
        tutorialModules = new ModuleGroup();
    }

    public void EnsureModuleGroupsReadyForIndex(int index) {
        // With Count 2 and index 4, this adds groups 2 to 4; it adds nothing if index is below
        // Count.
        for (int i = moduleGroupsByRank.Count; i <= index; ++i) {
            moduleGroupsByRank.Add(new ModuleGroup());
        }
    }
}
