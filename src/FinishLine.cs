/*
 * Declares a game element type that adds nothing beyond what GameElementTraits provides.
 */
using UnityEngine;

public class FinishLine : GameElementTraits
{
}
