/*
 * Fills the widgets of a loading and versus screen for a match between a host side and a guest
 * side, and shows or hides its sections. Names, avatars, team art, turn, game type and rank stats
 * come from UIDs, config singletons, a GameReference and locally stored PlayerPrefsExt values.
 * Most setters do nothing when their target reference is unassigned, so a prefab can leave parts
 * unwired. The methods share no state beyond these serialized references, so they can be called in
 * any order.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	public UITexture hostAvatar;

	public GameObject hostCrown;

	public UILabel hostName;

	public UITexture guestAvatar;

	public GameObject guestCrown;

	public UILabel guestName;

	public UITexture hostTeam;

	public UITexture guestTeam;

	public UISprite hostColorSprite;

	public UISprite guestColorSprite;

	public UILabel hostTeamName;

	public UILabel guestTeamName;

	public UILabel hostLevel;

	public UILabel guestLevel;

	public UILabel hostWins;

	public UILabel guestWins;

	public UILabel hostLoses;

	public UILabel guestLoses;

	public UILabel hostRankName;

	public UILabel guestRankName;

	public UILabel hostElo;

	public UILabel guestElo;

	public UITexture hostRank;

	public UITexture guestRank;

	public UILabel LabelTurn;

	public GameTypeIndicator gameTypeIndicator;

	public GameObject backFromGameScreen;

	public GameObject enterToChallengeOrTutorialScreen;

	public GameObject playersData;

	public VersusIconsSwitcher versusIconsSwitcher;

	public GameObject LoadingStaff;

	public UILabel nameOfLoadingMode;

	public UILabel titleLabel;

	public UITexture backSprite;

	public UITexture iconEnteringTexture;

	public GameObject backSpriteArabicGirl;

	public GameObject challengesBackground;

	public UILabel backLabel;

	public void SM_SetName(string hostName, string guestName)
	{
		if (this.hostName != null)
		{
			this.hostName.text = hostName;
		}
		if (this.guestName != null)
		{
			this.guestName.text = guestName;
		}
	}

	/// <summary>
	/// Resolves each avatar UID to its texture and tints it through the material's "_TeamColor"
	/// property, and also colours the matching side sprite.
	/// </summary>
	public void SM_SetAvatars(int hostAvatarUID, int hostTeamUID, int guestAvatarUID, int guestTeamUID)
	{
		if (this.hostAvatar != null)
		{
			// DownloadAvatar is cleared before the avatar's SpriteLoader texture is read.
			Avatar avatarByUID = AvatarsConfig.instance.GetAvatarByUID(hostAvatarUID);
			avatarByUID.DownloadAvatar = false;
			this.hostAvatar.mainTexture = avatarByUID.SpriteLoader;
			// SetColor needs a material, so when the widget has none a new one is built from its
			// shader and given the current texture.
			if (this.hostAvatar.material == null)
			{
				Material material = new Material(this.hostAvatar.shader);
				material.mainTexture = this.hostAvatar.mainTexture;
				this.hostAvatar.material = material;
			}
			Color teamColorByUID = TeamColorsConfig.Instance.GetTeamColorByUID(hostTeamUID);
			if (this.hostAvatar.material == null)
			{
				Material material2 = new Material(this.hostAvatar.shader);
				material2.mainTexture = this.hostAvatar.mainTexture;
				this.hostAvatar.material = material2;
			}
			// Color.white counts as "no team colour": in that case the host falls back to the
			// TEAM_1 colour and the guest, below, to TEAM_2.
			if (teamColorByUID != Color.white)
			{
				this.hostAvatar.material.SetColor("_TeamColor", teamColorByUID);
				this.hostColorSprite.color = teamColorByUID;
			}
			else
			{
				this.hostAvatar.material.SetColor("_TeamColor", TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_1).color);
				this.hostColorSprite.color = TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_1).color;
			}
		}
		if (this.guestAvatar != null)
		{
			Avatar avatarByUID2 = AvatarsConfig.instance.GetAvatarByUID(guestAvatarUID);
			avatarByUID2.DownloadAvatar = false;
			this.guestAvatar.mainTexture = avatarByUID2.SpriteLoader;
			Color teamColorByUID2 = TeamColorsConfig.Instance.GetTeamColorByUID(guestTeamUID);
			if (this.guestAvatar.material == null)
			{
				Material material3 = new Material(this.guestAvatar.shader);
				material3.mainTexture = this.guestAvatar.mainTexture;
				this.guestAvatar.material = material3;
			}
			if (teamColorByUID2 != Color.white)
			{
				this.guestAvatar.material.SetColor("_TeamColor", teamColorByUID2);
				this.guestColorSprite.color = teamColorByUID2;
			}
			else
			{
				this.guestAvatar.material.SetColor("_TeamColor", TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_2).color);
				this.guestColorSprite.color = TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_2).color;
			}
		}
	}

	public void SM_SetCrowns(bool leaderHost, bool leaderGuest)
	{
		if (this.hostCrown != null)
		{
			this.hostCrown.SetActive(leaderHost);
		}
		if (this.guestCrown != null)
		{
			this.guestCrown.SetActive(leaderGuest);
		}
	}

	public void SM_SetImage(string mapPath)
	{
		if (this.backSprite != null)
		{
			ResourcesHelper.ClearTextureSlot(this.backSprite);
			ResourcesHelper.AsignUITextureResFromLocalFolder(this.backSprite, mapPath);
			this.backSprite.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Reloads the icon only when it is empty or shows a different image, judged by comparing the
	/// texture name with the file name of mapPath without its extension. For example, with mapPath
	/// "Maps/desert.png" and a current texture named "desert", nothing is reloaded.
	/// </summary>
	public void OnSetBottomLoadingImage(string mapPath)
	{
		if (this.backSprite != null && (this.iconEnteringTexture.mainTexture == null || (this.iconEnteringTexture.mainTexture != null && this.iconEnteringTexture.mainTexture.name != System.IO.Path.GetFileNameWithoutExtension(mapPath))))
		{
			ResourcesHelper.ClearTextureSlot(this.iconEnteringTexture);
			ResourcesHelper.AsignUITextureResFromLocalFolder(this.iconEnteringTexture, mapPath);
			this.iconEnteringTexture.MakePixelPerfect();
		}
	}

	public void OnClearBottomLoadingImage()
	{
		ResourcesHelper.ClearTextureSlot(this.iconEnteringTexture);
	}

	/// <summary>
	/// Unlike most setters here, this one and SM_SetTitleBack use their label without a null check.
	/// </summary>
	public void SM_SetTitle(string title)
	{
		this.nameOfLoadingMode.text = title;
	}

	public void SM_SetTitleBack(string title)
	{
		this.backLabel.text = title;
	}

	/// <summary>
	/// The ranked flag is pushed to the versus icons only when the panel is being shown and a game
	/// is supplied, so hiding the panel leaves the icons as they were.
	/// </summary>
	public void SM_SwitchPlayersData(bool isActive, GameReference m_ultimateGame)
	{
		if (this.playersData != null)
		{
			this.playersData.SetActive(isActive);
			if (isActive && m_ultimateGame != null)
			{
				this.versusIconsSwitcher.IsRanked = m_ultimateGame.isRanked;
			}
		}
	}

	public void OnSwitchLoadingAnimation(bool isActive)
	{
		if (this.LoadingStaff != null)
		{
			this.LoadingStaff.SetActive(isActive);
		}
	}

	public void OnSwitchReturnLabel(bool isActive)
	{
		if (this.backFromGameScreen != null)
		{
			this.backFromGameScreen.SetActive(isActive);
		}
	}

	public void OnSwitchChallengesBackground(bool isActive)
	{
		if (this.challengesBackground != null)
		{
			this.challengesBackground.SetActive(isActive);
		}
	}

	public void OnSwitchEnterForm(bool isActive)
	{
		if (this.enterToChallengeOrTutorialScreen != null)
		{
			this.enterToChallengeOrTutorialScreen.SetActive(isActive);
		}
	}

	public void OnSwitchLoadingImage(bool isActive)
	{
		if (this.backSpriteArabicGirl != null)
		{
			this.backSpriteArabicGirl.SetActive(isActive);
		}
	}

	public void OnSetBottomLabel(string newStr)
	{
		if (this.titleLabel != null)
		{
			this.titleLabel.text = newStr;
		}
	}

	/// <summary>
	/// Looks up both team configs by UID and shows their store pictures and localized names. The
	/// "as" cast leaves the texture null if the loaded asset is not a Texture2D.
	/// </summary>
	public void OnChangeTeams(int host, int guest)
	{
		TeamConfig teamByUID = TeamsConfig.Instance.GetTeamByUID(host);
		this.hostTeam.mainTexture = (ResourcesHelper.Load(teamByUID.StorePicture, typeof(Texture2D)) as Texture2D);
		this.hostTeamName.text = Localization.Get(teamByUID.localizationKey);
		teamByUID = TeamsConfig.Instance.GetTeamByUID(guest);
		this.guestTeam.mainTexture = (ResourcesHelper.Load(teamByUID.StorePicture, typeof(Texture2D)) as Texture2D);
		this.guestTeamName.text = Localization.Get(teamByUID.localizationKey);
	}

	/// <summary>
	/// The shown turn is currentTurn + 1, except for challenge values 5 and 6, which show
	/// currentTurn unchanged. For example, currentTurn 0 with challenge 1 shows "1", while with
	/// challenge 5 it shows "0".
	/// </summary>
	public void SM_SetTurn(GameReference gr)
	{
		UILabel turnLabel = this.LabelTurn;
		int num = gr.currentTurn;
		if (gr.challenge != 6 && gr.challenge != 5)
		{
			num = gr.currentTurn + 1;
		}
		turnLabel.text = num.ToString();
	}

	public void SM_SetGameType(GameReference gr)
	{
		this.gameTypeIndicator.Configure(gr.isQuickmatch, gr.isRanked);
	}

	/// <summary>
	/// Picks which side shows the opponent: when opponentId is 1 the opponent's rank goes to the
	/// guest widgets and the local player's stored stats to the host widgets, otherwise the two are
	/// swapped.
	/// </summary>
	public void SM_SetPlayersStats(GameReference gr)
	{
		if (gr.opponentId == 1)
		{
			this.guestLevel.text = gr.opponent.rank.level.ToString();
			this.guestElo.text = gr.opponent.rank.elo.ToString();
			this.guestLoses.text = gr.opponent.rank.losses.ToString();
			this.guestWins.text = gr.opponent.rank.wins.ToString();
			// The rank name builds both a localization key and a resource path. For example, rank
			// 3 gives "rank.name_3" and "Ranks/rank_3".
			this.guestRankName.text = Localization.Get("rank.name_" + gr.opponent.rank.name.ToString());
			this.guestRank.mainTexture = (ResourcesHelper.Load("Ranks/rank_" + gr.opponent.rank.name.ToString(), typeof(Texture2D)) as Texture2D);
			// The local player's figures are read from PlayerPrefsExt under the keys "level",
			// "elo", "games_lost", "games_won" and "rank", not from the GameReference.
			this.hostLevel.text = PlayerPrefsExt.GetInt("level").ToString();
			this.hostElo.text = PlayerPrefsExt.GetInt("elo").ToString();
			this.hostLoses.text = PlayerPrefsExt.GetInt("games_lost").ToString();
			this.hostWins.text = PlayerPrefsExt.GetInt("games_won").ToString();
			this.hostRankName.text = Localization.Get("rank.name_" + PlayerPrefsExt.GetInt("rank").ToString());
			this.hostRank.mainTexture = (ResourcesHelper.Load("Ranks/rank_" + PlayerPrefsExt.GetInt("rank").ToString(), typeof(Texture2D)) as Texture2D);
			return;
		}
		this.hostLevel.text = gr.opponent.rank.level.ToString();
		this.hostElo.text = gr.opponent.rank.elo.ToString();
		this.hostLoses.text = gr.opponent.rank.losses.ToString();
		this.hostWins.text = gr.opponent.rank.wins.ToString();
		this.hostRankName.text = Localization.Get("rank.name_" + gr.opponent.rank.name.ToString());
		this.hostRank.mainTexture = (ResourcesHelper.Load("Ranks/rank_" + gr.opponent.rank.name.ToString(), typeof(Texture2D)) as Texture2D);
		this.guestLevel.text = PlayerPrefsExt.GetInt("level").ToString();
		this.guestElo.text = PlayerPrefsExt.GetInt("elo").ToString();
		this.guestLoses.text = PlayerPrefsExt.GetInt("games_lost").ToString();
		this.guestWins.text = PlayerPrefsExt.GetInt("games_won").ToString();
		this.guestRankName.text = Localization.Get("rank.name_" + PlayerPrefsExt.GetInt("rank").ToString());
		this.guestRank.mainTexture = (ResourcesHelper.Load("Ranks/rank_" + PlayerPrefsExt.GetInt("rank").ToString(), typeof(Texture2D)) as Texture2D);
	}
}
