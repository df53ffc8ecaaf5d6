/*
 * Keeps per-name badge counts in memory, writes the whole table to secured player prefs as JSON
 * after each change, and raises BadgeStateChanged with the new count. The constructor loads the
 * saved table, so counts survive restarts. A name with no entry reads as 0, which matches the
 * count ClearBadge reports.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class BadgeManager {
    // Badge Names as constants
    public static string WATCH_VIDEO_GET_DIAMONDS_BADGE = "watch_video_get_diamonds_badge";
    public static string INBOX_MESSAGES_BADGE = "inbox_messages_badge";

    private Dictionary<string, int> badges;

    public event Action<string, int> BadgeStateChanged;

    public BadgeManager() {
        badges = PersistedBadgeState;
    }

    public void SetBadge(string name, int amount) {
        if (badges.ContainsKey(name)) {
            badges[name] = amount;
        }
        else {
            badges.Add(name, amount);
        }

        // The full dictionary is rewritten on every set, not just the changed entry.
        PersistedBadgeState = badges;

        if (BadgeStateChanged != null) {
            BadgeStateChanged(name, amount);
        }
    }

    public void ClearBadge(string name) {
        // Clearing a name that has no entry does nothing: there is no save and no event.
        if (badges.ContainsKey(name)) {
            badges.Remove(name);
            PersistedBadgeState = badges;
            if (BadgeStateChanged != null) {
                BadgeStateChanged(name, 0);
            }
        }
    }

    public int GetBadgeAmount(string name) {
        if (badges.ContainsKey(name)) {
            return badges[name];
        }
        else {
            return 0;
        }
    }

    Dictionary<string, int> PersistedBadgeState {
        get {
            string json = TactilePlayerPrefs.GetSecuredString("BadgeManagerPersistState", string.Empty);
            Dictionary<string, int> state = new Dictionary<string, int>();

            if (json.Length > 0) {
                Hashtable ht = MiniJsonExtensions.hashtableFromJson(json);
                foreach (DictionaryEntry entry in ht) {
                    // MiniJson parses numbers as double, so each value is unboxed as double and
                    // then truncated to int, so 3.0 becomes 3.
                    state.Add((string)entry.Key, (int)(double)entry.Value);
                }
            }

            return state;
        }

        set {
            if (value != null) {
                Hashtable hashed = new Hashtable();
                foreach (KeyValuePair<string, int> pair in value) {
                    hashed.Add(pair.Key, pair.Value);
                }
                TactilePlayerPrefs.SetSecuredString("BadgeManagerPersistState", MiniJsonExtensions.toJson(hashed));
            }
            else {
                // Null saves an empty string, which the getter reads back as an empty table.
                TactilePlayerPrefs.SetSecuredString("BadgeManagerPersistState", string.Empty);
            }
        }
    }
}
