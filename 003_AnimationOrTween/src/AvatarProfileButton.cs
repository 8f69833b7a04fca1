/*
 * Fills one avatar entry in a profile list and dims or restores it. UpdateInfo picks the large
 * texture or the icon texture, tints it with the team 1 colour, and checks the toggle when this is
 * the current avatar. Switching the toggle on broadcasts the avatar uid as ChangeBigAvatar.
 */
using UnityEngine;

public class AvatarProfileButton : MonoBehaviour
{
	Avatar avatar;
	public UITexture avatarSprite;
	public UISprite frameSprite;
	public UISprite okSprite;

	public void UpdateInfo( Avatar newAvatar, bool big )
	{
		avatar = newAvatar;

		if( big )
			avatarSprite.mainTexture = AvatarsConfig.instance.GetAvatarByUID( avatar.uid ).SpriteLoader;
		else
			avatarSprite.mainTexture = AvatarsConfig.instance.GetAvatarByUID( avatar.uid ).icon;
	
		// A material is built only when none exists, copying the current texture, so the
		// _TeamColor tint below has a material to go on.
		if (avatarSprite.material == null)
		{
			Material newMaterial = new Material(avatarSprite.shader);
			newMaterial.mainTexture = avatarSprite.mainTexture;
			avatarSprite.material = newMaterial;
		}
		
		avatarSprite.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));

		gameObject.GetComponent<UIToggle>().value = (avatar.uid == AvatarsConfig.instance.GetCurrentAvatar().uid);

	}

	public void disable()
	{

		UIWidget[] uiWidgets = gameObject.GetComponentsInChildren<UIWidget>();
		
		foreach (UIWidget widget in uiWidgets)
		{
			// Fully transparent widgets are skipped so hidden parts stay hidden, and enable raises
			// the dimmed 0.4 back to 1.
			if(widget.color.a != 0)
			{
				Color newColor = widget.color;
				newColor.a = 0.4f;
				widget.color = newColor;
			}
		}

		gameObject.GetComponent<UIButtonScale> ().enabled = false;
		gameObject.GetComponent<UIButton> ().enabled = false;
		gameObject.GetComponent<UIToggle> ().enabled = false;

	}

	public void enable()
	{
		
		UIWidget[] uiWidgets = gameObject.GetComponentsInChildren<UIWidget>();
		
		foreach (UIWidget widget in uiWidgets)
		{
			if(widget.color.a != 0)
			{
				Color newColor = widget.color;
				newColor.a = 1f;
				widget.color = newColor;
			}
		}
		
	gameObject.GetComponent<UIButtonScale> ().enabled = true;
	gameObject.GetComponent<UIButton> ().enabled = true;
	gameObject.GetComponent<UIToggle> ().enabled = true;
	}

	public void SM_OnActivate()
	{
		// UIToggle.current is the toggle raising the event, so only this button's toggle being
		// switched on broadcasts, and switching it off does nothing.
		if( UIToggle.current.gameObject == gameObject && UIToggle.current.value )
		{
			Messenger.Broadcast<int>("ChangeBigAvatar", avatar.uid);
		}
	}
}
