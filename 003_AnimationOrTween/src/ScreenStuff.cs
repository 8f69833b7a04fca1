/*
 * Broadcasts its screen name, top-button set and panel/lobby-button flags as SM_UpdateScreenStuff
 * whenever enabled.
 */
using UnityEngine;

public class ScreenStuff : MonoBehaviour {
    //specific info for each screens
    public string name;
    public GUIController.TopButtonsSet buttonsSet = GUIController.TopButtonsSet.buttonsGenral;
    public bool screenNamePanelActive = true;
    public bool showLobbyButton = true;

    void OnEnable()
    {
        Messenger.Broadcast("SM_UpdateScreenStuff", this);
    }
}
