using System;

public static class JuicyUtilities
{
	/// <summary>How often something should update itself.</summary>
	[Serializable]
	public class AutomaticUpdater
	{
		public enum UpdateMode
		{
			EveryXSeconds
		}

		public UpdateMode mode;
		public float deltaSeconds;
	}
}
