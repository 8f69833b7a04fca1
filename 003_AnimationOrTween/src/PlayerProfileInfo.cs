/*
 * Fills a player profile panel from a PreferencesResponse: name, elo, level, wins, losses, rank
 * art and an avatar tinted with the player's color. The caller passes the profile once through
 * InitData, and every widget is set in that one pass. rankName and rankBigSprite are optional and
 * are skipped when unassigned; the other widgets are written without a null check.
 */
using UnityEngine;

public class PlayerProfileInfo : MonoBehaviour
{
    public UILabel username;
    public UILabel elo;
    public UILabel level;
    public UILabel rankName;
    public UITexture rankBigSprite;
    public UILabel wins;
    public UILabel looses;
    public UITexture avatar;

    private PreferencesResponse profile;

    public void InitData(PreferencesResponse profile)
    {
        this.profile = profile;

        username.text = this.profile.Name ?? string.Empty;
        elo.text = this.profile.elo.ToString();
        level.text = this.profile.level.ToString();
        if (rankName != null)
        {
            // The rank number picks both the localization key and the texture path, so rank 5
            // gives "rank.name_5" here and "Ranks/rank_5" below.
            rankName.text = Localization.Localize("rank.name_" + this.profile.rank);
        }

        if (rankBigSprite != null)
        {
            rankBigSprite.mainTexture = ResourcesHelper.GetAtlasTexture("Ranks/rank_" + this.profile.rank) as Texture2D;
            // rankBigSprite gets its own material, built from its shader and the loaded texture,
            // only when it has none.
            if (rankBigSprite.material == null)
            {
                Material material = new Material(rankBigSprite.shader);
                material.mainTexture = rankBigSprite.mainTexture;
                rankBigSprite.material = material;
            }
        }

        wins.text = this.profile.wins.ToString();
        looses.text = this.profile.losses.ToString();

        avatar.mainTexture = AvatarsConfig.instance.GetAvatarByUID(this.profile.avatarId).icon;
        // The avatar needs a material before the SetColor calls below, so one is built from its
        // shader and icon when missing.
        if (avatar.material == null)
        {
            Material material = new Material(avatar.shader);
            material.mainTexture = avatar.mainTexture;
            avatar.material = material;
        }
        // A colorHost of 0 falls back to the TEAM_1 color; any other value is looked up as a color
        // UID.
        if (this.profile.colorHost != 0)
        {
            avatar.material.SetColor("_TeamColor", TeamColorsConfig.Instance.GetTeamColorByUID(this.profile.colorHost));
        }
        else
        {
            avatar.material.SetColor("_TeamColor", TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_1).color);
        }
    }
}
