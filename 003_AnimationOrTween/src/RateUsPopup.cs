using UnityEngine;

public class RateUsPopup : MonoBehaviour
{
    public bool isAuto;

    public void SM_RateUs()
    {
        PopupStack.Instance.CloseLast();
        Messenger.Broadcast("OnRateUs");
    }

    public void SM_OnCancelRateUs()
    {
        PopupStack.Instance.CloseLast();
        // isAuto tells the controller whether this was the automatic prompt.
        Messenger.Broadcast("CancelRateUs", isAuto);
    }
}
