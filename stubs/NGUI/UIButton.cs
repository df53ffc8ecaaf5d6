// Stand-in for NGUI 2.x (UIButtonColor, UIButton): the game only names these types; presses reach objects through UICamera.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
}

public class UIButton : UIButtonColor
{
}
