using Prime31;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FacebookFriendPrefab : MonoBehaviour
{
	public UILabel nickName;
    public UITexture avatar;
	
	FacebookFriendInfo user;
	bool canShowPopup;
	
	public int maxUsernameLength = 40;
	
	private Texture2D wwwTexture;
	
	public void OnEnable()
	{
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedEvent;	
		FacebookManager.dialogFailedEvent += dialogFailedEvent;	
	}
	public void OnDisable()
	{
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedEvent;	
		FacebookManager.dialogFailedEvent -= dialogFailedEvent;	
	}
	void dialogCompletedEvent(string url)
	{
		// Every row is subscribed, so only the row whose canShowPopup is true shows the message;
		// any completion or failure clears the flag.
		if (url.Contains("request=") && canShowPopup)
		{
			PopupStack.Instance.OnShowMessage("const_FbInviteHasBeenSent");
		}
		canShowPopup = false;
	}
	void dialogFailedEvent(P31Error error)
	{
		canShowPopup = false;
	}
	
	
	public void UpdateFriendInfo(FacebookFriendInfo user)
	{
		this.user = user;
		
		// An in-game friend shows as first name plus game name. Otherwise a name longer than
		// maxUsernameLength (e.g. 45 characters against 40) falls back to first_name.
		if(user.ingameFriend != null) nickName.text = user.first_name +" ("+user.ingameFriend.Name + ")";
		else nickName.text = (user.name.Length <= maxUsernameLength) ? user.name: user.first_name;

		
        StartCoroutine("SC_GetFacebookAvatar", user.pic_square);
	}
	
	IEnumerator SC_GetFacebookAvatar (string url) {

		WWW www = new WWW(url);
		yield return www;
		
		var t = www.texture;

		// A texture of exactly 8 by 8 is not applied, and the avatar keeps its current image.
		if (t.width !=8 || t.height != 8) {

			avatar.material = new Material(avatar.shader);
			avatar.mainTexture = t;
			avatar.MarkAsChanged();
			wwwTexture = t;
		}
		
		www.Dispose();
	}

	public void SM_OnChallenge()
	{
		if(user.ingameFriend != null)
			Messenger.Broadcast<PreferencesResponse>("OnSearchFriend",user.ingameFriend);
	}
	
	public void SM_OnInvite()
	{
		string space = " ";
		string notificationMessage = string.Format(Localization.Get("const_FBInviteMsg")+space+Localization.Get("const_FBInviteMsgUsername"), NicknamesController.GetMainPlayerNickname());

		if(FacebookController.IsAvailable)
		{
		}	
		else
		{
			string token = string.Empty;
			token = FacebookAndroid.getAccessToken();
			
			if (!string.IsNullOrEmpty(token))
			{
				var parameters = new Dictionary<string, string>();
				parameters.Add("title", Localization.Get("const_InviteFriend"));
				parameters.Add("method", "apprequests");
				parameters.Add("message", notificationMessage);
				parameters.Add("to", user.uid.ToString());
				FacebookAndroid.showDialog("apprequests", parameters);
				canShowPopup = true;
			}
		}
	}

}
