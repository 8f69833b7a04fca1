/*
 * Handles input on one carousel item holding an extra card. A left-button release selects or
 * deselects the card and focuses the item; any other click opens the card's info popup. Dragging
 * clears the selection and scrolls the carousel. Reposition calls the onReposition callback unless
 * CallNextCallback has been set to false, which skips that one call.
 */
using UnityEngine;

public class RoundItemController : MonoBehaviour
{

   public OnReposition onReposition;

   public float counter;

   public Carousel carousel;
   public CardViewExtraController cardController;

   private bool callNextCallback;
   public bool CallNextCallback
   {
      get { return callNextCallback; }
      set { callNextCallback = value; }
   }

   private void Awake()
   {
      CallNextCallback = true;
   }

   public void OnItemClickEvent()
   {
      // In the tutorial, a click on any card other than the one the current tutorial action names
      // is ignored.
      if (Input.GetMouseButtonUp(0))
      {
         if (GameController.gameMode == GameMode.Tutorial && cardController != null && cardController.card.uid != TutorialAI.Instance.CurrentAction.cardUID)
         {
            return;
         }

         if (GameController.Instance.SelectedCard != this.gameObject.GetComponentInChildren<CardViewExtraController>().card)
         {
            GameController.Instance.SelectedCard = null;

            // The "OnExtraCardSelected" broadcast fires only in online Blitz games while fewer
            // extra cards have been used than the game's round limit allows.
            if (GameController.IsOnlineGame() && GameController.onlineGameMode == OnlineGameMode.Blitz && GameController.Instance.countUsedExtraCard < NetworkController.Instance.currentGame.roundsCountToUseExtraCards)
            {
               Messenger.Broadcast<float>("OnExtraCardSelected", counter);
            }
         }

         // Clicking the card that is already selected broadcasts a deselect instead.
         if (GameController.Instance.SelectedCard == this.gameObject.GetComponentInChildren<CardViewExtraController>().card)
         {
            Messenger.Broadcast("WSdeselectExtraCard");
         }
         carousel.SetFocusedCard(this);
      }
      else
      {
         HUD.ShowInfoPopup(cardController.card);
      }
   }

   private void OnDrag(Vector2 delta)
   {
      // Dragging is disabled in the tutorial so the carousel cannot be moved away from the guided
      // card.
      if (GameController.gameMode == GameMode.Tutorial)
      {
         return;
      }
      this.gameObject.GetComponentInChildren<CardViewExtraController>().SM_OnCardMouseOut();
      GameController.Instance.SelectedCard = null;
      this.gameObject.GetComponentInChildren<CardViewExtraController>().SelectedCard = null;
      // Only the horizontal part of the drag moves the carousel.
      carousel.DragCarousel(delta.x);
   }

   public void Reposition()
   {
      // Setting CallNextCallback to false suppresses exactly one callback, because it is reset to
      // true after each call.
      if (onReposition != null && CallNextCallback)
      {
         onReposition();
      }
      CallNextCallback = true;
   }

   public delegate void OnReposition();
}
