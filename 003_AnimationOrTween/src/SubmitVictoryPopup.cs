/*
 * Each time the popup is enabled, it shows the current avatar icon tinted with the own team's
 * colour. It creates the widget's material only when none exists yet.
 */
using UnityEngine;

public class SubmitVictoryPopup : MonoBehaviour
{
  public UITexture avatar;

  void OnEnable()
  {
    Texture tex = AvatarsConfig.instance.GetCurrentAvatar().icon;
    Color teamColor = TeamHelper.GetTeamColor(GameController.Instance.OwnTeam);

    avatar.mainTexture = tex;
    if (avatar.material == null)
    {
      Material mat = new Material(avatar.shader);
      mat.mainTexture = avatar.mainTexture;
      avatar.material = mat;
    }
    avatar.material.SetColor("_TeamColor", teamColor);
  }
}
