/*
 * Pairs a sending GameObject with an untyped payload for a UI event.
 */
using UnityEngine;

public struct UIEvent
{
	public GameObject		sender;
	public object			payload;
}
