/*
 * Drives one column of a rank screen. OnEnable resets the column to a hidden state and loads the
 * rank icon, the localized rank name and the player's avatar. AnimateShowIn then reveals it. If
 * the column has a child progress bar, the icon appears only after that bar fills; otherwise the
 * icon appears at once. ChangeRange fills the amount label from the rank thresholds the server
 * sent. The avatar is shown only on the column whose rankID equals the stored "rank" preference.
 */
using UnityEngine;

public class RankColumn : MonoBehaviour
{
   public int rankID;
   public GameObject icon;
   public GameObject effect;
   public GameObject labelName;
   public GameObject labelAmount;
   public GameObject avatar;

   private int rankMin;
   private int rankMax;

   private void OnEnable()
   {
      // The bar is reset to empty so that ShowRank's fill animation starts from 0 each time the
      // column is enabled.
      if (gameObject.GetComponentInChildren<UIProgressBar>() != null)
      {
         gameObject.GetComponentInChildren<UIProgressBar>().value = 0;
      }

      icon.GetComponent<UITexture>().mainTexture = ResourcesHelper.Load("Ranks/rank_" + rankID) as Texture2D;
      // A material is created only when the widget has none, so later enables reuse it;
      // UpdateLayout follows the same pattern for the avatar.
      if (icon.GetComponent<UITexture>().material == null)
      {
         Material mat = new Material(icon.GetComponent<UITexture>().shader);
         mat.mainTexture = icon.GetComponent<UITexture>().mainTexture;
         icon.GetComponent<UITexture>().material = mat;
      }
      icon.SetActive(false);
      if (effect != null)
      {
         effect.SetActive(false);
      }

      labelName.GetComponent<UILabel>().text = Localization.Localize("rank.name_" + rankID);
      // The labels and the avatar start fully transparent; ShowAppearanceName and
      // ShowAppearanceAvatar bring them back.
      labelName.GetComponent<UILabel>().alpha = 0f;
      labelAmount.GetComponent<UILabel>().alpha = 0f;

      UpdateLayout();

      avatar.GetComponent<UIWidget>().alpha = 0f;
   }

   /// <summary>
   /// Sets the avatar's texture and gives its material the team-1 colour through the "_TeamColor"
   /// shader property. It also writes the stored "elo" value into the avatar's label.
   /// </summary>
   public void UpdateLayout()
   {
      UITexture sh = avatar.GetComponentInChildren<UITexture>();
      sh.mainTexture = AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader;
      if (sh.material == null)
      {
         Material mat = new Material(sh.shader);
         mat.mainTexture = sh.mainTexture;
         sh.material = mat;
      }
      sh.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));

      // Refreshes the owning panel so the new texture and colour are drawn.
      UIPanel.Find(sh.transform).Refresh();

      avatar.GetComponentInChildren<UILabel>().text = PlayerPrefsExt.GetInt("elo").ToString();
   }

   public void ShowRank()
   {
      if (gameObject.GetComponentInChildren<UIProgressBar>() != null)
      {
         // Runs a 0.1 s tween from 0 to 1 that calls ChangeProgresssBar on each step. The finish
         // handler is added as a one-shot, so it fires once for this tween.
         TweenFloat tween = TweenFloat.Begin(gameObject, 0.1f, 0f, 1f, ChangeProgresssBar);
         EventDelegate.Add(tween.onFinished, OnProgressFinished, true);
      }
      else
      {
         ShowEvent();
      }
   }

   public void ChangeRange()
   {
      int[] rankCollection = NetworkController.Instance.currentRanks.levelRanks;
      // Bounds come from neighbouring entries: rankMin is levelRanks[rankID - 1] and rankMax is
      // rankRange[rankID], and out-of-range indexes give 0. With rankRange {0, 100, 250} and
      // rankID 1, the range is 0 to 100.
      rankMin = rankID - 1 < 0 || rankID - 1 >= rankCollection.Length ? 0 : rankCollection[rankID - 1];
      rankMax = rankID >= rankCollection.Length ? 0 : rankCollection[rankID];

      string range = string.Empty;
      // Threshold values of 1 or less are treated as absent. For example, 100 and 250 give "100 –
      // 249", 0 and 100 give "< 100", 250 and 0 give ">= 250", and two absent bounds leave the
      // label empty.
      if (rankMin <= 1)
      {
         if (rankMax <= 1)
         {
            range = string.Empty;
         }
         else
         {
            range = string.Format("< {0}", rankMax);
         }
      }
      else
      {
         if (rankMax <= 1)
         {
            range = string.Format(">= {0}", rankMin);
         }
         else
         {
            range = string.Format("{0} – {1}", rankMin, rankMax - 1);
         }
      }

      labelAmount.GetComponent<UILabel>().text = range;
   }

   /// <summary>
   /// Hides the column's icon, labels and avatar, ready to animate in again.
   /// </summary>
   public void AnimateShowOut()
   {
      icon.SetActive(false);
      if (effect != null)
      {
         effect.SetActive(false);
      }
      TweenAlpha.Begin(labelName.gameObject, 0.1f, 0f);
      TweenAlpha.Begin(labelAmount.gameObject, 0.1f, 0f);
      avatar.GetComponent<UIWidget>().alpha = 0f;
   }

   /// <summary>
   /// Animates the column in: the rank icon, then the name and range, and the avatar on the
   /// player's own rank.
   /// </summary>
   public void AnimateShowIn()
   {
      ShowRank();
      ShowAppearanceName();
      ShowAppearanceAvatar();
   }

   private void ChangeProgresssBar(float val)
   {
      gameObject.GetComponentInChildren<UIProgressBar>().value = val;
   }

   public void ShowEvent()
   {
      icon.SetActive(true);
      // The icon starts at a near-zero scale and eases out to full size over 0.2 s; the optional
      // effect does the same.
      icon.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
      TweenScale.Begin(icon, 0.2f, Vector3.one).method = UITweener.Method.EaseOut;
      if (effect != null)
      {
         effect.SetActive(true);
         effect.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
         TweenScale.Begin(effect, 0.2f, Vector3.one).method = UITweener.Method.EaseOut;
      }
   }

   public void ShowAppearanceName()
   {
      TweenAlpha.Begin(labelName.gameObject, 0.1f, 1f);
      TweenAlpha.Begin(labelAmount.gameObject, 0.1f, 1f);
   }

   public void ShowAppearanceAvatar()
   {
      // Only the column matching the stored rank shows the avatar; every other column keeps the
      // zero alpha set in OnEnable or AnimateShowOut.
      if (PlayerPrefsExt.GetInt("rank") == rankID)
      {
         avatar.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
         avatar.GetComponent<UIWidget>().alpha = 1f;
         TweenScale.Begin(avatar, 0.08f, Vector3.one).method = UITweener.Method.EaseOut;
      }
   }

   /// <summary>
   /// Called when ShowRank's progress tween completes, so the icon appears only after the bar is
   /// full.
   /// </summary>
   private void OnProgressFinished()
   {
      ShowEvent();
   }
}
