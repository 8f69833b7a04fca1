/*
 * Fills one leaderboard row with position, name, elo, level and rank art. One InitData overload
 * takes a UserScoreboard entry; the other reads the local player's saved values from
 * PlayerPrefsExt and always shows "#" as position. SetEmpty and SetName adjust labels afterwards,
 * and the profile stored by the first overload is what the show-profile handler uses.
 */
using UnityEngine;

public class ProfileLeaderboardNew : MonoBehaviour
{
    public UILabel position;
    public UILabel username;
    public UILabel elo;
    public UILabel level;
    public UILabel rankName;
    public UITexture rankBigSprite;
    public UISprite rankSmallSprite;

    private UserScoreboard profile;

    public void InitData(UserScoreboard profile)
    {
        this.profile = profile;

        // A rank of 0 shows "#" instead of a number.
        position.text = this.profile.Rank == 0 ? "#" : this.profile.Rank.ToString();
        username.text = this.profile.Name ?? string.Empty;
        elo.text = this.profile.elo.ToString();
        level.text = this.profile.levels.ToString();
        if (rankName != null)
        {
            rankName.text = Localization.Localize("rank.name_" + this.profile.score_ranked_rank);
        }

        if (rankBigSprite != null)
        {
            // With score_ranked_rank 3 this loads "Ranks/rank_3", and the small sprite below
            // becomes "rank_small_3".
            rankBigSprite.mainTexture = ResourcesHelper.GetAtlasTexture("Ranks/rank_" + this.profile.score_ranked_rank) as Texture2D;
            // A material is created from the texture's shader with the loaded texture only when
            // none exists; later calls keep that material.
            if (rankBigSprite.material == null)
            {
                Material material = new Material(rankBigSprite.shader);
                material.mainTexture = rankBigSprite.mainTexture;
                rankBigSprite.material = material;
            }
        }

        if (rankSmallSprite != null)
        {
            rankSmallSprite.spriteName = "rank_small_" + this.profile.score_ranked_rank;
        }
    }

    public void InitData()
    {
        position.text = "#";
        username.text = PlayerPrefsExt.GetString("username");
        elo.text = PlayerPrefsExt.GetInt("elo").ToString();
        level.text = PlayerPrefsExt.GetInt("level").ToString();
        if (rankName != null)
        {
            rankName.text = Localization.Localize("rank.name_" + PlayerPrefsExt.GetInt("rank").ToString());
        }

        if (rankBigSprite != null)
        {
            rankBigSprite.mainTexture = ResourcesHelper.GetAtlasTexture("Ranks/rank_" + PlayerPrefsExt.GetInt("rank").ToString()) as Texture2D;
            if (rankBigSprite.material == null)
            {
                Material material = new Material(rankBigSprite.shader);
                material.mainTexture = rankBigSprite.mainTexture;
                rankBigSprite.material = material;
            }
        }

        if (rankSmallSprite != null)
        {
            rankSmallSprite.spriteName = "rank_small_" + PlayerPrefsExt.GetInt("rank").ToString();
        }
    }

    public void SetEmpty()
    {
        // Only position, name and elo are cleared; level and rank visuals keep their previous
        // values.
        position.text = string.Empty;
        username.text = string.Empty;
        elo.text = string.Empty;
    }

    public void SetName(string name)
    {
        username.text = name;
    }

    public void OnShowUserProfilePopupEvent()
    {
		// profile is set only by the UserScoreboard overload of InitData, so that overload must
		// run before this handler.
		NetworkController.Instance.GetUserStatsByIDAsync(profile.src_prefs);
    }
}
