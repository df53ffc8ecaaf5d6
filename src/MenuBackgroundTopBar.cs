/*
 * Keeps the top bar's clickable colliders over whichever view is on top. Their positions are
 * recorded once relative to the backdrop, then mapped into each incoming view's space, moved to
 * that view's layer and enabled only while the bars are shown. Each purchase or lives click sets a
 * flag that blocks repeat presses until its completion callback clears it. While enabled, the
 * component listens for top-view changes and hides the lives button whenever NoLivesLeftView is on
 * top.
 */
using UnityEngine;
using Fibers;

public class MenuBackgroundTopBar : MonoBehaviour
{
	public GameObject LivesButton;	
	
	public Transform[] TopColliders;
	
	Vector3[] colliderOriginalPositions;
	
	bool coinWasClicked;
	bool lifeWasClicked;
	bool gemWasClicked;
	
	/// <summary>
	/// Only the first call records positions. Later calls ignore sourceView, so the layout is fixed
	/// by whichever view came first.
	/// </summary>
	public void InitializeTopButtons(Transform sourceView)
	{		
		if(colliderOriginalPositions == null)
		{
			colliderOriginalPositions = new Vector3[TopColliders.Length];
			for(int i = 0; i < TopColliders.Length; i++)
			{
				colliderOriginalPositions[i] = sourceView.InverseTransformPoint(TopColliders[i].position);
			}
		}
	}
	
	/// <summary>
	/// Needs InitializeTopButtons to have run first, since it reads the recorded positions. A null
	/// topView leaves the colliders as they are.
	/// </summary>
	public void RepositionTopButtons(View topView, bool isOn)
	{		
		if(topView == null)
		{
			return;
		}
		for(int i = 0; i < TopColliders.Length; i++)
		{
			TopColliders[i].position = topView.transform.TransformPoint(colliderOriginalPositions[i]);
				
			NGUITools.SetLayer(TopColliders[i].gameObject, topView.gameObject.layer);
			
			TopColliders[i].gameObject.active = isOn;
		}
	}
	
	void CoinClicked(UIEvent e)
	{
        if ( coinWasClicked )
		{
			return;
		}
		
		coinWasClicked = true;

        new Fiber(
            BuyManager.DoPurchaseCheapestCoinPack(()=>
            {
                coinWasClicked = false;
            }));
	}
	
	void LifeClicked(UIEvent e)
	{
        // The no-lives overlay is already showing, so it isn't opened again.
        if ( Director.ViewManager.TopView is NoLivesLeftView )
		{
			return;
		}
		
        if ( lifeWasClicked )
		{
			return;
		}
		
		lifeWasClicked = true;
		
        new Fiber(
            Director.ViewManager.ShowModalOverlayCr("NoLivesLeftView", null, (a)=> 
            {
                lifeWasClicked = false;
            })
        );
	}
	
	void GemClicked(UIEvent e)
	{
        if ( gemWasClicked )
		{
			return;
		}
		
		gemWasClicked = true;

        new Fiber(
            BuyManager.DoPurchaseCheapestDiamondPack(()=>
            {
                gemWasClicked = false;
            }));
	}
	
	void OnEnable()
	{
        if ( Director.ViewManager == null )
		{
			return;
		}
		
		Director.ViewManager.TopViewChanged += HandleDirectorViewManagerTopViewChanged;
	}
	void OnDisable()
	{
        if ( Director.ViewManager == null ) 
		{
			return;
		}
		
		Director.ViewManager.TopViewChanged -= HandleDirectorViewManagerTopViewChanged;
	}
	
	void HandleDirectorViewManagerTopViewChanged (ViewManager viewManager)
	{
		LivesButton.SetActiveRecursively(!(viewManager.TopView is NoLivesLeftView));
	}
}
