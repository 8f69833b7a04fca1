/*
 * A profile-screen color toggle set up like TeamColorButton. Switching it on broadcasts the color
 * as ChangeCurrentColor instead of saving preferences.
 */
using UnityEngine;

public class TeamColorProfileButton : MonoBehaviour {

	TeamColor _teamColor = null;

	public UISprite colorSprite = null;
	public UISprite frameSprite = null;
	public UISprite okSprite = null;

    public TeamColor TeamColor
	{
		set{
			_teamColor = value;
			colorSprite.color = _teamColor.teamColor;
			// Starts checked if the code matches the saved host or guest color.
			gameObject.GetComponent<UIToggle>().value = (_teamColor.teamColorCode == PlayerPrefsExt.GetString("color_host") ||  _teamColor.teamColorCode == PlayerPrefsExt.GetString("color_guest"));
		}
		get {
			return _teamColor;
		}
	}

	public void DisableCollider()
	{
		collider.enabled = false;
	}
	public void EnableCollider()
	{
		collider.enabled = true;
	}


	/// <summary>
	/// Switching off broadcasts nothing.
	/// </summary>
	public void SM_OnActivate(bool state)
	{
		if (state)
		{
			Messenger.Broadcast<TeamColor>("ChangeCurrentColor", _teamColor);
		}
		
	}

}
