/*
 * Holds one team's cards as a list whose entries each carry their own state (in deck, in hand, in
 * swap, used, extra) and moves them between those states. Drawing filters the list by state,
 * shuffles the matches outside tutorial mode and takes the first one. FillHandFromDeck loops draws
 * until the hand is full, recycling swap cards into the deck whenever a draw finds nothing. Hand
 * and deck changes are announced through Messenger broadcasts. Save and load turn the list into
 * per-card JSON keyed by UID and rebuild it from that data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Deck : MonoBehaviour
{
	public List<Card> cards = new List<Card>();

	public int TeamId { get; private set; }

	/// <summary>
	/// Returns null if the copied object has no Deck component, and then no team is set.
	/// </summary>
	public static Deck Clone( Deck originalDeck, int teamId )
	{
		GameObject go = Instantiate(originalDeck.gameObject) as GameObject;
		Deck deck = go.GetComponent<Deck>();
		if(deck!=null)
		{
			deck.TeamId = teamId;
		}
		return deck;
	}

	public static Deck CreateNewGameObject( GameObject prefab )
	{
		GameObject go = Instantiate(prefab) as GameObject;
		Deck deck = go.GetComponent<Deck>();
		return deck;
	}

	private void Awake ()
	{
		for(int i = 0; i < cards.Count; i++ )
		{
			//Clone the cards so we don't edit the deck prefab
			cards[i] = Card.Copy(cards[i]);
			// Each copy gets a back-reference to this deck, so card logic reaches the deck that
			// owns the copy and not the prefab's deck.
			cards[i].deck = this;
		}

	}

	/// <summary>
	/// FindAll builds a new list, so shuffling it leaves the order of cards untouched. In tutorial
	/// mode there is no shuffle, so the draw is the first match in list order and repeats every
	/// run. Returns null when no card matches.
	/// </summary>
	private Card DrawFromDeck( bool challengeDraw )
	{
		List<Card> cs;

		if(challengeDraw)
			cs = cards.FindAll(c=>c.IsInDeck && c.IsUnit && !c.IsExtra);
		else
			cs = cards.FindAll(c=>c.IsInDeck && !c.IsExtra);

		if( cs.Count == 0 )
			return null;
		else
		{
			if (GameController.gameMode != GameMode.Tutorial)
				cs.Shuffle();
			return cs.First();
		}
	}

	private int DeckUnitCount()
	{
		return cards.FindAll(c=>(c.IsInDeck || c.IsInSwap) && c.IsUnit).Count;
	}

	public List<Card> GetAvailableExtraCards()
	{
		List<Card> availableExtraCards = new List<Card>();
		foreach( Card c in GetExtraAvailableCards() )
		{
			int count = availableExtraCards.FindAll(cc=> cc.GetUID() == c.GetUID()).Count;
			if( count == 0 )
			{
				availableExtraCards.Add(c);
			}
		}
		return availableExtraCards;
	}

	public List<Card> GetUnavailableExtraCards()
	{
		List<Card> unavailableExtraCards = new List<Card>();
		foreach( Card c in GetExtraUsedCards() )
		{
			int count = unavailableExtraCards.FindAll(cc=>cc.GetUID() == c.GetUID()).Count;
			if( count == 0 )
			{
				unavailableExtraCards.Add(c);
			}
		}
		return unavailableExtraCards;
	}

	/// <summary>
	/// Counts copies of the card's UID that are not yet used.
	/// </summary>
	public int GetNbCardCanBeUsed(Card card)
	{
		return cards.FindAll(c => c.GetUID() == card.GetUID() && !c.IsUsed).Count;
	}

	public int GetNbCardInLimit(Card card)
	{
		return cards.FindAll(c => c.GetUID() == card.GetUID() && (c.IsInDeck || c.IsInSwap)).Count;
	}

	private int HandUnitCount()
	{
		return cards.FindAll(c => c.IsInHand && c.IsUnit).Count;
	}

	public void FillHandFromDeck( bool setupDraw )
	{
		FillHandFromDeck( false, setupDraw );
	}

	public List<Card> FillHandFromDeck( bool challengeDraw, bool setupDraw )
	{
		if( setupDraw && GameController.gameMode != GameMode.Tutorial )
			cards.Shuffle();

		List<Card> allNewCards = new List<Card>();
		bool addedCard = false;

		// The insured draw applies only to setup draws while the hand holds fewer units than
		// handLimit. Example: handLimit 3 and 1 unit in hand gives n=1. The first and second draws
		// are unit-only, and n rises to 2 and then 3. From the third draw on, any non-extra card
		// can be drawn.
		int n = HandUnitCount();
		bool challengeDrawInsurance = setupDraw && n < GameSettings.instance.handLimit;

		while(this.cards.FindAll(c=>c.IsInHand).Count < GameSettings.instance.initialCardsInHand )
		{
			Card drawnCard = DrawFromDeck(challengeDrawInsurance);

			if(challengeDrawInsurance)
			{
				// n rises on every insured attempt, including one that draws nothing.
				challengeDrawInsurance = (++n) < GameSettings.instance.handLimit;

				if(drawnCard==null)
				{
					// If no unit is left in the deck, swap cards go back to the deck and the draw
					// is retried. If there are no swap cards either, insurance is dropped so the
					// next pass can take any card.
					if(AreCardsOutOfHand())
					{
						ReturnCardsOutOfHandToDeck();
						continue;
					}
					else
					{
						challengeDrawInsurance = false;
						continue;
					}
				}

			}

			// In an unrestricted draw an empty result ends the loop only once no swap cards are
			// left to recycle. Otherwise the loop could never reach initialCardsInHand.
			if(drawnCard == null)
			{
				if(AreCardsOutOfHand())
					ReturnCardsOutOfHandToDeck();
				else
					break;
			} else {
				addedCard = true;
				drawnCard.SM_OnCardInHand();
				allNewCards.Add(drawnCard);
			}
		}

		// Challenge draws do not broadcast the hand change; the caller gets the new cards in the
		// returned list instead.
		if(!challengeDraw && addedCard)
			OnCardsInHandChanged();

		if(AreCardsOutOfHand())
			ReturnCardsOutOfHandToDeck();

		return allNewCards;
	}

	public void PutCardInDeck( Card card )
	{
		if( !card.IsInDeck )
		{
			// Hand membership is read before the state change, because after SM_OnCardInDeck the
			// card no longer reports IsInHand.
			bool inHand = card.IsInHand;
			card.SM_OnCardInDeck();
			if( inHand )
			{
				OnCardsInHandChanged();
				OnCardsInDeckChanged();
			}
		}
	}

	public void PutAllCardSameUIDInDeck( Card card )
	{
		// Cards in swap are left alone. Otherwise every same-UID copy already in the deck gets
		// SM_OnCardPutInDeck, and then the given card does.
		if( !card.IsInSwap )
		{
			bool inHand = card.IsInHand;
			foreach( Card c in cards.FindAll(c=>c.GetUID() == card.GetUID() && c.IsInDeck) )
			{
				c.SM_OnCardPutInDeck();
			}
			card.SM_OnCardPutInDeck();
			if( inHand )
			{
				OnCardsInHandChanged();
				OnCardsInDeckChanged();
			}
		}
	}

	private void ReturnCardsOutOfHandToDeck()
	{
		foreach( Card c in cards.FindAll(c=>c.IsInSwap) )
		{
			c.SM_OnCardInDeck();
		}
	}

	private bool AreCardsOutOfHand()
	{
		if(cards.FindAll(c=>c.IsInSwap).Count > 0)
			return true;
		return false;
	}

	public Card GetCardByUID(int uid)
	{
		return cards.Find(card => card.GetUID() == uid);
	}

	public void PutCardInHand( Card card )
	{
		if( !card.IsInHand )
		{
			card.SM_OnCardInHand();
			OnCardsInHandChanged();
			OnCardsInDeckChanged();
		}
	}

	public void ReturnCardsOutOfHandToDeck( Card card )
	{
		foreach( Card c in cards.FindAll(c=>c.GetUID() == card.GetUID() && c.IsInSwap) )
		{
			c.SM_OnCardInDeck();
		}
	}

	public List<Card> GetDrawableCards()
	{
		return cards.FindAll(c=>c.IsInHand).ToList();
	}

	public List<Card> GetAvailableCards()
	{
		// Counts extras that are used but still have a Counter above zero as available.
		return cards.FindAll(c=>c.IsInDeck || c.IsInSwap || (c.IsExtra && c.IsUsed && c.Counter > 0)).ToList();
	}

	/// <summary>
	/// Sums Counter over all extra cards, so two extras with counters 2 and 3 give 5.
	/// </summary>
	public int GetExtraAvailableCount()
	{
		int c = 0;
		foreach(Card card in cards.FindAll(cc=>cc.IsExtra))
		{
			c+= card.Counter;
		}
		return c;
	}

	public List<Card> GetCardsFromBase()
	{
		return cards.FindAll(c=>(c.IsInDeck || c.IsInSwap) && !c.IsExtra).ToList();
	}

	public List<Card> GetExtraBaseCards()
	{
		return cards.FindAll(c=>(c.IsInDeck || c.IsInSwap) && c.IsExtra).ToList();
	}

	public List<Card> GetExtraAvailableCards()
	{
		return cards.FindAll(c => !c.IsUsed).ToList();
	}

	public List<Card> GetExtraUsedCards()
	{
		return cards.FindAll(c => c.IsUsed).ToList();
	}

	protected void OnCardsInHandChanged()
	{
		Messenger.Broadcast("OnCardsInHandChanged");
	}

	protected void OnCardsInDeckChanged()
	{
		Messenger.Broadcast("OnCardsInDeckChanged");
	}

	public DeckDataJson SaveToDeckDataJson()
	{
		DeckDataJson deckData = new DeckDataJson();
		// An empty deck leaves cardsData unset. Loading that data changes nothing, so the deck's
		// current cards stay in place.
		if(cards.Count>0)
		{
			deckData.cardsData = new CardDataJson[cards.Count];
			for(int i = 0; i < cards.Count; i++)
			{
				CardDataJson c = new CardDataJson();
				// The UID is stored in updateNumber, and LoadFromDeckDataJson matches cards by it.
				c.updateNumber 		= cards[i].GetUID();
				c.cardData 	= cards[i].SaveToCardJson();
				deckData.cardsData[i] = c;
			}
		}
		return deckData;
	}

	public void LoadFromDeckDataJson( DeckDataJson deckIn )
	{
		LoadFromDeckDataJson(deckIn, null);
	}

	public void LoadFromDeckDataJson( DeckDataJson deckIn, Callback<Card, int> callback )
	{
		if( deckIn != null && deckIn.cardsData != null && deckIn.cardsData.Length > 0 )
		{
			// In Challenge and Tutorial modes each matched card is instantiated as a fresh copy,
			// so one UID can fill any number of entries. In other modes the existing card object
			// is reused and then removed from tmp, so each one is used once.
			bool isNoLimit = GameController.Instance != null
				&& (GameController.gameMode == GameMode.Challenge
				|| GameController.gameMode == GameMode.Tutorial);

			List<Card> tmp = new List<Card>();
			tmp.AddRange(cards);
			cards.Clear();

			for( int i = 0; i < deckIn.cardsData.Length; i++ )
			{
				Card card = CardUtils.GetWithUID(tmp, deckIn.cardsData[i].updateNumber);
				if(card != null)
				{
					if(isNoLimit)
					{
						GameObject tmpGO = (GameObject)Instantiate(card.gameObject);
						card = tmpGO.GetComponent<Card>();
						card.deck = this;
					}
					card.LoadFromCardJson(deckIn.cardsData[i].cardData);
					cards.Add(card);
					if(callback != null)
					{
						callback(card,i);
					}

					if(!isNoLimit)
					{
						tmp.Remove(card);
					}
				}
				else
				{
					// UIDs not found among the deck's current cards are looked up in
					// ExtraCardsConfig and always instantiated, so the config's card is never
					// edited.
					card = ExtraCardsConfig.Instance.GetCardByUID(deckIn.cardsData[i].updateNumber);
					if(card != null)
					{
						GameObject tmpGO = (GameObject)Instantiate(card.gameObject);
						card = tmpGO.GetComponent<Card>();
						card.deck = this;
						card.LoadFromCardJson(deckIn.cardsData[i].cardData);
						cards.Add(card);
						if(callback != null)
						{
							callback(card,i);
						}
					}
					else
					{
						DebugUtils.LogError("Could not find card with UID: "+deckIn.cardsData[i].updateNumber);
					}
				}
			}

			// Cards left in tmp were not reused and are destroyed. In no-limit mode this covers
			// every original card, because only copies were added.
			while(tmp.Count > 0)
			{
				tmp[0].destroyObject();
				tmp.RemoveAt(0);
			}
		}
	}

	public static Deck CreateBaseDeck( int teamId )
	{
		Deck deck = CreateNewGameObject(ResourcesHelper.Load(teamId, "TeamUnit/Deck/Deck"));
		if(deck != null)
		{
			deck.TeamId = teamId;
		}
		return deck;
	}

	public void Destroy()
	{
		for(int i = 0; i < cards.Count; i++ )
		{
			cards[i].destroyObject();
		}
		Destroy(this.gameObject);
	}

	public bool HasLossPreventionCard()
	{
		foreach( Card c in cards )
		{
			if(!c.IsUsed && c.PreventLoss == Card.LossPrevention.ALWAYS)
				return true;
		}
		return false;
	}

	public bool HasLossPreventionCardAlwaysInDeck()
	{
		foreach( Card c in cards )
		{
			if(!c.IsUsed && c.PreventLoss == Card.LossPrevention.ALWAYS)
				return true;
		}
		return false;
	}

	public bool HasLossPreventionCardInHand()
	{
		foreach( Card c in cards )
		{
			if(c.IsInHand && c.PreventLoss == Card.LossPrevention.IN_HAND)
				return true;
		}
		return false;
	}

	public static Deck CloneAsBaseDeck( Deck originalDeck )
	{
		GameObject go = Instantiate(originalDeck.gameObject) as GameObject;
		Deck deck = go.GetComponent<Deck>();
		deck.cards.Clear();

		foreach( Card c in originalDeck.cards )
		{
			// Keeps every non-extra card and only those extras already used. Each is copied and
			// then given the original's state through a save and load round trip.
			if( !c.IsExtra || (c.IsExtra && c.IsUsed) )
			{
				Card p = Card.Copy(c);
				p.LoadFromCardJson(c.SaveToCardJson());
				deck.cards.Add(p);
			}
		}
		return deck;
	}
}
