using UnityEngine;

public class TeamHelper
{
  public static string GetTeamAvatarUrl(int playerId)
  {
    return TeamsConfig.Instance.GetTeamById(playerId).AvatarURL;
  }

  public static int GetTeamId(Team team)
  {
    if (team == Team.TEAM_1)
      return GameController.TeamId1;
    if (team == Team.TEAM_2)
      return GameController.TeamId2;

    return -1;
  }

  public static string GetTeamAvatarUrl(Team team)
  {
    if (team == Team.TEAM_1)
      return GetTeamAvatarUrl(GameController.TeamId1);
    if (team == Team.TEAM_2)
      return GetTeamAvatarUrl(GameController.TeamId2);

    return string.Empty;
  }

  public static Color GetTeamColor(Team team)
  {
    // In online mode, any team other than our own takes its colour from the current network data.
    if (GameController.OnlineMode() && GameController.Instance != null && GameController.Instance.OwnTeam != team)
    {
      if ((team == Team.TEAM_1) || (team == Team.TEAM_2))
      {
        // A colour of zero means none was picked, so the team's main colour is used.
        if (NetworkController.Instance.Current.color != 0)
        {
          return TeamColorsConfig.Instance.GetTeamColorByUID(NetworkController.Instance.Current.color);
        }
        else
        {
          return TeamColorsConfig.Instance.GetTeamColor(team).Color;
        }
      }
      else
      {
        return Color.white;
      }
    }

    if ((team == Team.TEAM_1))
    {
      // A stored UID of zero means no choice was made, so the team's default main colour is used.
      int colorID = PlayerPrefsExt.GetInt("color_host");
      if (colorID != 0)
        return TeamColorsConfig.Instance.GetTeamColorByUID(colorID);

      return TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_1).Color;
    }

    if (team == Team.TEAM_2)
    {
      int colorID = PlayerPrefsExt.GetInt("color_guest");
      if (colorID != 0)
        return TeamColorsConfig.Instance.GetTeamColorByUID(colorID);

      return TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_2).Color;
    }

    //default
    return Color.white;
	}
}
