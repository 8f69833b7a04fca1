/*
 * Keeps one game card's state and its on-table view in step. Awake sets defaults, then overwrites
 * them from the shared card-data cache by uid and initialises the resulting ability. The SM_ input
 * handlers tween the view and broadcast Messenger events. A single state field moves between deck,
 * hand, swap and used, and UseOn changes it through a command run inside a game action.
 */
using System;
using UnityEngine;


public class Card : MonoBehaviour
{
    /// <summary>
    /// Where the card is; IsInDeck, IsInHand, IsUsed and IsInSwap each test one of these values.
    /// </summary>
    public enum CardState
    {
        IN_DECK,
        IN_HAND,
        USED,
        IN_SWAP
    }
    /// <summary>
    /// Read through PreventLoss, which Awake sets to NEVER unless cached data gives another value.
    /// </summary>
    public enum LossPrevention
    {
        NEVER,
        IN_HAND,
        ALWAYS,
    }

    /// <summary>
    /// Unity does not serialize this field; RefreshDataFromCache replaces it with a clone of the
    /// cached ability.
    /// </summary>
    [NonSerialized]
    public Ability ability = new Ability();
    /// <summary>
    /// Replaced by the cached card_info in RefreshDataFromCache, where, unlike the ability, no
    /// Clone call is made.
    /// </summary>
    public UnitInfo info = new UnitInfo();

    /// <summary>
    /// Key for the card-data cache lookup; a uid with no cached entry leaves Awake's defaults in
    /// place.
    /// </summary>
    public int uid;
    public GameObject cardView;
    public UIAtlas iconAtlas;
    public string spriteName;
    public AudioClip selectSound;

    public bool IsUnit { get; private set; }
    public bool IsExtra { get; private set; }
    public bool IsVisibleForOpponent { get; private set; }
    public string InvisibleCardUsingMessage
    {
        get { return info.invisibleCardUsingMessage; }
        private set { _invisibleCardUsingMessage = value; }
    }
    public LossPrevention PreventLoss { get; private set; }
    public GameObject viewObj;	// view - is the instance that represents that card on the table
    public GameObject slot;
    public int Counter { get; set; }            // counter on bottle cap, for example (in general - it's an event counter)

    private string _invisibleCardUsingMessage;  // card will be shown to opponent with another message

    /// <summary>
    /// Setting the deck also moves this card's transform under the deck's transform, so the scene
    /// hierarchy follows ownership.
    /// </summary>
    [HideInInspector]
    public Deck deck
    {
        get { return _deck; }
        set
        {
            _deck = value;
            this.transform.parent = _deck.transform;
        }
    }

    public bool IsInDeck
    {
        get { return cardState == CardState.IN_DECK; }
    }

    public bool IsInHand
    {
        get { return cardState == CardState.IN_HAND; }
    }

    public bool IsUsed
    {
        get { return cardState == CardState.USED; }
    }

    public bool IsInSwap
    {
        get { return cardState == CardState.IN_SWAP; }
    }

    /// <summary>
    /// Tracks the Icon sprite state set by ShowCard and HideCard; FinishCardViewAnimation resets it
    /// to true.
    /// </summary>
    public bool IsVisible {
        get { return _showsSelf; }
        protected set { _showsSelf = value; }
    }

    private Deck _deck;
    private CardState cardState;

    private bool _showsSelf;

    #region Template methods
    
    /// <summary>
    /// Clones the whole GameObject with its components; the copy's Awake then sets its state to
    /// IN_DECK and reloads data from the cache by uid.
    /// </summary>
    public static Card Copy(Card other)
    {
        GameObject newObj = Instantiate(other.gameObject) as GameObject;
        return newObj.GetComponent<Card>();
    }
    #endregion


    void Awake()
    {
        // Defaults
        IsUnit = false;
        IsExtra = false;
        IsVisibleForOpponent = true;
        PreventLoss = LossPrevention.NEVER;
        InvisibleCardUsingMessage = string.Empty;
        IsVisible = true;

        cardState = CardState.IN_DECK;

        // Overrides the defaults above when the cache holds data for this uid;
        // CardDataCacheManager.Initialise has to run first, since Instance is null until then.
        RefreshDataFromCache();

        // Runs on whichever ability is left: the clone from the cache, or the field's initial one
        // when no data was found.
        if (ability != null)
        {
            ability.Init();
        }
    }

