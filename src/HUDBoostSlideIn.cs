/*
 * Holds one boost entry for a slide-in HUD display; Initialize stores the boost type and shows its
 * icon, looked up in the boost icon table by the type's integer value.
 */
using UnityEngine;
using Fibers;

public class HUDBoostSlideIn : MonoBehaviour
{
	public TextureQuad icon;

    public float height;
    public bool visible;
    public BoostType boostType;

	public void Initialize(BoostType type)
	{
		boostType = type;
		icon.SetTexture(Director.MapLevelDatabase.boostIcons[(int)type]);
	}
}
