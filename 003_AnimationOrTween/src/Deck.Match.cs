using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Deck members the match uses: empty decks, the cards a side still has, and the card moves of
/// played and discarded cards.
/// </summary>
public partial class Deck
{
	/// <summary>
	/// A deck with no cards for the team (cards are added afterwards). Saved hands load into the team's
	/// base deck instead (CreateBaseDeck), whose cards they pick by uid.
	/// </summary>
	public static Deck CreateEmptyDeck(int teamId)
	{
		Deck deck = new GameObject("Deck").AddComponent<Deck>();
		deck.TeamId = teamId;
		return deck;
	}

	/// <summary>
	/// A deck for a scripted game (tutorial, challenge): the player's team base deck, whose cards
	/// are the templates the caller loads the game's cards from (GameData2.CreateNewDeck).
	/// </summary>
	public static Deck CreateNewDeck(int initialActions)
	{
		return CreateBaseDeck(GameController.TeamId1);
	}

	/// <summary>
	/// No card is left to play, in hand or in the deck.
	/// </summary>
	public bool IsEmpty()
	{
		return GetDrawableCards().Count == 0 && GetAvailableCards().Count == 0;
	}

	public bool HasCards()
	{
		return !IsEmpty();
	}

	/// <summary>
	/// A unit card that has not been used yet keeps its side in the game.
	/// </summary>
	public bool HasUnitCards()
	{
		return cards.Exists(c => c.IsUnit && !c.IsUsed);
	}

	/// <summary>
	/// Puts the card first in the deck's list (the order in which the cards are shown).
	/// </summary>
	public void SendToFirstCard(Card card)
	{
		cards.Remove(card);
		cards.Insert(0, card);
	}

	/// <summary>
	/// A played card leaves the hand.
	/// </summary>
	public void RemoveCard(Card card)
	{
		card.setCardState(Card.CardState.USED);
		OnCardsInHandChanged();
	}

	/// <summary>
	/// A discarded card goes back into the deck and can be drawn again.
	/// </summary>
	public void AddDroppedCard(Card card)
	{
		PutCardInDeck(card);
		OnCardsInDeckChanged();
	}

	/// <summary>
	/// The cards in the given state: used or not, extra or not.
	/// </summary>
	public List<Card> GetSelectedCards(bool used, bool extra)
	{
		return cards.FindAll(card => card.IsUsed == used && card.IsExtra == extra);
	}

	#region Card lists the HUD shows

	/// <summary>
	/// How many cards have been played or discarded.
	/// </summary>
	public int GetThrowPile() { return cards.FindAll(c => c.IsUsed).Count; }

	/// <summary>
	/// The deck's cards in their first order.
	/// </summary>
	public List<Card> GetInitialCards() { return cards; }

	public List<Card> GetBlitzCardsInHand() { return GetDrawableCards().FindAll(c => !c.IsExtra); }

	public List<Card> GetExtraCardsInHand() { return GetDrawableCards().FindAll(c => c.IsExtra); }

	/// <summary>
	/// Cards of the deck used so far in the game (extra cards not counted).
	/// </summary>
	public int cardsPerGame { get { return cards.FindAll(c => c.IsUsed && !c.IsExtra).Count; } }

	public int GetReinforcementCount() { return GetAvailableCards().Count; }

	/// <summary>
	/// Copies of the card still in the deck; the simple count leaves extra cards out.
	/// </summary>
	public int GetCardRemainder(Card card) { return cards.FindAll(c => c.GetUID() == card.GetUID() && (c.IsInDeck || c.IsInSwap)).Count; }

	public int GetSimpleCardsRemainder(Card card) { return cards.FindAll(c => c.GetUID() == card.GetUID() && (c.IsInDeck || c.IsInSwap) && !c.IsExtra).Count; }

	public List<Card> opponentsHumu() { return GetAvailableCards().FindAll(c => c.IsVisibleForOpponent); }

	public Card[] CardsArray() { return cards.ToArray(); }

	#endregion
}
