/*
 * Fills a versus popup from a GameReference when Init is called: both avatar textures and team
 * tints, both nicknames, a title and description, and the ranked flag. Init is the only entry
 * point and reads the UI fields assigned in the inspector, so they must all be set before it runs.
 * Whether an opponent name is present decides between the queued-search texts and the
 * challenge-sent texts.
 */
using UnityEngine;

public class GameQueuedPopup : MonoBehaviour
{
    private GameReference m_GameReference;

    public UITexture     avatarMy;
    public UITexture     avatarOpponent;
    public UILabel       nicknameMy;
    public UILabel       nicknameOpponent;
    public UILabel       title;
    public UILabel       description;
    public VersusIconsSwitcher versusIconsSwitcher;

    /// <summary>
    /// These are keys passed to Localization.Get; the displayed text comes from the localization
    /// tables.
    /// </summary>
    private string m_RandomOpponenteKey = "const_RandomOpponent";
    private string m_GameIsQueued       = "const_GameIsQueued";
    private string m_ChallengeHasBeenMade       = "const_ChallengeHasBeenMade";
    private string m_SearchingForOpponent       = "const_SearchingForOpponent";
    private string m_WaitingToAccept            = "const_WaitingToAccept";

    // Use this for initialization
    public void    Init(GameReference _gameReference)
    {
        m_GameReference = _gameReference;

        avatarMy.     mainTexture  = AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader;
        // The "_TeamColor" shader property needs a material to write to, so when none is assigned
        // one is built from the widget's shader and given the avatar texture.
        if (avatarMy.material == null)
        {
            Material _material  = new Material(avatarMy.shader);
            _material.mainTexture = avatarMy.mainTexture;
            avatarMy.material = _material;
        }
        avatarMy.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
        avatarOpponent.mainTexture      = AvatarsConfig.instance.GetAvatarByUID(m_GameReference.toPlayer.avatarId).SpriteLoader;
        if (avatarOpponent.material == null)
        {
            Material _material  = new Material(avatarOpponent.shader);
            _material.mainTexture = avatarOpponent.mainTexture;
            avatarOpponent.material = _material;
        }

        Color _teamColor    = TeamColorsConfig.Instance.GetTeamColorByUID(m_GameReference.toPlayer.colorHost);
        // White is treated as no usable host color, so the opponent falls back to the TEAM_2
        // color.
        if (_teamColor != Color.white)
        {
            avatarOpponent.material.SetColor("_TeamColor", _teamColor);
        }
        else
        {
            avatarOpponent.material.SetColor("_TeamColor", (Color)TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_2).color);
        }

        nicknameOpponent.text           = m_GameReference.opponentName == string.Empty ? Localization.Get(m_RandomOpponenteKey) : m_GameReference.opponentName;

        nicknameMy.                  text = PlayerPrefsExt.GetString("username");

        // Only an exact empty string selects the queued branch; a null opponentName compares
        // unequal and lands in the challenge branch.
        if (m_GameReference.opponentName == string.Empty)
        {
            title.                      text = Localization.Get(m_GameIsQueued);
            description.                text = Localization.Get(m_SearchingForOpponent);
        }
        else
        {
            title.                      text = Localization.Get(m_ChallengeHasBeenMade);
            description.                text = string.Format(Localization.Get(m_WaitingToAccept), m_GameReference.opponentName);
        }

        versusIconsSwitcher.IsRanked = m_GameReference.isRanked;

    }
}
