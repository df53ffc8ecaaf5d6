/*
 * Draws a dashed line mesh built from an atlas sprite and reveals it as the player approaches.
 * OnSpawned builds the mesh and starts the Logic fiber; OnDespawned destroys the mesh and
 * terminates the fiber. Logic waits until the player is within 2 units below the line, optionally
 * shows the finger helper and sweeps the line visible over about a second, then waits until the
 * player is 5 units above before ending, and its OnExit callback hides the finger helper. Fade
 * depends on the vertices and width that CreateLine stores, so it must run after the line is
 * built.
 */
using UnityEngine;
using System.Collections;
using static Instantiator;

[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
public class TutorialDoubleJumpLine : GameElementTraits
{
    /// <summary>
    /// x is the total line length and y the dash thickness, both in local units.
    /// </summary>
    public Vector2 size = new Vector2 (30, 0.1f);
    public UIAtlas atlas;
    public string spriteName;
    public int segments = 30;
    public float space = 0.05f;
    public bool fadeIn;

    private Mesh mesh;
    /// <summary>
    /// End position of the last segment plus its trailing gap, set by CreateLine and used by Fade.
    /// </summary>
    private float width;
    private Vector3[] vertices;

    private Fibers.Fiber logic;

    private void OnSpawned()
    {
        CreateLine(size.x, segments, space, size.y, 0);
        logic = new Fibers.Fiber(Logic());
    }

    private void OnDespawned()
    {
        if (mesh != null)
        {
            Destroy(mesh);
            mesh = null;
        }

        if (logic != null)
        {
            logic.Terminate();
        }
    }

    private void OnDrawGizmos ()
    {        
        Gizmos.DrawLine (transform.position, transform.position + Vector3.right * size.x);
        Gizmos.DrawLine (transform.position, transform.position + Vector3.up * size.y);

        Gizmos.DrawLine (transform.position + Vector3.up * size.y, transform.position + Vector3.up * size.y + Vector3.right * size.x);
        Gizmos.DrawLine (transform.position + Vector3.right * size.x, transform.position + Vector3.up * size.y + Vector3.right * size.x);

        Gizmos.DrawIcon (transform.position, "tutorial_icon");
    }

    public override void HandleDrawGizmoSelected ()
    {
        OnDrawGizmos ();
    }

    private void CreateLine(float width, int segments, float space, float height, float yPos)
    {
        // Pixel coordinates are converted to normalized UVs, flipping y because the atlas measures
        // from the top: with a 256-pixel-high texture, y 32 and height 64 become height 0.25 and y
        // 1 - 0.125 - 0.25 = 0.625.
        Rect atlasRect = atlas.GetSprite (spriteName).outer;
        if (atlas.coordinates == UIAtlas.Coordinates.Pixels) 
        {
            atlasRect.x /= atlas.texture.width;
            atlasRect.width /= atlas.texture.width;
            atlasRect.height /= atlas.texture.height;
            atlasRect.y = 1f - atlasRect.y / atlas.texture.height - atlasRect.height;
        }

        // Four vertices per dash, so each segment is a separate quad.
        vertices = new Vector3[segments * 4];
        
        Color[] colors = new Color[vertices.Length];
        for (int i = 0; i < colors.Length; ++i) 
        {
            // All vertices start fully transparent; Fade later makes them visible.
            colors[i] = new Color(1f, 1f, 1f, 0f);
        }
        
        Vector2[] uvs = new Vector2[vertices.Length];
        
        int[] triangles = new int[vertices.Length / 4 * 6];
        
        // Gaps fall only between dashes: width 30, 30 segments and space 0.05 give 1.45 of gaps
        // and dashes of (30 - 1.45) / 30 ≈ 0.952.
        float actualSpacing = space * (segments-1);
        float segmentWidth = (width - actualSpacing) / segments;

        float x = 0f;
        int vertexIndex = 0;
        int triangleIndex = 0;
        for (int i = 0; i < segments; i++) 
        {
            // Randomize height
            float heightRand0 = Random.Range(-1.0f, 1.0f) * 0.025f;
            float heightRand1 = Random.Range(-1.0f, 1.0f) * 0.025f;
            
            vertices[vertexIndex] = GetFuzzyPosition(x, yPos + heightRand0, 0f);
            vertices[vertexIndex+1] = GetFuzzyPosition(x+segmentWidth, yPos +heightRand1, 0f);
            vertices[vertexIndex+2] = GetFuzzyPosition(x+segmentWidth, yPos + height+heightRand1, 0f);
            vertices[vertexIndex+3] = GetFuzzyPosition(x, yPos + height+heightRand0, 0f);
            
            uvs[vertexIndex] = new Vector2(atlasRect.xMin, atlasRect.yMin);
            uvs[vertexIndex+1] = new Vector2(atlasRect.xMax, atlasRect.yMin);
            uvs[vertexIndex+2] = new Vector2(atlasRect.xMax, atlasRect.yMax);
            uvs[vertexIndex+3] = new Vector2(atlasRect.xMin, atlasRect.yMax);
            
            // Two triangles per quad, (0,2,1) and (0,3,2), both with the same winding.
            triangles[triangleIndex++] = vertexIndex;
            triangles[triangleIndex++] = vertexIndex + 2;
            triangles[triangleIndex++] = vertexIndex + 1;
            
            triangles[triangleIndex++] = vertexIndex;
            triangles[triangleIndex++] = vertexIndex + 3;
            triangles[triangleIndex++] = vertexIndex + 2;
            
            x += segmentWidth + space;
            vertexIndex += 4;
        }
        
        mesh = new Mesh ();
        mesh.vertices = vertices;
        mesh.colors = colors;
        mesh.uv = uvs;
        mesh.triangles = triangles;

        GetComponent<MeshFilter >().sharedMesh = mesh;
        // Includes one trailing gap: with the numbers above, 30 × (0.952 + 0.05) ≈ 30.05.
        this.width = x;
    }

    private Vector3 GetFuzzyPosition(float x, float y, float z)
    {
        return new Vector3(x, y, z);
    }
    
    /// <summary>
    /// A vertex becomes opaque when its x is below width × amount. Amount 0 shows nothing, because
    /// x 0 is not below 0, and amount 1 shows the whole line. A dash that straddles the cutoff
    /// blends across its width.
    /// </summary>
    private void Fade(float amount)
    {
        float fadeX = width * amount;
        // mesh.colors returns a copy, so the edited array has to be assigned back.
        Color[] colors = mesh.colors;
        for (int i = 0; i < colors.Length; ++i) 
        {
            colors[i] = (vertices[i].x < fadeX) ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }
        mesh.colors = colors;
    }
    
    private IEnumerator Logic()
    {
        yield return new Fibers.Fiber.OnExit(() => GameEssientials.GameHUD.FingerHelper.Hide(false));
        
        // Without fadeIn the line is shown in full right away, with no finger helper.
        if (!fadeIn)
        {
            Fade(1.0f);
        }        

        yield return FiberHelper.Wait(.2f);
        while (true) 
        {
            if (Player.Instance != null)
            {
                // Triggers once the player is less than 2 units below the line.
                if (Player.Instance.transform.position.y > transform.position.y - 2 )
                {
                    break;
                }
            }
            
            yield return null;
        }
        
        if (fadeIn)
        {
            GameEssientials.GameHUD.FingerHelper.Show();
            float amount = 0;
            while (true) 
            {
                // Advances by frame time, so the sweep takes about one second whatever the frame
                // rate.
                amount += Time.deltaTime;
                Fade(amount);
                if (amount > 1.0f)
                {
                    break;
                }
                yield return null;
            }
            Fade(1f);
        }

        while (true)
        {
            if (Player.Instance != null)
            {
                // The fiber stays alive until the player is 5 units above the line; ending it runs
                // the OnExit callback.
                if (Player.Instance.transform.position.y > transform.position.y + 5 )
                {
                    break;
                }
            }  
            yield return null;
        }
    }

    [SerializeProperty]
    public bool FadeIn
    {
        get 
        {
            return fadeIn;
        }
        set 
        {
            fadeIn = value;
        }
    }
}
