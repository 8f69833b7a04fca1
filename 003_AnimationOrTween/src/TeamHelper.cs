using UnityEngine;

public class TeamHelper
{
  public static string GetTeamAvatarUrl(int playerId)
  {
    return TeamsConfig.Instance.GetTeamByUID(playerId).AvatarURL;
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
    if (GameController.IsOnlineGame() && GameController.Instance != null && GameController.Instance.OwnTeam != team)
    {
      if ((team == Team.TEAM_1) || (team == Team.TEAM_2))
      {
        // A colour of zero means none was picked, so the team's main colour is used.
        if (NetworkController.Instance.Current.toPlayer.colorHost != 0)
        {
          return TeamColorsConfig.Instance.GetTeamColorByUID(NetworkController.Instance.Current.toPlayer.colorHost);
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

  /// <summary>The other side: TEAM_1 for TEAM_2 and back; NONE stays NONE.</summary>
  public static Team GetInverseTeam(Team team)
  {
    if (team == Team.TEAM_1)
      return Team.TEAM_2;
    if (team == Team.TEAM_2)
      return Team.TEAM_1;
    return Team.NONE;
  }

  /// <summary>The team colour at half brightness (tint of the icons on the extra cards).</summary>
  public static Color GetDarkColorFor(Team team)
  {
    Color color = GetTeamColor(team);
    return new Color(color.r * 0.5f, color.g * 0.5f, color.b * 0.5f, color.a);
  }

  /// <summary>Short name of the team's config (the suffix of its deck sprites), empty when unknown.</summary>
  public static string TeamToShortStringNotation(Team team)
  {
    TeamConfig config = TeamsConfig.Instance.GetTeamByUID(GetTeamId(team));
    return config != null ? config.ShortName : string.Empty;
  }

  /// <summary>1 for the first player's team, 2 for the second, 0 for none.</summary>
  public static int GetTeamNumber(Team team)
  {
    if (team == Team.TEAM_1)
      return 1;
    if (team == Team.TEAM_2)
      return 2;
    return 0;
  }

  /// <summary>Resource folder of a team (its config's Path, e.g. "Order"), under Teams/.</summary>
  public static string GetFolderName(int teamId)
  {
    TeamConfig config = TeamsConfig.Instance.GetTeamByUID(teamId);
    return config != null ? config.Path : string.Empty;
  }

  public static string GetFolderName(Team team)
  {
    return GetFolderName(GetTeamId(team));
  }
}
