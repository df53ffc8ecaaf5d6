/// <summary>
/// Defines two queue modes, Flush (value 0) and Add (value 1).
/// </summary>
public enum TTSQueueMode
{
	Flush,
	Add
}
