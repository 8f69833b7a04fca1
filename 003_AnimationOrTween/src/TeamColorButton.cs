/*
 * A toggle for one team color. Setting TeamColor tints the sprite and checks the toggle when the
 * color code matches either saved host or guest color. Turning the toggle on saves the code under
 * the host or guest key, chosen by the color's team, and flags the profile as dirty.
 */
using UnityEngine;

public class TeamColorButton : MonoBehaviour {

	TeamColor _teamColor = null;

	public UISprite colorSprite = null;
	public UISprite frameSprite = null;
	public UISprite okSprite = null;

	public TeamColor TeamColor
	{
		set{
			_teamColor = value;
			colorSprite.color = _teamColor.teamColor;
			// Both saved keys are compared whatever the color's team, so a code matching either
			// one starts checked.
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
	/// Only a switch to on is handled. TEAM_1 writes color_host, TEAM_2 writes color_guest, and the
	/// dirty flag is set in every on case.
	/// </summary>
	public void SM_OnActivate(bool state)
	{
		if (state)
		{
            if (_teamColor.Team == Team.TEAM_1)
			{
				PlayerPrefsExt.SetString("color_host", _teamColor.teamColorCode);
			} 
			if (_teamColor.Team == Team.TEAM_2)
			{
				PlayerPrefsExt.SetString("color_guest", _teamColor.teamColorCode);
			}

            // Flags the profile so the changed color can be picked up by NetworkController.
            NetworkController.IsProfileDirty = true ;
		}

		
		
	}

}
