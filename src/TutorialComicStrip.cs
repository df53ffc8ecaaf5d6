/*
 * Reveals a series of comic panels one at a time. ViewInitialize hides all steps and starts a
 * fiber running Flow, which waits 0.3 seconds. Each step then gets its image loaded, is shown,
 * pops in by scaling up from zero, and holds for its own delay. Clicking next closes the view with
 * result 0, and disabling it stops the fiber and releases the loaded textures.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class TutorialComicStrip : View
{
    public AnimationCurve PopCurve;
    public ComicStep[] Steps;

    private Fibers.Fiber comicFlow;
    
    private void ViewInitialize()
    {
        for (int i = 0; i < Steps.Length; i ++)
        {
            Steps[i].gameObject.SetActiveRecursively(false);
        }
        
        comicFlow = new Fibers.Fiber(Flow());
    }
    
    private void NextClicked(UIEvent e)
    {
        EndModal(0);
    }
    
    private void OnDisable()
    {
        if (comicFlow != null)
        {
            comicFlow.Terminate();
        }
        
        CleanUp();
    }
    
    private void CleanUp()
    {
        for (int i = 0; i < Steps.Length; i ++)
        {
            Steps[i].CleanUp();
        }
        // After cleanup the array is dropped, so Steps is null from this point on.
        Steps = null;
        
        System.GC.Collect();
    }

    private IEnumerator Flow()
    {
        yield return FiberHelper.Wait(.3f);
        for (int i = 0; i < Steps.Length; i ++)
        {
            yield return ShowStep(Steps[i]);
        }
    }
    
    private IEnumerator ShowStep(ComicStep step)
    {
        if (!string.IsNullOrEmpty(step.ImageFile))
        {
            // Loads from a ComicImages folder under Resources; the as cast leaves loadedImage null
            // if the asset is missing or is not a Texture2D.
            step.loadedImage = Resources.Load("ComicImages/" + step.ImageFile, typeof(Texture2D)) as Texture2D;
            step.gameObject.renderer.material.mainTexture = step.loadedImage;
        }
        // The texture is assigned one frame before the panel is activated.
        yield return null;
        step.gameObject.SetActiveRecursively(true);
        
        // Scales from zero up to the panel's current localScale over 0.2 seconds along PopCurve,
        // so the authored scale is the final size.
        yield return FiberAnimations.ScaleTransform(step.gameObject.transform, Vector3.zero, step.gameObject.transform.localScale, PopCurve, .2f);
        yield return FiberHelper.Wait(step.Delay);
    }
    
    /// <summary>
    /// ComicStep
    /// </summary>
    [System.Serializable]
    public class ComicStep
    {
        public GameObject gameObject;
        public string ImageFile;
        public float Delay;
        
        [HideInInspector]
        public Texture2D loadedImage;
        
        public void CleanUp()
        {
            // Steps that never loaded an image have nothing to unload.
            if (loadedImage == null)
                return;
            
            Resources.UnloadAsset(loadedImage);
            gameObject.renderer.material.mainTexture = null;
            loadedImage = null;
        }
    }
}
