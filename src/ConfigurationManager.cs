using UnityEngine;

/// <summary>
/// Hands out the game's configuration (Resources/Configuration).
/// </summary>
public class ConfigurationManager
{
	public Configuration Config { get; private set; }

	public ConfigurationManager()
	{
		Config = Resources.Load("Configuration") as Configuration;
	}
}
