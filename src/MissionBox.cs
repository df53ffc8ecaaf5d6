/*
 * Holds the inspector references for one mission entry, and exposes a medal count that only this
 * class can set.
 */
using UnityEngine;

public class MissionBox : UIContainer
{    
    public UIGridContainer medalContainer;
    public UILabel title;
    public UILabel description;
	public UILabel progress;
	
	public MissionMedal medalPrefab;
	
	public int LitMedals { get; private set; }
}
