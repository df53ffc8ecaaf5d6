/*
 * Switches a medal between lit, with the graphic tinted white, and unlit, with it tinted dark
 * grey.
 */
using UnityEngine;

public class MissionMedal : MonoBehaviour
{
	public TextureQuad gfx;
	bool lit = true;
	public bool Lit
	{
		get
		{
			return lit;
		}
		// The tint changes only through this setter, so the initial true value leaves the
		// graphic's colour untouched.
		set
		{
			lit = value;
			
			if(value)
			{
				gfx.color = Color.white;
			}
			else
			{
				gfx.color = new Color(0.3f, 0.3f, 0.3f, 1f);
			}
		}
	}
}
