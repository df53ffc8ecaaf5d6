/*
 * Modal view that shows up to three key tokens for a map gate. It closes itself once three keys
 * are held, and it offers either asking friends or buying the missing keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapGateInfoView : View
{
    public List<MapGateToken> tokens;
    public GameObject DeveloperCheatRoot;

    int numKeys;

    void ViewWillAppear()
    {
        DeveloperCheatRoot.SetActiveRecursively(false);
    }

    void ViewInitialize(object param)
    {
        // The parameter must be a boxed int, otherwise the cast throws.
        numKeys = (int) param;
        UpdateUI();
    }

    void UpdateUI()
    {
        // Lights the first numKeys of three tokens, so tokens needs at least three entries.
        for (int i=0; i<3; ++i)
        {
            if (i < numKeys)
            {
                tokens[i].SetOn();
            }
            else
            {
                tokens[i].SetOff();
            }
        }
        if (numKeys >= 3)
        {
            // Dismiss, condition has been fulfilled!
            EndModal(0);
        }
        DeveloperCheatRoot.SetActiveRecursively(false);
    }

    void AskFriends(UIEvent e)
    {
        FiberCtrl.Pool.Run(AskFriendsCr());
    }

    IEnumerator AskFriendsCr()
    {
        yield return FacebookUtils.EnsureLoggedInAndUserRegistered();

        if (Director.FacebookClient.IsSessionValid)
        {
            yield return Director.ViewManager.ShowModalOverlayCr("FacebookAskForKeysView", null, delegate(object modalResult)
            {
            });
        }
    }

    void UnlockNow(UIEvent e)
    {
        // On a successful purchase it adds only the missing keys, both to the saved total and
        // locally. For example, with numKeys 1 it adds 2, and UpdateUI then ends the modal. A
        // non-null error leaves everything unchanged.
        new Fibers.Fiber(BuyManager.DoHardCurrencyPurchase(BuyOptionID.Bundle25_1, delegate(object error) 
        {
            if (error == null)
            {
                Director.UserSettingsManager.Keys += Mathf.Max(0, 3 - numKeys);
                numKeys += Mathf.Max(0, 3 - numKeys);
                UpdateUI();
            }
        }));
    }

    void UnlockNow_Developer(UIEvent e)
    {
    }

    void Close(UIEvent e)
    {
        EndModal(0);
    }
}
