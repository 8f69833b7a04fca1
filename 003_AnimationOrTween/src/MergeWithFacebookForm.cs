/*
 * Shows which account the user is signed in with: the Steam user name on Steam, otherwise the
 * stored email. It asks NetworkController to connect whenever the application regains focus, and
 * while enabled it opens the merge-accounts popup on "ShowMergePopup". Submit does nothing.
 */
using UnityEngine;

public class MergeWithFacebookForm : MonoBehaviour {
	
	
	public GameObject GUIController; 
	public UILabel emailLable;
	
	void OnEnable()
	{
        var email = PlayerPrefsExt.GetString("email");

	    if (Platform.isSteam)
	    {
            
            this.emailLable.text = string.Format(Localization.Localize("const_YourSteamId"), SteamManager.Instance.GetUserName());
	    }
	    else
	    {
	        this.emailLable.text = Localization.Localize("lbl_YourEmail") + " " + email;
	    }

		Messenger.AddListener("ShowMergePopup", ShowMergePopup);
	}
	
	void OnDisable(){
		Messenger.RemoveListener("ShowMergePopup", ShowMergePopup);
	}
	/// <summary>
	/// Only a gain of focus triggers the connect call; losing focus does nothing.
	/// </summary>
	void OnApplicationFocus(bool focusStatus){
		if(focusStatus){
			
			NetworkController.Instance.IM_Connect();
			
		}
	}
	public void SM_OnSubmit(){
	}
	bool IsValid()
	{
		return true;
	}
	
	
	void SM_OnFacebook(){
        NetworkController.Instance.FacebookLogin();
	}
	void ShowMergePopup(){
        var popup = (GameObject)Instantiate((ResourcesHelper.Load("HUD/MergeAccountsContentPrefab", typeof(GameObject)) as GameObject));
        PopupStack.Instance.OpenPopup(popup);
	}
}
