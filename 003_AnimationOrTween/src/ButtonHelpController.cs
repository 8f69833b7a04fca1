/*
 * Toggles help by broadcasting an activate or deactivate event, chosen by
 * HelpController.isHelpActive.
 */
using UnityEngine;

public class ButtonHelpController : MonoBehaviour
{

    void OnClick()
    {

        // Ignores clicks whose clickTime is within 0.25 s of now.
        if (UICamera.currentTouch.clickTime + 0.25f > Time.realtimeSinceStartup)
        {
            return;
        }

        string action;
        if(HelpController.isHelpActive)
        {
            action = "OnDeActivateHelp";
        } else {
            action = "OnActivateHelp";
        }
        Messenger.Broadcast(action);
    }
}
