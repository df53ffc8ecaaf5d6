/*
 * Shows its graphic at full scale only while either help-trail boost is active on the player, and
 * otherwise hides it with zero scale, checked every frame.
 */
using UnityEngine;

public class HelpTrailJumpIcon : GameElementTraits
{
	public GameObject gfx;
	
	public override void HandleDrawGizmo()
	{
        Gizmos.color = new Color(1f, 1f, 1f, 0.1f);
        Gizmos.DrawSphere(transform.position, 2f);
	}
	
	void Update()
	{
		bool visible = Player.Instance.IsBoostActive(BoostType.HelpTrail) || Player.Instance.IsBoostActive(BoostType.HelpTrailMandatory);
		this.gfx.transform.localScale = visible ? Vector3.one : Vector3.zero;
	}
}