    public void SM_OnCardInHand()
    {
        // Outside Challenge and Tutorial, extra cards never enter IN_HAND. An extra card not used
        // this turn goes back to IN_DECK, and one already used this turn keeps its current state.
        if (IsExtra && GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial)
        {
            if (!GameController.Instance.CurrentTurn.IsCardExtraUsedInThisTurn(uid))
                cardState = CardState.IN_DECK;
            return;
        }
        cardState = CardState.IN_HAND;
    }

    public void SM_OnCardInDeck()
    {
        cardState = CardState.IN_DECK;

        FinishCardViewAnimation();
    }

    public void SM_OnCardPutInDeck()
    {
        // Broadcast before the state changes, so listeners still see the card's previous state.
        Messenger.Broadcast<Card>("OnCardPutInDeck", this);
        cardState = CardState.IN_SWAP;
        FinishCardViewAnimation();
    }

    public void SM_OnCardClick(GameObject viewObj)
    {
        // An extra card broadcasts on any click, including a right click; only non-extra cards
        // open the info popup on right button up.
        if (Input.GetMouseButtonUp(0) || IsExtra)
        {
            Messenger.Broadcast<Card>("OnCardClick", this);
        }
        else if (Input.GetMouseButtonUp(1))
        {
            HUD.ShowInfoPopup(this);
        }
    }

    public void SM_OnCardDoubleClick(GameObject viewObj)
    {
        Messenger.Broadcast<Card>("OnCardDoubleClick", this);
        HUD.ShowInfoPopup(this);
    }

    public void SM_OnCardPressAndHold(GameObject viewObj)
    {
        // In the tutorial, while the current step waits for the unit-info action, press-and-hold
        // returns early and neither the event nor the popup fires.
        if (GameController.gameMode == GameMode.Tutorial)
        {
            if (TutorialAI.Instance.CurrentAction != null)
            {
                if (TutorialAI.Instance.CurrentAction.actionUIDWaiting == GameActionData.UNITINFO_ACTION_UID)
                    return;
            }
        }
        // Press-and-hold sends the double-click event, so listeners cannot tell the two apart.
        Messenger.Broadcast<Card>("OnCardDoubleClick", this);
        HUD.ShowInfoPopup(this);
    }

    public void SM_OnCardMouseOver(GameObject viewObj)
    {
        // The selected card is skipped so its raised position is not overwritten. The depth++ here
        // is undone by the depth-- in SM_OnCardMouseOut, so the two must stay paired.
        if (viewObj != null && GameController.Instance.SelectedCard != this)
        {
            viewObj.GetComponentInChildren<UISprite>().depth++;
            // Tweens the view to local position (0, 10, 0) in 0.05 seconds.
            TweenPosition.Begin(viewObj, 0.05f, Vector3.up * 10);
        }
    }

    public void SM_OnCardMouseOut(GameObject viewObj)
    {
        if (viewObj != null && GameController.Instance.SelectedCard != this)
        {
            viewObj.GetComponentInChildren<UISprite>().depth--;
            TweenPosition.Begin(viewObj, 0.05f, Vector3.zero);
        }
    }

    /// <summary>
    /// Same lift as SM_OnCardMouseOver, but the sprite depth is left unchanged.
    /// </summary>
    public void SM_OnExtraCardMouseOver(GameObject viewObj)
    {
        if (viewObj != null && GameController.Instance.SelectedCard != this)
        {
            TweenPosition.Begin(viewObj, 0.05f, Vector3.up * 10);
        }
    }

    public void SM_OnExtraCardMouseOut(GameObject viewObj)
    {
        if (viewObj != null && GameController.Instance.SelectedCard != this)
        {
            TweenPosition.Begin(viewObj, 0.05f, Vector3.zero);
        }
    }

    public void OnMapTileMouseOver()
    {
        if (viewObj != null)
        {
            viewObj.GetComponentInChildren<UISprite>().depth++;
            // Extra cards rise to 30 units and others to 50, both scaled to 1.2; OnMapTileMouseOut
            // restores position, scale and depth.
            if (IsExtra)
            {
                TweenPosition.Begin(viewObj, 0.05f, Vector3.up * 30);
            }
            else
            {
                TweenPosition.Begin(viewObj, 0.05f, Vector3.up * 50);
            }
            TweenScale.Begin(viewObj, 0.05f, new Vector3(1.2f, 1.2f, 1.2f));
        }
    }

