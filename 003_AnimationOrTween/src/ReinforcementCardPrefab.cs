/*
 * Ties a reinforcement card view to a Card, keeping its UID and team so GetCard can look the card
 * up again from a deck when no reference is held.
 */
using UnityEngine;

public class ReinforcementCardPrefab : MonoBehaviour
{
    public Card Card;
    private int cardUID;
    private Team team;

    public void SetCard(Card card)
    {
        Card = card;
        // The UID is the fallback key GetCard uses when Card is null.
        cardUID = card.GetUID();
    }

    public void SetTeam(Team newTeam)
    {
        team = newTeam;
    }

    public void SM_ShowInfo()
    {
        HUD.ShowInfoPopup(GetCard(), transform.position);
    }

    public Card GetCard()
    {
        if (Card != null)
            return Card;

        Card c;
        // CurrentDeck is used when the two tests (team equals OwnTeam, OwnTeam equals CurrentTeam)
        // are both true or both false, and OpponentsDeck otherwise.
        if (team == GameController.Instance.OwnTeam)
        {
            if (GameController.Instance.OwnTeam == GameController.Instance.CurrentTeam)
                c = GameController.Instance.CurrentDeck.GetCardByUID(cardUID);
            else
                c = GameController.Instance.OpponentsDeck.GetCardByUID(cardUID);
        }
        else
        {
            if (GameController.Instance.OwnTeam == GameController.Instance.CurrentTeam)
                c = GameController.Instance.OpponentsDeck.GetCardByUID(cardUID);
            else
                c = GameController.Instance.CurrentDeck.GetCardByUID(cardUID);
        }

        // An existing view link is kept; only an unlinked card is pointed at this object.
        if (c.viewObj == null)
            c.viewObj = gameObject;

        // The found card is cached, so later calls return it without a lookup.
        Card = c;
        return c;
    }
}
