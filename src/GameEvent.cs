using UnityEngine;

//This class corresponds to events such as jump, land, star, powerups, etc
//This is used inside achievments to determine if an achievement objective is matched
//.
//         GameEventTriggerer
//               |
//         GameEvent
//          /   |  \ 
//         ()   ()  ()
//Achievement Objective Achievement Objective

//         GameEventTriggerer
//               |
//         GameEvent
//          /   |  \ 
//         ()   ()  ()
//         AchievementGroup
//          /    |    \
//         O1   O2    O3   Achievement
// When an objective matches the type of the event, here's what happens.
//  - the achievement should check for the context (Player, PowerUp)
//  - the achievement should check for the point (may be in another achievement)
//  - the achievement should check the amount
//  the achievement should check for consecutive jumps
//  the achievement should check which point
//
// GameEvent is used like a Message (context objects) and a value (points, amount)
//
public class GameEvent
{
	public GameEventType type;
	public int amount;
	public int points;
	public bool amountIsAbsolute;
	public bool consecutively;
	public Vector3 pos;
	public object context;
	public int letterIndex;
	public PickupType pickUpType;
	
	public override string ToString ()
	{
		return string.Format ("[GameEvent: {0},{1},{2},{3}]", type, amount, amountIsAbsolute, consecutively);
	}
}
