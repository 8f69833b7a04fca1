/*
 * Runs the merge-accounts form: it labels the linked Steam user name or Facebook name and passes
 * itself to NetworkController.OnMerge on submit. While enabled it opens the merge-accounts popup
 * when "ShowMergePopup" is sent. Both input fields are cleared when it is disabled.
 */
using UnityEngine;

public class MergeForm : MonoBehaviour {
	
	public GameObject GUIController; 
	public UILabel facebookName;
	public UIInput Email;
	public UIInput Password;
	public int maxUsernameLength = 35;
	
	public string email{
		get{
			return Email.value;
		}
		
		set { if (Email != null) Email.value = value; }
	}
	public string password{
		get{
			return Password.value;
		}
		
		set { if (Password != null) Password.value = value; }
	}
	void Awake(){
	}
	
	void OnEnable()
	{
        var fbName = NetworkController.Instance.FacebookName;
        var fbFirst = NetworkController.Instance.FacebookFirst;
        string facebookName;

	    if (!Platform.isSteam)
	    {
	        // Example: with the default limit of 35, a 40-character Facebook name is replaced by
	        // the first name, while a 35-character one is kept.
	        facebookName = fbName.Length <= maxUsernameLength ? fbName : fbFirst;
	        this.facebookName.text = string.Format(Localization.Localize("const_YourFacebookName"), facebookName);
	    }
	    else
	    {
	        facebookName =SteamManager.Instance.GetUserName();
            this.facebookName.text = string.Format(Localization.Localize("const_YourSteamId"), facebookName);
    	}
	    
		Messenger.AddListener("ShowMergePopup", ShowMergePopup);
	}
	
	void OnDisable(){
		// Empties the password first, then the email, with the same value.
		email = password = string.Empty;
		Messenger.RemoveListener("ShowMergePopup", ShowMergePopup);
	}
	
	public void SM_OnSubmit(){
		if (!IsValid())
			return;

        NetworkController.Instance.OnMerge(this);
	}
	/// <summary>
	/// Always passes, so submit goes straight to the merge call.
	/// </summary>
	bool IsValid()
	{
		return true;
	}
	
	
	
	void SM_OnFacebook(){
        NetworkController.Instance.FacebookLogin();
	}
    public static void ShowMergePopup()
    {
        var popup = (GameObject)Instantiate((ResourcesHelper.Load("HUD/MergeAccountsContentPrefab", typeof(GameObject)) as GameObject));
        PopupStack.Instance.OpenPopup(popup);
    }
}
