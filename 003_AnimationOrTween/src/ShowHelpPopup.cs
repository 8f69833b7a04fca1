/*
 * A click broadcasts "ShowHelpInfo" with this game object to any listener.
 */
using UnityEngine;

public class ShowHelpPopup : MonoBehaviour {

	public void SM_OnClick() {
        Messenger.Broadcast<GameObject>("ShowHelpInfo", gameObject);
    }
	
    public void OnClick() {
        this.SM_OnClick();
    }
}
