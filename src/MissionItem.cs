/*
 * Holds the inspector references for one mission row: localized texts, icon, reward and price
 * labels, animation curves, the buy and completed markers, and an in-game flag.
 */
using UnityEngine;

public class MissionItem : MonoBehaviour
{
	public UILocalize title;
	public UILocalize description;
	public TextureQuad icon;
	public UILabel reward;
    public UILabel amountLeft;

	public Transform rewardPivot;
	public AnimationCurve rewardMovement;
	
	public AnimationCurve moveOut;
	public AnimationCurve moveIn;

    public Transform BuyButton;
    public Transform Completed;
    public UILabel priceLabel;

	public bool IsInGame;
	
	Vector3 rewardPosition;
}
