/*
 * Asset pairing one notification item type with its icon textures.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationDatabase : ScriptableObject {

    public NotificationItemType type;
    public List<Texture2D> Icons = new List<Texture2D>();
}
