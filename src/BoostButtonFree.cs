/*
 * Switches a free boost button between its available and unavailable pivots and passes taps to its
 * row.
 */
using UnityEngine;

public class BoostButtonFree : MonoBehaviour
{
    public GameObject unavailablePivot;
    public GameObject availablePivot;
    public BoostButtonsRow buttonRow;

    public void UpdateUI(bool available)
    {
        availablePivot.SetActive(available);
        unavailablePivot.SetActive(!available);
    }

    void Buy(UIEvent e)
    {
        buttonRow.ButtonFreeTapped();
    }

}
