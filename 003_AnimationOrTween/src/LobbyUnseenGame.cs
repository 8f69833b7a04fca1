/*
 * Fills a lobby row for an entry of the network controller's unseen-games list: the opponent's
 * name and avatar, an unseen counter, a result line and the ranked icon. PLAYER2WON shows the lost
 * text, while PLAYER1WON, DECLINED and REVOKED all show the won text. Any other status leaves
 * infoLabel as it was.
 */
using UnityEngine;

public class LobbyUnseenGame : MonoBehaviour
{
    public UILabel labelName;

    public GameReference game;

    public int UnseenGamesCounter;

    public Indicator indicator;

    public UITexture opponentAvatar;

    public UILabel infoLabel;

    public VersusIconsSwitcher versusIconsSwitcher;

    private string wonKey = "const_YouHaveRecentlyWon";

    private string lostKey = "const_YouHaveRecentlyLost";

    public void Load()
    {
        UpdateName();
        UpdateOpponentAvatar();

        UpdateIndicator();
        if (game.status == (int) Constants.GameStatus.PLAYER2WON)
        {
            infoLabel.text = Localization.Get(lostKey);
        }
        if (game.status == (int) Constants.GameStatus.PLAYER1WON ||
            game.status == (int) Constants.GameStatus.DECLINED ||
            game.status == (int) Constants.GameStatus.REVOKED)
        {
            infoLabel.text = Localization.Get(wonKey);
        }

        if (GetComponent<UIPanel>() != null)
        {
            Destroy(GetComponent<UIPanel>());
        }

        versusIconsSwitcher.IsRanked = game.isRanked;
    }

    public void UpdateIndicator()
    {
        // The counter shows the size of the whole unseen list, not a count for this game. At
        // exactly 1 the indicator is hidden, and nothing here shows it again for larger counts.
        indicator.LablelValue = NetworkController.Instance.unseenGames.size;

        if (indicator.LablelValue == 1)
        {
            indicator.gameObject.SetActive(false);
        }
    }

    public void UpdateName()
    {
        labelName.text = game.name;

        if (game.status == (int) Constants.GameStatus.WAITING_FOR_OPPONENT)
        {
            labelName.text = Localization.Get("const_Unknown");
        }
    }

    /// <summary>
    /// Uses the same avatar and team-color steps as the lobby game row, keyed by toPlayer.avatarId.
    /// </summary>
    public void UpdateOpponentAvatar()
    {
        opponentAvatar.mainTexture = AvatarsConfig.instance.GetAvatarByUID(game.toPlayer.avatarId).SpriteLoader;
        if (opponentAvatar.material == null)
        {
            opponentAvatar.material = new Material(opponentAvatar.shader);
            opponentAvatar.material.mainTexture = opponentAvatar.mainTexture;
        }

        if (game.opponentTeam != 0)
        {
            opponentAvatar.material.SetColor("_TeamColor", TeamColorsConfig.Instance.GetTeamColorByUID(game.opponentTeam));
        }
        else
        {
            opponentAvatar.material.SetColor("_TeamColor", game.LastPlayer == 0 ? TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_1).Color : TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_2).Color);
        }

    }

    public void SM_ClearUnseen()
    {

        // The controller's cleanup runs first, then the game is removed from the list, then
        // OnCleanupUnseen is broadcast, so listeners see the list without this game.
        NetworkController.Instance.CleanUpUnseenGame(game);
        NetworkController.Instance.unseenGames.Remove(game);
        Messenger.Broadcast("OnCleanupUnseen");
    }

    public void SM_PlayGame()
    {
        Messenger.Broadcast<GameReference>("EnterGame", game);
    }
}
