/*
 * Loads a map cell's texture from Resources when the cell appears in its panel and releases it
 * when the cell disappears or is disabled. A count per resource path, shared by all cells, decides
 * when the asset is actually unloaded. Each cell creates its material once and destroys it with
 * the cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapSegment : UIScrollablePanelCell {
    public string textureResourcePath;
    private Material material;
    private Texture2D asset;

    /// <summary>
    /// Static, so cells showing the same path share one count.
    /// </summary>
    private static Dictionary<string, int> refCounts = new Dictionary<string, int>();
    
    private void OnDisable() {
        UnloadTexture();
    }
    private void OnDestroy() {
        if(material != null) {
            Destroy(material);
        }
    }
    public override void AppearInPanel() {
        LoadTexture();
    }
    public override void DisappearFromPanel() {
        UnloadTexture();
    }

    public TextureQuad textureQuad {
        get {
            return GetComponent<TextureQuad>();
        }
    }

    public void LoadTexture() {
        asset = (Texture2D)Resources.Load(textureResourcePath);
        if(material == null) {
            // Created only on the first load and reused afterwards, so OnDestroy is where it is
            // freed.
            material = new Material(Shader.Find("Unlit/Texture"));
        }
        material.mainTexture = asset;
        textureQuad.SetMaterial(material);
        if(refCounts.ContainsKey(textureResourcePath)) {
            refCounts[textureResourcePath]++;
        } else {
            refCounts[textureResourcePath] = 1;
        }
    }
    public void UnloadTexture() {
        // Detaches the material before the texture can be unloaded.
        textureQuad.SetMaterial(null);
        if(asset != null) {
            if(refCounts.ContainsKey(textureResourcePath)) {
                refCounts[textureResourcePath]--;
            } else {
                refCounts[textureResourcePath] = 0;
            }
            // Example: two cells on one path leave the count at 1 after the first unload, and the
            // second unload brings it to 0 and unloads the asset.
            if(refCounts[textureResourcePath] == 0) {
                Resources.UnloadAsset(asset);
            }
            // Once this is null, a later call such as OnDisable after DisappearFromPanel skips the
            // count.
            asset = null;
        }
        
    }

}
