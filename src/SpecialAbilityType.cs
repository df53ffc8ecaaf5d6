/*
 * Special ability kinds: None, extra points for certain actions, or extra coins collected; marked
 * Serializable.
 */
using UnityEngine;
using System;

[Serializable]
public enum SpecialAbilityType
{
	None,
	PointsForBouncer,
	PointsForSmackedTiki,
	PointsWhenHavingBubble,
	PointsForBirdsAndButterflies,
	PointsForBrokenPlatform,
	PointsForCombos,
	PointsForBonusTime,
	ExtraCoinsCollected,
	PointsForPerfectPowerJump
} 