    public void OnMapTileMouseOut()
    {
        if (viewObj != null)
        {
            viewObj.GetComponentInChildren<UISprite>().depth--;
            TweenPosition.Begin(viewObj, 0.05f, Vector3.zero);
            TweenScale.Begin(viewObj, 0.05f, new Vector3(1f, 1f, 1f));
        }
    }

	public void ShowCard()
	{
        if (!IsVisible)
        {
            IsVisible = true;
            viewObj.transform.Find("Icon").gameObject.GetComponent<UISprite>().enabled = true;
        }
	}
	
	public void HideCard()
	{
        if (IsVisible)
        {
            IsVisible = false;
            viewObj.transform.Find("Icon").gameObject.GetComponent<UISprite>().enabled = false;
        }
	}
	
	public bool CanUseOnTile(Tile tile)
	{
        return CanUseOnTile(tile, false);
	}

    public bool CanUseOnTile(Tile tile, bool checkIfAbilityHasOneEffect)
    {
        // Only the team whose turn it is can use its cards.
        if (deck.TeamId != TeamHelper.GetTeamId(GameController.Instance.CurrentTeam))
        {
            return false;
        }
        if (checkIfAbilityHasOneEffect)
        {
            // With the flag set, the ability must also have exactly one effect that accepts the
            // tile. For example, an ability with two effects returns false even when it targets
            // the tile.
            return ability != null && ability.IsValidTarget(tile) && ability.effects.Count == 1 && ability.effects[0].IsValidTarget(tile);
        }
        else
            return ability != null && ability.IsValidTarget(tile);
    }

    public void UseOn(Tile tile)
    {
        // Sent before the team check, so it fires even for a use that is refused below.
        Messenger.Broadcast<Card, Tile>("OnCardUseNotify", this, tile);

        if (deck.TeamId != TeamHelper.GetTeamId(GameController.Instance.CurrentTeam))
        {
            DebugUtils.Log("You cannot use this card because card's team and your team does not match");
            return;
        }

		// Captured before the action runs, because the command below sets the state to USED.
		bool alreadyInUse = cardState == CardState.USED;

        GameAction action = new UseCardAction(this, tile); // make sure that action will be before game event (for example SkillPointsChange)
        GameController.Instance.PerformAction(action);
        // The card is marked used by one of the action's commands, so undoing the action gives it back.
        PropertyChangeCommand<CardState> used = new PropertyChangeCommand<CardState> { value2 = cardState, value1 = CardState.USED };
        // The command holds the previous state in value2 and USED in value1; setCardState is the
        // callback it writes the state through.
        used.OnApplyChange += setCardState;
        action.RunCommand(used);
        action.Execute();
        AchievementsController.Instance.RegisterEndMovementEvent(this);

        // OnCardUsed fires on a card's first use, but extra cards fire it on every use.
        if (!alreadyInUse || IsExtra)
        {
            Messenger.Broadcast<Card, Tile>("OnCardUsed", this, tile);
        }
    }

    public void RefreshDataFromCache()
    {
        // The lookup scans the cache for the first entry with this uid, and returns null if there
        // is none.
        CardData data = CardDataCacheManager.Instance.GetCachedCardById(GetUID());
        if (data == null)
        {
            Debug.LogError("Could not load config for card with uid: "+GetUID());
            return;
        }
        // data corruption protection. 
        ability = data.card_ability.Clone();
        IsUnit = data.isUnit;
        IsExtra = data.isExtraCard;
        IsVisibleForOpponent = data.isVisibleForOpponent;
        InvisibleCardUsingMessage = data.invisibleCardUsingMessage;
        PreventLoss = data.preventLoss;
        info = data.card_info;
    }

	public void FinishCardViewAnimation()
	{
        if (viewObj != null)
        {
            // Outside Challenge mode, views of extra cards are kept; every other view is destroyed
            // and the reference cleared.
            if (!IsExtra || GameController.gameMode == GameMode.Challenge)
            {
                Destroy(viewObj);
                viewObj = null;
            }
        }
        // Visibility is reset even when there is no view.
        IsVisible = true;
	}
    #region Factory methods
    public void DestroyCardView()
    {
        if (viewObj != null)
        {
            // Destroys the view's parent, taking the view with it, whereas FinishCardViewAnimation
            // destroys only the view.
            Destroy(viewObj.transform.parent.gameObject);
            viewObj = null;
        }
    }
    #endregion

