/*
 * Modal view that fills up to three info cells with the current level's boosts and closes with
 * result 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostInfoView : View {
	
	public List<Instantiator> cells;
	
	public void ViewInitialize(MapLevel mapLevel)
	{
		var boosts = Director.MapLevelDatabase.GetMetaDataFromId( mapLevel.id ).boosts;
		for(int i = 0; i < 3; i++)
		{
			if(i < boosts.Count)
			{
				var cell = cells[i].GetInstance<BoostInfoCell>();
				var boostItem = Director.ConfigurationManager.Config.GetBoostItemFromType(boosts[i]);
				cell.Initialize(boostItem);
			}
			else
			{
				// Cells without a boost are hidden together with all their children.
				cells[i].gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	void ButtonClose(UIEvent e) {
		EndModal(0);
	}
}
