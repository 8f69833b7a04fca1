/*
 * Requests a full-screen ad through TapjoyPlugin and disables this object's BoxCollider, so
 * further taps do not reach it. The collider comes back when an OnVideoLoaded message arrives or
 * the object is re-enabled. The offerwall call leaves the collider untouched.
 */
using UnityEngine;

public class FreeCoinsController : MonoBehaviour 
{
    public bool isSimpleOffer = true;

    private BoxCollider mainCollider;

    void Awake()
    {
        mainCollider = gameObject.GetComponent<BoxCollider>();
    }

    void OnEnable()
    {
        Messenger.AddListener("OnVideoLoaded", OnVideoLoaded);
        if (mainCollider != null)
            mainCollider.enabled = true;
    }

    void OnDisable()
    {
        Messenger.RemoveListener("OnVideoLoaded", OnVideoLoaded);
    }

    void OnVideoLoaded()
    {
        if (mainCollider != null)
            mainCollider.enabled = true;
    }

    public void SM_ShowTapJoyVideo()
    {
        TapjoyPlugin.GetFullScreenAdWithCurrencyID(TapjoyPluginController.CurrencyID);
        if (mainCollider != null)
            mainCollider.enabled = false;
    }

    public void SM_ShowTapJoyOfferwall()
    {
        TapjoyPlugin.ShowOffersWithCurrencyID(TapjoyPluginController.CurrencyID, false);
    }
}
