/*
 * Fills one lobby row from a game reference. Load sets the time labels, the name, the opponent
 * avatar, the win crowns, the team icons, the id label, and the ranked and quickmatch indicators,
 * then drops the row's own UIPanel. UpdateBase refreshes only the two time labels and leaves the
 * other parts as Load set them. Most text comes from localization keys, formatted with relative
 * times from StringFormatter. The button handlers either broadcast the game so it can be entered
 * or ask the network controller for the opponent's profile.
 */
using UnityEngine;

public class LobbyGame : MonoBehaviour {

	public UILabel labelName;
    
	public UILabel labelCreateAt;

	public UILabel labelUpdateAt;

    public UILabel labelGameId;

	public GameReference game;

	public GameObject iconMy;

	public GameObject iconOpponent;

    public UISprite myCrown;

    public UISprite opponentCrown;

    public UISprite iconWaiting;

	public UITexture opponentAvatar;

	public VersusIconsSwitcher versusIconsSwitcher;
    public GameTypeIndicator gameTypeIndicator;

	/// <summary>
	/// These keys are used as format strings, with the time-ago text as the single argument.
	/// </summary>
	private string createdYourTurnKey = "const_Created";

	private string wonKey = "const_YouWon";

	private string lostKey = "const_YouLost";

	public void Load()
	{
		UpdateCreatedAt();
		UpdateLastUpdateAt();
		UpdateName();
		UpdateOpponentAvatar();
		UpdateNumberOfCrowns();
		UpdateIcons();
		
		labelGameId.text = game.gameId.ToString();
		
		versusIconsSwitcher.IsRanked = game.isRanked;

		// Any UIPanel on the row is destroyed at the end of the frame, so an ancestor panel draws
		// the row's widgets instead.
		if (GetComponent<UIPanel>() != null)
		{
			Destroy(GetComponent<UIPanel>());
		}

        gameTypeIndicator.Configure(game.isQuickmatch, game.isRanked);
	}

    /// <summary>
    /// Hides all three markers first, then shows at most one. PLAYER1WON shows my crown, PLAYER2WON
    /// shows the opponent's crown, and waiting, invited or stored games show the waiting icon. Any
    /// other status shows none.
    /// </summary>
    public void UpdateNumberOfCrowns()
    {
        myCrown.gameObject.SetActive(false);
        opponentCrown.gameObject.SetActive(false);
        iconWaiting.gameObject.SetActive(false);
        if (game.status == (int) Constants.GameStatus.PLAYER1WON)
        {
            myCrown.gameObject.SetActive(true);
        }
        else if (game.status == (int) Constants.GameStatus.PLAYER2WON)
        {
            opponentCrown.gameObject.SetActive(true);
        }
        else if (game.status == (int) Constants.GameStatus.WAITING_FOR_OPPONENT 
            || game.status == (int) Constants.GameStatus.INVITED_BY_OPPONENT 
            || game.status == (int) Constants.GameStatus.STORED)
	    {
	        iconWaiting.gameObject.SetActive(true);
	    }
	}

	public void UpdateBase()
	{
		UpdateCreatedAt();
		UpdateLastUpdateAt();
	}

	private void UpdateIcons()
	{
		// A team of 0, or a UID the config does not know, falls back to the random sprite. The
		// sprite is set on each icon's child named Icon.
		if (game.team == 0 || TeamsConfig.Instance.GetTeamByUID(game.team) == null)
		{
			iconMy.transform.Find("Icon").GetComponent<UISprite>().spriteName = "random-120x160";
		}
		else
		{
			iconMy.transform.Find("Icon").GetComponent<UISprite>().spriteName = TeamsConfig.Instance.GetTeamByUID(game.team).TeamLogoSprite;
		}

		if (game.opponentTeam == 0 || TeamsConfig.Instance.GetTeamByUID(game.opponentTeam) == null)
		{
			iconOpponent.transform.Find("Icon").GetComponent<UISprite>().spriteName = "random-120x160";
		}
		else
		{
			iconOpponent.transform.Find("Icon").GetComponent<UISprite>().spriteName = TeamsConfig.Instance.GetTeamByUID(game.opponentTeam).TeamLogoSprite;
		}

        // Random.Range with ints excludes the upper bound, so each icon tilts by a whole 0 to 8
        // degrees, mine one way and the opponent's the other. Rotate adds to the current rotation,
        // so every Load tilts the icons further.
        iconMy.transform.Rotate(new Vector3(0, 0, (float)Random.Range(0, 9)));
        iconOpponent.transform.Rotate(new Vector3(0, 0, (float)-Random.Range(0, 9)));
	}
	
