/*
 * Closes the popup through PopupStack, then broadcasts the choice; cancel sends isAuto so only
 * automatic prompts are rescheduled.
 */
using UnityEngine;

public class RateUsPopup : MonoBehaviour
{
    public bool isAuto;

    public void SM_RateUs()
    {
        PopupStack.Instance.OnClose();
        Messenger.Broadcast("OnRateUs");
    }

    public void SM_OnCancelRateUs()
    {
        PopupStack.Instance.OnClose();
        Messenger.Broadcast("CancelRateUs", isAuto);
    }
}
