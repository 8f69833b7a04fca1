/*
 * Shows host and guest colour choices and saves the picks. Enabling takes the shared config,
 * writes each team's config colour UID into player prefs when the stored value is 0, then sets the
 * two main sprites to the current team colours and fills each swatch list from its team's palette
 * by position. "ChangeCurrentColor" messages set host or guest by the colour's team; accepting
 * saves both UIDs, marks the profile dirty, broadcasts, syncs and closes.
 */
using System.Collections.Generic;

using UnityEngine;

public class ChangeColorPopup : MonoBehaviour
{
	public TeamColorsConfig config;
	public List<TeamColorProfileButton> hostColorSprites = new List<TeamColorProfileButton>();
	public List<TeamColorProfileButton> guestColorSprites = new List<TeamColorProfileButton>();
	public TeamColorProfileButton mainHostColorSprite;
	public TeamColorProfileButton mainGuestColorSprite;


	private TeamColor host;
	private TeamColor guest;
	private Product product;

	public void OnEnable()
	{
		ChangeConfig(TeamColorsConfig.Instance);

		Messenger.AddListener<TeamColor>("ChangeCurrentColor", ChangeCurrentColor);
	}

	public void OnDisable()
	{
		Messenger.RemoveListener<TeamColor>("ChangeCurrentColor", ChangeCurrentColor);
	}

	public void ChangeCurrentColor(TeamColor teamColor)
	{
		if (teamColor.Team == Team.TEAM_1)
		{
			host = teamColor;
		}
		if (teamColor.Team == Team.TEAM_2)
		{
			guest = teamColor;
		}
	}

	public void ChangeConfig(TeamColorsConfig conf)
	{
		config = conf;
		// A stored 0 is treated as no choice yet, so the config's colour becomes the starting
		// value.
		if (PlayerPrefsExt.GetInt("color_host") == 0)
			PlayerPrefsExt.SetInt("color_host", config.GetTeamColor(Team.TEAM_1).UID);
		if (PlayerPrefsExt.GetInt("color_guest") == 0)
			PlayerPrefsExt.SetInt("color_guest", config.GetTeamColor(Team.TEAM_2).UID);

		BuildColorLists();
	}

	private void BuildColorLists()
	{
		mainHostColorSprite.TeamColor = config.GetTeamColor(Team.TEAM_1);
		mainGuestColorSprite.TeamColor = config.GetTeamColor(Team.TEAM_2);
		List<TeamColor> hostColors = config.GetTeamColors(Team.TEAM_1);
		List<TeamColor> guestColors = config.GetTeamColors(Team.TEAM_2);
		// Swatches are filled by index, so each button list must be no longer than its team's
		// colour list or the lookup goes out of range.
		int i = 0;
		foreach (var item in hostColorSprites)
		{
			item.TeamColor = hostColors[i];
			i++;
		}
		i = 0;
		foreach (var item in guestColorSprites)
		{
			item.TeamColor = guestColors[i];
			i++;
		}
	}
	public void OnAcceptChangesEvent()
	{
		PlayerPrefsExt.SetInt("color_guest", guest.UID);
		PlayerPrefsExt.SetInt("color_host", host.UID);
		PlayerPrefsExt.Save();

		NetworkController.IsProfileDirty = true;

		Messenger.Broadcast("UpdateMyAvatar");
		NetworkController.Instance.SyncProfile();

		PopupStack.Instance.OnClose();
	}
}