	public void UpdateCreatedAt()
	{
		// Uses lastGameTime, while the other time texts in this class use challengeStartTime.
		labelCreateAt.text = string.Format(Localization.Get(createdYourTurnKey), StringFormatter.GetTimeAgo(game.lastGameTime));
	}

	public void UpdateLastUpdateAt()
	{
		
		// Each listed status picks its own key. Any status not listed, such as STORED, falls
		// through to the default last-move text.
		switch (game.status){
		case (int)Constants.GameStatus.PLAYER1WON:
			labelUpdateAt.text = string.Format(Localization.Get(wonKey), StringFormatter.GetTimeAgo(game.challengeStartTime));
			break;
		case (int)Constants.GameStatus.PLAYER2WON:
			labelUpdateAt.text = string.Format(Localization.Get(lostKey), StringFormatter.GetTimeAgo(game.challengeStartTime));
			break;
		case (int)Constants.GameStatus.INVITED_BY_OPPONENT:
			labelUpdateAt.text = Localization.Get("const_ChallengeNotAccepted");
			break;
		case (int)Constants.GameStatus.PLAYER1_INVITED:
			labelUpdateAt.text = Localization.Get("const_YouChallengedBy");
			break;
		case (int)Constants.GameStatus.WAITING_FOR_OPPONENT:
			labelUpdateAt.text = Localization.Get("const_WaitingForOpponent");
			break;
		case (int)Constants.GameStatus.REVOKED:
                // there is important difference. It should depend on who revoke it
                if (game.LastPlayer == 1) // current game info provide me: 'LastPlayer == 1' as indicator that current player made this action
				{
				    labelUpdateAt.text = string.Format(Localization.Get("const_YouRevokedGame"), StringFormatter.GetTimeAgo(game.challengeStartTime));
				}
				else
				{
                    labelUpdateAt.text = string.Format(Localization.Get("const_RevokedGame"), game.MyOpponent.Avatar.Name, StringFormatter.GetTimeAgo(game.challengeStartTime));
                }
			break;
		// These branches run the opposite way to REVOKED: LastPlayer 1 shows the text that names
		// the opponent, and any other value shows the player's own decline.
		case (int)Constants.GameStatus.DECLINED:
                // there is important difference. It should depend on who declined it
                if (game.LastPlayer == 1)
				{
                    labelUpdateAt.text = string.Format(Localization.Get("const_DeclinedGame"), game.MyOpponent.Avatar.Name, StringFormatter.GetTimeAgo(game.challengeStartTime));
				}
				else
				{
				    labelUpdateAt.text = string.Format(Localization.Get("const_YouDeclinedGame"), StringFormatter.GetTimeAgo(game.challengeStartTime));
				}
			break;
        default:
            labelUpdateAt.text = string.Format(Localization.Get("const_LastMove"), StringFormatter.GetTimeAgo(game.challengeStartTime));
		    break;
		}
	}

	public void UpdateName()
	{
		labelName.text = game.name;

		// A game still waiting for an opponent replaces the stored name with the localized unknown
		// label.
		if (game.status == (int)Constants.GameStatus.WAITING_FOR_OPPONENT)
		{
			labelName.text = Localization.Get("const_Unknown");
		}
	}
	
	public void UpdateOpponentAvatar()
	{
		// The avatar is looked up by toPlayer.avatarId, not by an opponent field.
		opponentAvatar.mainTexture = AvatarsConfig.instance.GetAvatarByUID(game.toPlayer.avatarId).SpriteLoader;
		// A material is built from the widget's shader only when none is set, so the team-color
		// property below has somewhere to go.
		if (opponentAvatar.material == null)
		{
			opponentAvatar.material = new Material(opponentAvatar.shader);
			opponentAvatar.material.mainTexture = opponentAvatar.mainTexture;
		}

        // A nonzero opponent team takes its color by UID. With no team, LastPlayer decides: 0
        // gives TEAM_1's color and any other value gives TEAM_2's.
        if (game.opponentTeam != 0)
        {
            opponentAvatar.material.SetColor("_TeamColor", TeamColorsConfig.Instance.GetTeamColorByUID(game.opponentTeam));
        }
        else
        {
            opponentAvatar.material.SetColor("_TeamColor", game.LastPlayer == 0 ? TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_1).Color : TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_2).Color);
        }

	}

	/// <summary>
	/// Logs the click, then broadcasts EnterGame with this row's game for listeners to open.
	/// </summary>
	public void SM_PlayGame()
	{
	    KontagentEventTracker.Instance.SendEvent("DuelScreenClick", "EnterGame");
        Messenger.Broadcast<GameReference>("EnterGame", game);
	}

    public void OnShowUserProfilePopupEvent()
    {
        NetworkController.Instance.OnShowPlayerProfile(game.MyOpponent.Avatar.UID);
    }
}