    public CardState GetCardState()
    {
        return cardState;
    }

    public void setCardState(CardState cardState)
    {
        if (this.cardState != cardState)
        {
            this.cardState = cardState;
        }
    }

    public void destroyObject()
    {
        Destroy(gameObject);
    }

    public int GetUID()
    {
        return uid;
    }
    #region Hand view and deck state (HUD, Deck, GameController)
    /// <summary>
    /// Place of the card in its deck (the order of the deal).
    /// </summary>
    public int Index
    {
        // Gives 0 both for the first card and for a card with no deck. IndexOf gives -1 when the
        // deck does not list this card.
        get { return _deck != null ? _deck.cards.IndexOf(this) : 0; }
    }

    /// <summary>
    /// The card belongs to the deck it was put in (every card of a built deck).
    /// </summary>
    public bool InEditedDeck
    {
        get { return _deck != null && _deck.cards.Contains(this); }
    }

    /// <summary>
    /// The card's deck is not the deck now playing.
    /// </summary>
    public bool DiffDeck
    {
        get { return _deck != null && GameController.Instance != null && _deck != GameController.Instance.CurrentDeck; }
    }

    public GameController.GainType GainType
    {
        get { return IsExtra ? GameController.GainType.Extra : GameController.GainType.Deck; }
    }

    /// <summary>
    /// Used up: played, with no use left on its counter.
    /// </summary>
    public bool IsInDestroyed
    {
        // A used card with Counter 2 is not destroyed; at 0 or below it is.
        get { return cardState == CardState.USED && Counter <= 0; }
    }

    /// <summary>
    /// The counter starts again at the number of copies of this card not yet used.
    /// </summary>
    public void ResetCounter()
    {
        // Falls back to 0 without a deck, which makes IsInDestroyed true once the card is USED.
        Counter = _deck != null ? _deck.GetNbCardCanBeUsed(this) : 0;
    }

    /// <summary>
    /// The view's label shows the card's name.
    /// </summary>
    public void UpdateDescription()
    {
        if (viewObj == null)
            return;
        UILabel label = viewObj.GetComponentInChildren<UILabel>();
        // Only the first label found in the view's children gets the name.
        if (label != null)
            label.text = Localization.Get(info.localizedName);
    }

    /// <summary>
    /// The view pops in: it grows from 80% to full size.
    /// </summary>
    public void AnimateView()
    {
        if (viewObj == null)
            return;
        // Setting the scale first makes the tween always start from 0.8, even if an earlier tween
        // left the view at another size.
        viewObj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        TweenScale.Begin(viewObj, 0.2f, Vector3.one);
    }

    /// <summary>
    /// The view stops sending its clicks and hovers to this card (HUD adds them as UIButtonMessage).
    /// </summary>
    public void RemoveCardListening()
    {
        if (viewObj == null)
            return;
        foreach (UIButtonMessage message in viewObj.GetComponents<UIButtonMessage>())
        {
            // Removes only the messages aimed at this card's GameObject; any others on the view
            // stay.
            if (message.target == gameObject)
                Destroy(message);
        }
    }

    /// <summary>
    /// Selected: the view rises above the hand.
    /// </summary>
    public void Select()
    {
        if (viewObj != null)
            TweenPosition.Begin(viewObj, 0.05f, Vector3.up * 30);
        Messenger.Broadcast<Card>("OnCardSelectionChanged", this);
    }

    public void Deselect()
    {
        if (viewObj != null)
            TweenPosition.Begin(viewObj, 0.05f, Vector3.zero);
        // A null card in this broadcast means nothing is selected.
        Messenger.Broadcast<Card>("OnCardSelectionChanged", null);
    }

    /// <summary>
    /// A submit failed: the card chosen this turn is back in hand.
    /// </summary>
    public void ResetCard()
    {
        cardState = CardState.IN_HAND;
    }

    public CardDataJson SaveToCardJson()
    {
        // Only the counter and state are saved, and LoadFromCardJson restores the same two fields.
        return new CardDataJson(Counter, cardState);
    }

    public void LoadFromCardJson(CardDataJson data)
    {
        // A null record leaves the state and counter unchanged.
        if (data == null)
            return;
        cardState = data.state;
        Counter = data.updateNumber;
    }
    #endregion
}
