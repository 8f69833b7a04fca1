/*
 * Fills a reward popup's icon and text and hooks its cancel action. On cancel, the popup shrinks
 * to zero over 0.2 s and then asks PopupStack to close it.
 */
using UnityEngine;

public class RewardPopupController : MonoBehaviour
{
   public UISprite icon;
   public UILabel description;

   public void InitPopup(string iconName, string descriptionText)
   {
      // An empty or null argument keeps the sprite and text already set on the widgets.
      if (!string.IsNullOrEmpty(iconName))
      {
         icon.spriteName = iconName;
      }
      if (!string.IsNullOrEmpty(descriptionText))
      {
         description.text = descriptionText;
      }
      gameObject.GetComponent<Popup>().onCancel = OnCancel;
   }

   public void OnCancel()
   {
      // The close callback is added as a one-shot, so it runs once, after the shrink tween
      // finishes.
      EventDelegate.Add(TweenScale.Begin(gameObject, 0.2f, Vector3.zero).onFinished,
         delegate ()
         {
            PopupStack.Instance.OnClose();
         }, true);
   }
}
