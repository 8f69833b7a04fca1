/*
 * Fills one friend row from a preferences response: name, avatar, team tint, blitz mark and rank
 * sprite. It keeps that response so the challenge and profile buttons act on the same friend.
 */
using UnityEngine;

public class ChallengeFriendPrefab : MonoBehaviour {
	public UILabel nickName;
	public UITexture avatar;
	public GameObject blitzAvailableCheckmark;
	public UISprite rank;
	private PreferencesResponse preferences;
	
	public void FillInfo(PreferencesResponse preferences) {
		this.preferences = preferences;
		nickName.text = preferences.Name;
		avatar.mainTexture = AvatarsConfig.instance.GetAvatarByUID(preferences.avatarId).SpriteLoader;	
		
		// An avatar without a material gets one built from its shader and texture, so the tint
		// below has a material to write to.
		if (avatar.material == null)
		{
			Material m = new Material(avatar.shader);
			m.mainTexture = avatar.mainTexture;
			
			avatar.material = m;
		}

		// A colorHost of 0 falls back to the TEAM_2 colour.
		if (preferences.colorHost != 0){
			avatar.material.SetColor("_TeamColor", TeamColorsConfig.Instance.GetTeamColorByUID(preferences.colorHost));
		}else{
			avatar.material.SetColor("_TeamColor", TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_2).color);
		}

		blitzAvailableCheckmark.SetActive(preferences.blitz);
		
		rank.spriteName = "rank_small_" + preferences.rank.ToString();
	}
	
	public void SM_OnChallenge() {
		Messenger.Broadcast<PreferencesResponse>("OnSearchFriend", preferences);
	}

	public void OnShowUserProfilePopupEvent(){
		NetworkController.Instance.GetUserProfile(preferences.Name);
	}
}
