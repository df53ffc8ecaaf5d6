/*
 * Draws a single textured quad whose UVs select one cell of a sprite-sheet grid, with a flat or
 * two-tone vertex tint. Awake creates the mesh and its renderer components, then builds the
 * geometry. Property setters either patch UVs or colours in place on the existing mesh, or request
 * a full rebuild through MarkAsDirty. That rebuild runs at once outside play mode, or on the next
 * Update while playing. OnDestroy releases the mesh created in Awake.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextureQuad : MonoBehaviour {
    private Color lastColor;
    private Color lastColor2;


    [HideInInspector]
    [SerializeField]
    int mSheetRows = 1;

    [SerializeField]
    [HideInInspector]
    int mSheetColumns = 1;

    [SerializeField]
    [HideInInspector]
    Vector2 mMeshScale = new Vector2(1.0f,1.0f);

    [HideInInspector]
    [SerializeField]
    Vector2 mUvScale = new Vector2(1.0f, 1.0f);

    [HideInInspector]
    [SerializeField]
    int mIndexInSheet;

    [SerializeField]
    [HideInInspector]
    Color mTint = Color.white;
    
    [SerializeField]
    [HideInInspector]
    Color mTint2 = Color.white;

    [HideInInspector]
    [SerializeField]
    bool mEnableGradient;
    
    
    protected bool dirty;
    protected Mesh mesh;
    private MeshFilter meshFilter;
    private MeshRenderer meshRender;
    /// <summary>
    /// Reused across rebuilds and cleared at the start of each one, so its lists are not
    /// reallocated every time.
    /// </summary>
    private UIGeometry geom = new UIGeometry();


    /// <summary>
    /// Reuses any MeshFilter or MeshRenderer already on the object and adds only the missing ones.
    /// Every call creates a fresh Mesh and hands it to the filter.
    /// </summary>
    void EnsureRenderObjects() {
        meshFilter = GetComponent<MeshFilter>();
        if(meshFilter == null) {
            meshFilter = gameObject.AddComponent<MeshFilter>();
        }
        meshRender = GetComponent<MeshRenderer>();
        if(meshRender == null) {
            meshRender = gameObject.AddComponent<MeshRenderer>();
        }
        meshRender.castShadows = false;
        meshRender.receiveShadows = false;

        mesh = new Mesh();
        meshFilter.sharedMesh = mesh;
    }
        
    
    void CleanUp()
    {
        if (mesh == null) return;

        // Outside play mode the deferred Destroy is not allowed, so the editor path frees the mesh
        // immediately.
        if (Application.isEditor && !Application.isPlaying)
        {
            Object.DestroyImmediate(mesh);
        }
        else
        {
            Object.DestroyObject(mesh);
        }
        // Nulling the field makes later Rebuild, UpdateUVs and UpdateColors calls do nothing.
        mesh = null;
    }


    void Awake() {
        // Must run before Rebuild, which skips all geometry work while mesh is null.
        EnsureRenderObjects();
        Rebuild();
    }

    void OnDestroy() { CleanUp(); }
    void Update() { if (dirty) Rebuild(); }
    
    /// <summary>
    /// In play mode, several property changes in one frame cost only a single rebuild, done in the
    /// next Update.
    /// </summary>
    public void MarkAsDirty ()
    {
        if (!Application.isPlaying)
        {
            Rebuild();
        }
        else
        {
            dirty = true;
        }
    }


    public void Rebuild ()
    {
        if (mesh != null)
        {
            RebuildGeometry(mesh);
            mesh.RecalculateBounds();
        }
        // Cleared even when there is no mesh, so a pending rebuild is dropped rather than retried.
        dirty = false;
    }


    /// <summary>Actual drawing the meshes that comprise this component.</summary>
    protected virtual void RebuildGeometry(Mesh mesh)
    {
        int rowCount = sheetRows;
        int columnCount = sheetColumns;
        
        int count = NumImagesInSheet;
        // Caps the index at the last cell so a stored index larger than the grid still maps inside
        // the texture.
        int index = Mathf.Min(mIndexInSheet, count - 1);
        
        int column = index % columnCount;
        // Rows are counted from the top of the sheet, while V grows upward. Example: 2 rows, 4
        // columns, index 5 gives column 1 and row (2-1)-5/4 = 0. The cell size is (0.25, 0.5), so
        // the UVs span u 0.25..0.5 and v 0..0.5. Index 0 lands in the top-left cell.
        int row = (rowCount - 1) - index / columnCount;
        
        Vector2 uvCellSize = new Vector2(1f / columnCount, 1f / rowCount);
        // uvScale shrinks or stretches the sampled area of each cell, anchored at the texture
        // origin rather than at the cell.
        uvCellSize.Scale(mUvScale);
        
        geom.Clear();
        geom.uvs.Add((Vector2.Scale(new Vector2(column, row), uvCellSize)));
        geom.uvs.Add((Vector2.Scale(new Vector2(column + 1, row), uvCellSize)));
        geom.uvs.Add((Vector2.Scale(new Vector2(column, row + 1), uvCellSize)));
        geom.uvs.Add((Vector2.Scale(new Vector2(column + 1, row + 1), uvCellSize)));

        Vector2 halfSize = meshScale * 0.5f;
        // Vertex order is bottom-left, bottom-right, top-left, top-right. The UV and colour
        // entries follow the same order.
        geom.verts.Add(new Vector3(-halfSize.x, -halfSize.y, 0));
        geom.verts.Add(new Vector3(halfSize.x,  -halfSize.y, 0));
        geom.verts.Add(new Vector3(-halfSize.x, halfSize.y, 0));
        geom.verts.Add(new Vector3(halfSize.x, halfSize.y, 0));
        
        // Two triangles, (0,2,1) and (1,2,3), share the diagonal between vertices 1 and 2.
        geom.indices.Add(0);
        geom.indices.Add(2);
        geom.indices.Add(1);
        geom.indices.Add(1);
        geom.indices.Add(2);
        geom.indices.Add(3);
        
        if(!enableGradient) {
            for(int i = 0; i < 4; i++) {
                geom.cols.Add(color);
            }            
        } else {
            // With the gradient on, the bottom edge takes color2 and the top edge takes color.
            geom.cols.Add(color2);
            geom.cols.Add(color2);
            geom.cols.Add(color);
            geom.cols.Add(color);
        }
        
        // Clearing first lets the new arrays be assigned without clashing with the previous vertex
        // count.
        mesh.Clear();
        mesh.vertices = geom.verts.ToArray();
        mesh.uv = geom.uvs.ToArray();
        mesh.triangles = geom.indices.ToArray();
        mesh.colors = geom.cols.ToArray();
        mesh.RecalculateNormals();
        Vector3 scale = transform.localScale;
        scale.z = 0.123f;
        transform.localScale = scale; 
    }
    
    
    /// <summary>
    /// Overwrites the four UV entries left by the last rebuild without rebuilding vertices. It
    /// relies on that rebuild having produced exactly four entries.
    /// </summary>
    void UpdateUVs() {
        if(mesh == null || mesh.uv == null) {
            return;
        }
        int rowCount = sheetRows;
        int columnCount = sheetColumns;
        
        int count = NumImagesInSheet;
        int index = Mathf.Min(mIndexInSheet, count - 1);
        
        int column = index % columnCount;
        int row = (rowCount - 1) - index / columnCount;
        
        Vector2 uvCellSize = new Vector2(1.0f / columnCount, 1.0f / rowCount);
        uvCellSize.Scale(mUvScale);
        
        Vector2[] uvs = mesh.uv;
        uvs[0] = Vector2.Scale(new Vector2(column, row), uvCellSize);
        uvs[1] = Vector2.Scale(new Vector2(column + 1, row), uvCellSize);
        uvs[2] = Vector2.Scale(new Vector2(column, row + 1), uvCellSize);
        uvs[3] = Vector2.Scale(new Vector2(column + 1, row + 1), uvCellSize);
        
        mesh.uv = uvs;
    }
    
    /// <summary>
    /// Patches the existing four-entry colour array, using the same corner mapping as
    /// RebuildGeometry.
    /// </summary>
    void UpdateColors() {
        if(mesh == null || mesh.colors == null) {
            return;
        }
        Color[] colors = mesh.colors;        
        if(!enableGradient) {
            for(int i = 0; i < 4; i++) {
                colors[i] = color;
            }            
        } else {
            colors[0] = color2;
            colors[1] = color2;
            colors[2] = color;
            colors[3] = color;
        }
        mesh.colors = colors;
        return;
    }
    
    
    public Color color {
        get { return mTint; }
        set {
            // Each setter compares the new value with the stored one first, so assigning the
            // current value triggers no mesh work.
            if (value != mTint) {
                mTint = value;
                UpdateColors();
            }
        }
    }

    public Color color2 {        
        get { return mTint2; }
        set {
            if (value != mTint2) {
                mTint2 = value;
                UpdateColors();
            }
        }
    }

    public bool enableGradient {
        get { return mEnableGradient; }
        set {
            if (value != mEnableGradient) {
                mEnableGradient = value;
                UpdateColors();
            }
        }
    }

    /// <summary>How big a quad to draw when rendering the simple quads.</summary>
    public Vector2 meshScale {
        get { return mMeshScale; }
        set {
            if(value != mMeshScale) {
                mMeshScale = value;
                MarkAsDirty();
            }
        }
    }

    public Vector2 uvScale {
        get { return mUvScale; }
        set {
            if(value != mUvScale) {
                mUvScale = value;
                UpdateUVs();
            }
        }
    }

    /// <summary>How many animation frame images are arranged in a column.</summary>
    public int sheetColumns {
        get { return mSheetColumns; }
        set {
            if(value != mSheetColumns) {
                // The comparison uses the raw value, so assigning 300 while 256 is stored still
                // clamps to 256 and rebuilds.
                mSheetColumns = Mathf.Clamp(value, 1, 256);
                MarkAsDirty();
            }
        }
    }

    /// <summary>How many animation frame images are arranged in a row.</summary>
    public int sheetRows {
        get { return mSheetRows; }
        set {
            if(value != mSheetRows) {
                mSheetRows = Mathf.Clamp(value, 1, 256);
                UpdateUVs();
            }
        }
    }

    /// <summary>Subframe image number to be displayed on this quad (between 0 and sheetColumns * sheetRows).</summary>
    public int indexInSheet {
        get { return mIndexInSheet; }
        set {
            if(value != mIndexInSheet) {
                // Clamped against the grid size as it stands at the moment of assignment.
                mIndexInSheet = Mathf.Clamp(value, 0, NumImagesInSheet - 1);
                UpdateUVs();
            }
        }
    }
   

    public void SetMaterial(Material mat) {
        renderer.material = mat;
    }


    /// <summary>Sets this quads texture to something other than the initial value in the prefab.</summary>
    public void SetTexture(Texture2D tex) {
        // Goes through renderer.material, which gives this renderer its own material instance
        // rather than editing the shared one.
        renderer.material.mainTexture = tex;
    }


    /// <summary>
    /// If the material's textures were set late due to async downloads or the like, this method
    /// will cause the quad to be resized to match the aspect ratio of the image.
    /// </summary>
    public void CorrectSizeX() {
        if(meshRender != null && meshRender.sharedMaterial != null) {
            Texture tex = meshRender.sharedMaterial.mainTexture;
            Vector3 scale = transform.localScale;

            if(tex != null) {
                // Keeps the width and derives the height from the texture aspect. Example: a
                // 512x256 texture with x = 2 gives y = 2 * 256/512 = 1.
                scale.y = scale.x * ((float)tex.height / (float)tex.width);
                scale.z = 1f;
                transform.localScale = scale;
            }
        }
    }


    /// <summary>
    /// If the material's textures were set late due to async downloads or the like, this method
    /// will cause the quad to be resized to match the aspect ratio of the image.
    /// </summary>
    public void CorrectSizeY() {
        if(meshRender != null && meshRender.sharedMaterial != null) {
            Texture tex = meshRender.sharedMaterial.mainTexture;
            Vector3 scale = transform.localScale;

            if(tex != null) {
                // Keeps the height and derives the width. Example: a 512x256 texture with y = 1
                // gives x = 1 * 512/256 = 2.
                scale.x = scale.y * ((float)tex.width / (float)tex.height);
                scale.z = 1f;
                transform.localScale = scale;
            }
        }
    }


    /// <summary>Retrieves what the currently set texture is for the renderer of this quad.</summary>
    public Texture2D Texture { get { return renderer.material.mainTexture as Texture2D; } }


    public int NumImagesInSheet {
        // Both factors are at least 1 when set through the properties, so this is at least 1 and
        // at most 256*256 = 65536.
        get { return mSheetRows * mSheetColumns; }
    }
}
