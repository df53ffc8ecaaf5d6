/*
 * Shows the player's current level multiplier, optionally prefixed with "X". It polls each frame
 * and, when the level changes, updates the label and replays a pop that scales the icon from zero
 * to full size over 0.8 s.
 */
using UnityEngine;
using Fibers;

public class MultiplierIcon : MonoBehaviour
{
	public float Smoothness = 3;
	public UIPieSprite fill;
	public UILabel multiplierLabel;
	public UISprite background;
	
	public bool includeScoreBoost;
    public bool AddMultiplierX;
	public bool disableAutoUpdate;
	public AnimationCurve PopCurve;

    float currentPercentage;

    void OnEnable()
    {
		// Resetting to -1 makes the first Update after enabling always refresh the label and
		// replay the pop.
		lastLevel = -1;
		fill.DeltaAngle = 0;
    }
    void OnDisable()
    {
        if(fiber != null)
        {
            fiber.Terminate();
        }
        fiber = null;
    }
	
	bool lastScoreBoosterEnabled = false;
	
	public void SetXP(int newXP)
	{
	}
	
	int lastLevel;	
	
	void SetMultiplierLabelToLevel(int level)
	{
        multiplierLabel.text = AddMultiplierX ? string.Format( "X{0}", level ) : level.ToString();
        // A pop still running is stopped so two scale animations don't overlap.
        if(fiber != null)
        {
            fiber.Terminate();
        }
        fiber = new Fiber(FiberAnimations.ScaleTransform(transform, Vector3.zero, Vector3.one, PopCurve, 0.8f));
	}
	
	Fiber fiber;
	
	void Update()
	{
        if ( !Director.Instance )
		{
			return;
		}		
		
		// Polling stops while disableAutoUpdate is set or no player exists; the label then keeps
		// its last value.
		if(!disableAutoUpdate && Player.Instance != null)
        {
            int level = Player.Instance.GetCurrentLevelMultiplier();
		    if (level != lastLevel)
		    {
		        SetMultiplierLabelToLevel( level );
                lastLevel = level;
		    }
	        
		}
    }
}
