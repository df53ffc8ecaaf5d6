/*
 * Passes NGUI localization requests for strings and assets through to the game's Language lookups.
 */
using UnityEngine;
using System;

public class NGUILocalizationImpl : NGUILocalizationInterface
{

	public NGUILocalizationImpl() : base()
	{

	}

	public override string Get (string key)
	{
		// A key with exactly one colon is sent as two parts; any other key sends only the text
		// before its first colon.
		string[] separated = key.Split (':');
		if (separated.Length == 2) {
			return Language.Get (separated [0], separated [1]);
		}
		return Language.Get (separated [0]);
	}

	public override UnityEngine.Object GetAsset (string name,Type type)
	{
		return Language.GetAsset (name, type);
	}
}
