/*
 * Moves a card to the front of its deck or plays its ability, as game actions that are saved as
 * UIDs and rebuilt from them for replay. Each action sets isStarted at start and clears it when
 * its animation or ability callback finishes. ActionFinished then updates the deck only outside
 * replay. During replays, cards are looked up in different deck lists depending on whether the
 * replay is real-time or of the player's own actions.
 */
using UnityEngine;

public class MoveCardToDeckAction : GameAction
{
    public const int UID = 2;

    public Card card;

    public MoveCardToDeckAction(Card pCard)
    {
        card = pCard;
    }

    public override void ActionStartInternal()
    {
        isStarted = true;
        // The deck is reordered only outside replay or for a replay of the player's own actions,
        // so opponent replays only show the swap.
        if (!IsReplay() || GameController.Instance.IsMyActionsReplay)
        {
            card.deck.SendToFirstCard(card);
        }
        // In a non-skipped replay isStarted stays set until the swap animation calls
        // AnimationComplete; otherwise it clears at once.
        if (IsReplay() && !GameController.Instance.SkipReplay)
        {
            Messenger.Broadcast("OnOpponentUseCardEvent");
            HUD.Instance.SM_ShowCardSwapped(AnimationComplete);
        }
        else
        {
            isStarted = false;
        }
    }

    void AnimationComplete()
    {
        isStarted = false;
    }

    public override void ActionFinished()
    {
        base.ActionFinished();
        if (!IsReplay())
        {
            card.deck.RemoveCard(card);
            card.deck.AddDroppedCard(card);
        }
    }

    public override GameActionData GetActionData()
    {
        return new GameActionData
        {
            UID = UID,
            cardUID = card.GetUID()
        };
    }

    public override void SetupActionFromData(GameActionData actionData)
    {
        // Outside replay the card is searched in the whole deck, and when replaying own actions it
        // is taken from the drawable cards instead.
        if (!IsReplay())
        {
            card = CardUtils.GetWithUID(GameController.Instance.CurrentDeck.cards, actionData.cardUID);
        }
        if (GameController.Instance.IsMyActionsReplay)
        {
            card = CardUtils.GetWithUID(GameController.Instance.CurrentDeck.GetDrawableCards(), actionData.cardUID);
        }
    }

    private bool IsReplay()
    {
        return GameController.Instance.IsReplaying();
    }
}

public class UseCardAction:GameAction
{
    public const int UID = 3;

    public Card card;



    public UseCardAction(Card pCard, Tile pTile2)
    {
        card = pCard;
        tile2 = pTile2;
    }

    public override void ActionStartInternal()
    {
        // With no card or no ability, isStarted is never set and the action only logs.
        if (card!=null && card.ability!=null)
        {
            isStarted = true;

            if ( !card.IsVisibleForOpponent || card.IsExtra )
            {
                // Hidden or extra cards played by the other team in a visible replay show a
                // message first, and AfterShowMessage applies the ability afterwards.
                if ( GameController.Instance.IsReplaying() && !GameController.Instance.SkipReplay && GameController.Instance.OwnTeam != GameController.Instance.CurrentTeam )
                {
                    HUD.Instance.SM_ShowCardExtraUsing(AfterShowMessage, card.info.mainImage, card.InvisibleCardUsingMessage);
                }
                else
                {
                    card.ability.ApplyAbility(null, tile2, OnCancelCallback);
                }
            }
            else
            {
                card.ability.ApplyAbility(null, tile2, OnCancelCallback);
            }
            if ( GameController.IsTimerBased() && GameController.onlineGameMode == OnlineGameMode.Blitz && GameController.Instance.IsRealTimeReplaying )
            {
                if ( !card.IsExtra )
                {
                    Messenger.Broadcast( "OnOpponentUseCardEvent" );
                }
                else
                {
                    Messenger.Broadcast( "OnOpponentUseExtraCardEvent" );
                }
            }
            // Extra cards outside Challenge mode spend one charge now, and the HUD counter is
            // refreshed when a view exists.
            if ( card.IsExtra && GameController.gameMode != GameMode.Challenge )
            {
                GameController.Instance.countUsedExtraCard++;
                card.Counter--;
                if ( card.viewObj != null )
                {
                    card.viewObj.GetComponent<CardViewExtraController>().Counter = card.Counter;
                }
            }
            if ( GameController.Instance.IsMyActionsReplay )
            {
                card.setCardState( Card.CardState.USED );
            }
        }
        else if (card!= null)
        {
            DebugUtils.LogError("This card has no ability: "+ card.gameObject.name);
        }
        else
        {
            DebugUtils.Log("not card");
        }
    }

    void OnCancelCallback()
    {
        // The ability's completion ends the action and records the card in stats.
        isStarted = false;
        StatsController.Instance.RegisterItemReceived(card);
    }

    public override void ActionFinished()
    {
        base.ActionFinished();
        // Outside replay the card leaves the deck and any charge taken at start is returned, so
        // Counter goes from 2 to 1 at start and back to 2 here.
        if (!IsReplay())
        {
            card.deck.RemoveCard(card);
            if ( card.IsExtra && GameController.gameMode != GameMode.Challenge )
            {
                GameController.Instance.countUsedExtraCard--;
                card.Counter++;
                if ( card.viewObj != null )
                {
                    card.viewObj.GetComponent<CardViewExtraController>().Counter = card.Counter;
                }
            }
        }
    }

    public override GameActionData GetActionData()
    {
        // Both card and tile2 must be non-null here, since their UIDs are read directly.
        return new GameActionData
        {
            UID = UID,
            cardUID = card.GetUID(),
            tile2 = tile2.GetUID()
        };
    }

    public override void SetupActionFromData(GameActionData actionData)
    {
        // Real-time and own replays try drawable cards, then base cards, then extra base cards,
        // keeping the first match.
        if ( GameController.Instance.IsRealTimeReplaying || GameController.Instance.IsMyActionsReplay )
        {
            card = CardUtils.GetWithUID( GameController.Instance.CurrentDeck.GetDrawableCards(), actionData.cardUID );
            if ( card == null )
            {
                card = CardUtils.GetWithUID( GameController.Instance.CurrentDeck.GetCardsFromBase(), actionData.cardUID );
            }
            if ( card == null )
            {
                card = CardUtils.GetWithUID( GameController.Instance.CurrentDeck.GetExtraBaseCards(), actionData.cardUID );
            }
        }
        else
        {
            card = CardUtils.GetWithUID( GameController.Instance.CurrentDeck.GetCardsFromBase(), actionData.cardUID );
            // A replayed turn's deck was saved after that turn, so the card it played is already used.
            if ( card == null && IsReplay() )
            {
                card = CardUtils.GetWithUID( GameController.Instance.CurrentDeck.cards, actionData.cardUID );
            }
        }
        tile2 = GridManager.Instance.Grid.GetTile(actionData.tile2);
    }

    private bool IsReplay()
    {
        return GameController.Instance.IsReplaying();
    }

    void AfterShowMessage()
    {
        card.ability.ApplyAbility(null, tile2, OnCancelCallback);
    }
}
