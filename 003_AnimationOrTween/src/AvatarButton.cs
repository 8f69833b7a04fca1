using UnityEngine;

public class AvatarButton : MonoBehaviour {

	private Avatar _avatar;
	public Avatar Avatar {
		get {
			return _avatar;
		}
		set {
			_avatar = value;
			// The setter looks up _avatar.uid, so a null avatar throws here.
			avatarSprite.mainTexture = AvatarsConfig.instance.GetAvatarByUID(_avatar.uid).SpriteLoader;
			
			//crate new material with Default shader, because this versions has no team color changer
			if(avatarSprite.material == null) {
				Material tempMaterial = new Material(avatarSprite.shader);
				tempMaterial.mainTexture = avatarSprite.mainTexture;
				avatarSprite.material = tempMaterial;
			}

			// The team colour is set on whatever material ends up on the sprite, whether created
			// here or already present.
			avatarSprite.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
		}
	}
	public UITexture avatarSprite;
	public UISprite frameSprite;
	public UISprite okSprite;

	public void SetFriendSettings(Avatar avatar, bool _isOnline)
	{
		_avatar = avatar;
		
		if(!_isOnline)
		{
			// The offline texture is used when _isOnline is false.
			avatarSprite.mainTexture = AvatarsConfig.instance.GetAvatarByUID(_avatar.uid).icon;
		}
		else
		{
			avatarSprite.mainTexture = AvatarsConfig.instance.GetAvatarByUID(_avatar.uid).SpriteLoader;
		}
		
		//crate new material with Default shader, because this versions has no team color changer
		if(avatarSprite.material == null) {
			Material tempMaterial = new Material(avatarSprite.shader);
			tempMaterial.mainTexture = avatarSprite.mainTexture;
			avatarSprite.material = tempMaterial;
		}

		avatarSprite.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
	}

}
