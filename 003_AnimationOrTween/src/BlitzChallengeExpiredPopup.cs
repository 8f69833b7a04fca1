/*
 * Fills a popup telling the player that a blitz challenge expired, with both avatars and nicknames
 * side by side. UpdateInfo does all the work from one GameReference. A userId of 0 stands for a
 * random opponent, which gets the avatar with uid -1 and a localized placeholder name.
 */
using UnityEngine;

/// <summary>
/// Здесь всё пописано на самопальных константах.
/// </summary>
public class BlitzChallengeExpiredPopup : MonoBehaviour
{

	GameReference gameBlitzRef;
	public UITexture avatarMy;
	public UITexture avatarOpponent;
	public UILabel nicknameMy;
	public UILabel nicknameOpponent;
	public UILabel title;
	public UILabel description;
	string EnemyRandom = "const_RandomOpponent";
	string EnemyTitleStringID = "lbl_BlitzChallengeExpiredTitle";
	string EnemyDescriptionStringID = "lbl_BlitzChallengeExpiredDescription";

	public void UpdateInfo (GameReference gb)
	{
		gameBlitzRef = gb;
		avatarMy.mainTexture = AvatarsConfig.instance.GetCurrentAvatar ().SpriteLoader;
		// The material is created once, when missing, so the team colour can be set on it.
		if (avatarMy.material == null) {
			Material newMaterial = new Material (avatarMy.shader);
			newMaterial.mainTexture = avatarMy.mainTexture;
			avatarMy.material = newMaterial;
		}
		avatarMy.material.SetColor ("_TeamColor", TeamHelper.GetTeamColor (Team.TEAM_1));		

		if (gameBlitzRef.userId == 0) {
			avatarOpponent.mainTexture = AvatarsConfig.instance.GetAvatarByUID (-1).SpriteLoader;
		} else {
			avatarOpponent.mainTexture = AvatarsConfig.instance.GetAvatarByUID (gameBlitzRef.toPlayer.avatarId).SpriteLoader;
		}
		if (avatarOpponent.material == null) {
			Material newMaterial = new Material (avatarOpponent.shader);
			newMaterial.mainTexture = avatarOpponent.mainTexture;
			avatarOpponent.material = newMaterial;
		}

		// Only a known opponent gets a tint. If the colorHost lookup returns Color.white, that
		// counts as no colour and the team 2 colour is used.
		if (gameBlitzRef.userId != 0) {
			Color teamColor = TeamColorsConfig.Instance.GetTeamColorByUID (gameBlitzRef.toPlayer.colorHost);
			if (teamColor != Color.white) {
				avatarOpponent.material.SetColor ("_TeamColor", teamColor);
			} else {
				avatarOpponent.material.SetColor ("_TeamColor", TeamColorsConfig.Instance.GetTeamColor (Team.TEAM_2).team2Color);
			}
		}

		nicknameOpponent.text = gameBlitzRef.userId == 0 ? Localization.Localize (EnemyRandom) : gameBlitzRef.name;
		nicknameMy.text = PlayerPrefsExt.GetString ("username");
		title.text = Localization.Localize (EnemyTitleStringID);

		// The stored name is formatted into the description even when the opponent is random.
		description.text = string.Format (Localization.Localize (EnemyDescriptionStringID), gameBlitzRef.name);
	}
}
