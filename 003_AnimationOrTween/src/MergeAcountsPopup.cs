/*
 * On Steam the first label shows the Steam player id, elsewhere the Facebook name. The second
 * label shows the merge email.
 */
using UnityEngine;

public class MergeAcountsPopup : MonoBehaviour {

	public UILabel facebookLabel;
	
	public UILabel emailLabel;
	
	public int MaxUsernameLength = 25;

	// Use this for initialization
	void Start () {
        string name = NetworkController.Instance.FacebookName;
		string nameFirst = NetworkController.Instance.FacebookFirst;

		if (Platform.IsSteam())
		{
			string id = SteamManager.Instance.GetSteamPlayerID();
            facebookLabel.text = string.Format(Localization.Get("const_YourSteamId"), id);
		}
		else
		{
			// Names longer than MaxUsernameLength use the first name instead; for example, a
			// 30-character name over the limit of 25.
			string resultName = (name.Length <= MaxUsernameLength) ? name : nameFirst;
			facebookLabel.text = string.Format(Localization.Get("const_FacebookLabelMerge"), resultName);
		}
		emailLabel.text = string.Format(Localization.Get("const_EpicArenaLabelMerge"), NetworkController.Instance.MergeEmail);
	}
	
}
