/*
 * Lazily created singleton that passes GameEvent objects to the handlers subscribed to
 * OnGameEvent. The convenience overloads funnel into the five-argument overload. That overload and
 * the named helpers all fill one shared GameEvent instance and fire it. Listeners therefore
 * receive the same object each time, and its values are overwritten by the next event.
 */
using UnityEngine;

public class GameEventManager
{
	public GameEventHandler OnGameEvent;
	
	/// <summary>
	/// A helper does not set every field, and any field it leaves unset keeps its value from the
	/// previous event. For example, points set by StarStreakEnded stay on later events, and the
	/// score and height helpers leave context as it was.
	/// </summary>
	private GameEvent tempEvent = new GameEvent();
		
	
	static GameEventManager instance;
	
	public static GameEventManager Instance {
		get {
			if (instance == null) {
				instance = new GameEventManager();
			}
			
			return instance;
		}
	}
	
	public void FireGameEvent(GameEvent e) {
		if (OnGameEvent != null) {
			OnGameEvent(e);
		}
	}
	
	public void FireGameEvent(GameEventType eventType) {
		FireGameEvent(eventType, null, 1, false);
	}
	
	public void FireGameEvent(GameEventType eventType, object player) {
		FireGameEvent(eventType, player, 1, false);
	}
	
	public void FireGameEvent(GameEventType eventType, int amount, bool consecutively) {
		FireGameEvent(eventType, null, amount, consecutively);
	}
	
	public void FireGameEvent(GameEventType eventType, object context, int amount, bool consecutively) {
		FireGameEvent(eventType, context, amount, consecutively, Vector3.zero);
	}
	
	//the object context can be Player, PowerUp
	public void FireGameEvent(GameEventType eventType, object context, int amount, bool consecutively, Vector3 atPos) {
		tempEvent.type = eventType;
		tempEvent.amount = amount;
		tempEvent.consecutively = consecutively;
		// Generic events report amounts as increments. Only StarStreakEnded, ScoreIncreased and
		// HeightIncreased mark theirs absolute.
		tempEvent.amountIsAbsolute = false;
		tempEvent.context = context;
		tempEvent.pos = atPos;
		FireGameEvent(tempEvent);
	}
	
	public void StarStreakEnded (int amount, int points)
	{
		tempEvent.type = GameEventType.StarStreakEnded;
		tempEvent.amount = amount;
		tempEvent.points = points;
		tempEvent.consecutively = false;
		tempEvent.amountIsAbsolute = true;
		FireGameEvent(tempEvent);
	}
	
	public void ScoreIncreased (int score)
	{
		tempEvent.type = GameEventType.ScoreIncreased;
		tempEvent.amount = score;
		tempEvent.consecutively = false;
		tempEvent.amountIsAbsolute = true;
		FireGameEvent(tempEvent);
	}
	
	public void HeightIncreased (int height)
	{
		tempEvent.type = GameEventType.HeightIncreased;
		tempEvent.amount = height;
		tempEvent.consecutively = false;
		tempEvent.amountIsAbsolute = true;
		FireGameEvent(tempEvent);
	}

	public void AccumulatedHeight (int height)
	{
		tempEvent.type = GameEventType.AccumulatedHeight;
		tempEvent.amount = height;
		tempEvent.consecutively = false;
		tempEvent.amountIsAbsolute = false;
		FireGameEvent(tempEvent);
	}
	
	//this is used by event listeners
	public delegate void GameEventHandler(GameEvent e);
}
