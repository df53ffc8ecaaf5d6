/*
 * Plays the Button sound and fires a ButtonClicked game event on every global UI click, from
 * Initialize subscribing until Clear unsubscribes.
 */
using UnityEngine;

public class UISounds : MonoBehaviour
{
    public Sound Button;
    public Sound Swipe;

    public void Initialize()
    {
        UIGlobalEvents.OnClick += HandleUIGlobalEventsOnClick;
    }

    public void Clear()
    {
        UIGlobalEvents.OnClick -= HandleUIGlobalEventsOnClick;
    }

    void HandleUIGlobalEventsOnClick(GameObject gameObject, object value)
    {
        Button.Play();
        GameEventManager.Instance.FireGameEvent(GameEventType.ButtonClicked);
    }
}
