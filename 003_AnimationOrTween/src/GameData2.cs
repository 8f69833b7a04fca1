/*
 * Holds one match's settings read from short JSON keys, builds the player's starting deck from
 * them, and decides victory and defeat. Initialize fills in defaults, subscribes this instance to
 * game messages and builds the victory expression evaluator. The message handlers then keep its
 * LOADED, EXECUTING_ACTION, ACTIONS_LEFT and CARD_UID variables current. VictoryConditionMet and
 * LoseConditionMet scan the units and write the ALL_ENEMIES_* variables before deciding, so
 * Initialize must have created gameEval first. The nested CardData, HintsData and HintData classes
 * serialize card and hint entries with their own short keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using ExpressionEvaluation;

/// <summary>
/// FromJson overwrites a field only when its key is present, so absent keys leave the defaults
/// assigned below in place.
/// </summary>
public class GameData2 : JsonInterface {
	public string defeatTitle;
	public string defeatMessage;
	public string victoryTitle;
	public string victoryMessage;

    /// <summary>
    /// Boolean expression evaluated by gameEval. If it is empty or only whitespace, Initialize
    /// replaces it with a default that is true when all enemies are dead or all enemy victory units
    /// are destroyed.
    /// </summary>
    public string victoryCondition;

    public string earnings;

    public GridConfig gridConfig;

    /// <summary>
    /// Action counts for the two sides. Initialize turns a zero initialActions1 into 1 and a zero
    /// initialActions2 into initialActions1, so 0,0 becomes 1,1 and 3,0 becomes 3,3.
    /// </summary>
    public int initialActions1;
    public int initialActions2;

    /// <summary>
    /// CreateNewDeck puts deckCards first and tempCards after them, and the first cardsInHand
    /// entries of that combined list start in hand.
    /// </summary>
    public CardData[] deckCards;
    public CardData[] tempCards;

    /// <summary>
    /// Added to gameEval in Initialize after the built-in variables, so an entry using a built-in
    /// name replaces that variable's starting value.
    /// </summary>
    public ExpressionVariable[] expressionVariables;
    public ExpressionEval gameEval;

    public TutorialTurn[] tutorialTurns;

    public HintsData[] hints;

    public string welcomeTitle = "Default Welcome Title";
    public string welcomeMessage = "Default Welcome Message";
    public string successTitle = "Default Success Title";
    public string successMessage = "Default Success Message";
    public string victoryText = "Default Victory Message";

    public string expressionErrorMsg = string.Empty;
    public string expressionErrorTitle = string.Empty;

    public int onCompleteAction = -1;
    /// <summary>
    /// Stored under key "ait" and read back as an int cast to Team.
    /// </summary>
    public Team turnTeam = Team.TEAM_2;

    public Team firstTurnTeam = Team.TEAM_2;

    /// <summary>
    /// The scene of the match and the teams of the two decks (JSON keys are the member names).
    /// </summary>
    public string mapScene = GameController.defaultScene;
    public int deckTeamId1 = 4;
    public int deckTeamId2 = 2;

    /// <summary>
    /// Avatars of the two sides (-1: none, the side's own avatar is shown).
    /// </summary>
    public int ChosenAvatar = -1;
    public int opponentAvatarUID = -1;
    public int user2_uid = -1;


	/// <summary>
	/// The one instance currently subscribed to Messenger. It is static, so all GameData2 objects
	/// share it.
	/// </summary>
	private static GameData2 listening;

	/// <summary>
	/// Listeners are registered in Initialize; only the most recently initialized instance stays
	/// subscribed, and its listeners are removed when another instance is initialized.
	/// </summary>
	public GameData2() {
    }

    /// <summary>
    /// Returns at once if this instance is already subscribed. Otherwise it unsubscribes the
    /// previous instance first, so two configs never handle the same message.
    /// </summary>
    private void AddListeners() {
        if (listening == this) return;
        if (listening != null) listening.RemoveListeners();
        listening = this;
        Messenger.AddListener("OnMapLoaded", MapLoaded);
        Messenger.AddListener<GameAction>("OnActionExecuting", ActionExecuting);
        Messenger.AddListener<GameAction>("OnActionExecuted", ActionExecuted);
        Messenger.AddListener("OnUndoCommands", UndoCommands);
        Messenger.AddListener<Card>("OnCardSelected", OnCardSelected);
    }

    /// <summary>
    /// Delegates to RemoveListeners, which does nothing unless this instance is the current
    /// listener.
    /// </summary>
    ~GameData2() {
        RemoveListeners();
    }

    private void RemoveListeners() {
        if (listening != this) return;
        // Cleared before the handlers are removed, so a later call for this instance returns at
        // the check above.
        listening = null;
        Messenger.RemoveListener("OnMapLoaded", MapLoaded);
        Messenger.RemoveListener<GameAction>("OnActionExecuting", ActionExecuting);
        Messenger.RemoveListener<GameAction>("OnActionExecuted", ActionExecuted);
        Messenger.RemoveListener("OnUndoCommands", UndoCommands);
        Messenger.RemoveListener<Card>("OnCardSelected", OnCardSelected);
    }

	/// <summary>
	/// Must run before anything that uses gameEval. Calling it again builds a new evaluator from
	/// the current victoryCondition and resets every variable.
	/// </summary>
	public void Initialize() {
        AddListeners();
        if (initialActions1 == 0) {
            initialActions1 = 1;
        }
        if (initialActions2 == 0) {
            initialActions2 = initialActions1;
        }

        // The second test catches whitespace-only text such as "  ", which IsNullOrEmpty alone
        // lets through.
        if (String.IsNullOrEmpty(victoryCondition) || String.IsNullOrEmpty(victoryCondition.Trim())) {
            victoryCondition = "(ALL_ENEMIES_DEAD) || (ALL_ENEMY_VICTORY_UNITS_DESTROYED)";
        }

        // A new evaluator on each call, so variable values from an earlier Initialize are dropped.
        gameEval = new ExpressionEval(victoryCondition);

        // LOADED
        gameEval.SetVariable("LOADED", false);
        // Set to true while an action runs and back to false when it finishes, through the message
        // handlers below.
        gameEval.SetVariable("EXECUTING_ACTION", false);

        // Starts at the per-turn setting. After each executed action or undo, the controller's
        // count of doable actions replaces it.
        gameEval.SetVariable("ACTIONS_LEFT", GameSettings.instance.actionsPerTurn);

        // Placeholders until VictoryConditionMet or LoseConditionMet compute them from the units.
        gameEval.SetVariable("ALL_ENEMIES_DEAD", false);
        gameEval.SetVariable("ALL_ENEMY_VICTORY_UNITS_DESTROYED", false);
        gameEval.SetVariable("ALL_ENEMIES_STOMPED", false);
        gameEval.SetVariable("CARD_UID", 0);

        // Null and empty arrays skip the loop. Values are set in array order, so a repeated name
        // keeps its last value.
        if (expressionVariables != null && expressionVariables.Length > 0) {
            for (int i = 0; i < expressionVariables.Length; i++) {
                ExpressionVariable expr = expressionVariables[i];
                gameEval.SetVariable(expr.name, expr.GetValue());
            }
        }

        gameEval.RefreshExpression();
	}

    void ActionExecuting(GameAction action) {
        // These handlers test gameEval for null and skip the update while no evaluator has been
        // built.
        if (gameEval != null) gameEval.SetVariable("EXECUTING_ACTION", true);
    }

    void OnCardSelected(Card c) {
        // Stores the selected card's UID so the victory expression can refer to the chosen card.
        if (gameEval != null) gameEval.SetVariable("CARD_UID", c.GetUID());
    }

    void ActionExecuted(GameAction action) {
        if (gameEval != null) {
            gameEval.SetVariable("EXECUTING_ACTION", false);
            // Refreshed after every executed action, and after an undo below, so the expression
            // sees the current number of actions still possible.
            gameEval.SetVariable("ACTIONS_LEFT", GameController.Instance.GetMaxCountDoableActions());
        }
    }

    void UndoCommands() {
        if (gameEval != null) {
            gameEval.SetVariable("ACTIONS_LEFT", GameController.Instance.GetMaxCountDoableActions());
        }
    }

    void MapLoaded() {
        if (gameEval != null) {
            gameEval.SetVariable("LOADED", true);
        }
    }

    public Deck CreateNewDeck() {
        // Starts from a deck created with initialActions1, then either empties it or reloads it
        // from deckCards plus tempCards.
        Deck d = Deck.CreateNewDeck(initialActions1);
        if (deckCards == null || deckCards.Length == 0) {
            // With no deckCards the deck is cleared, even if tempCards has entries.
            d.cards.Clear();
        }
        else {
            DeckDataJson deckData = new DeckDataJson();

            List<CardData> cards = new List<CardData>();
            cards.AddRange(deckCards);
            if (tempCards != null) {
                cards.AddRange(tempCards);
            }

            deckData.cardsData = new CardDataJson[cards.Count];
            for (int i = 0; i < cards.Count; ++i) {
				// The index decides the state: with cardsInHand 3, cards 0 to 2 start IN_HAND and
				// card 3 onward starts IN_DECK.
				deckData.cardsData[i] = new CardDataJson(cards[i].UID, i < GameSettings.instance.cardsInHand ? Card.CardState.IN_HAND : Card.CardState.IN_DECK);
            }

            // Receives a card and an index into cards. A non-empty attackEffect replaces the
            // ability's parameter, a non-empty extraEffect replaces the first extra ability's
            // parameter, and each replacement is then verified.
            Callback<Card, int> cb = delegate (Card c, int i) {
				if(i < cards.Count && !String.IsNullOrEmpty(cards[i].attackEffect)) {
					c.ability.parameter	= cards[i].attackEffect;
					c.ability.VerifyParameter();
				}
				if(i < cards.Count && !String.IsNullOrEmpty(cards[i].extraEffect)) {
                    c.ability.extraAbilities[0].parameter = cards[i].extraEffect;
					c.ability.extraAbilities[0].VerifyParameter();
				}
				// Set on every card passed in, whether or not an effect was applied.
				c.Counter = 1;
			};

			d.LoadFromDeckDataJson(deckData, cb);
        }
        return d;
    }
	
	// return true if victory conditions are met
	public bool VictoryConditionMet() {
        // Each flag starts true and is cleared by an enemy unit that disproves it. With no enemy
        // units, all three stay true.
        bool allDead = true;
        bool allVictoryDead = true;
        bool allStomped = true;

        List<BaseUnit> units = BaseUnit.GetAllUnits();
        int len = units.Count;
        for (int i = 0; i < len; ++i) {
            BaseUnit u = units[i];
            // Null units and units that are not enemies are skipped. IsEnemy is called with null.
            if (u == null || !u.IsEnemy(null))
                continue;
            
            // A living VictoryUnit clears only allVictoryDead, and a living Character clears
            // allDead and allStomped. A unit that is not alive but IsDead clears only allStomped.
            if (u.IsAlive) {
                if (u is VictoryUnit) {
                    allVictoryDead = false;
                }
                else if (u is Character) {
                    allDead = false;
					allStomped = false;
                }
            }
            else if (u.IsDead) {
                allStomped = false;
            }
        }

        // When the opponent's deck is empty, a victory unit still stands and it is the AI's turn,
        // allDead and allStomped are forced false. In that case this method returns false.
        if (GameController.Instance.OpponentsDeck.IsEmpty() && !allVictoryDead && GameController.Instance.IsAITurn) {
            allDead = false;
            allStomped = false;
        }

        // Written before returning, so the expression evaluated below uses this scan's results.
        gameEval.SetVariable("ALL_ENEMIES_DEAD", allDead);
        gameEval.SetVariable("ALL_ENEMY_VICTORY_UNITS_DESTROYED", allVictoryDead);
        gameEval.SetVariable("ALL_ENEMIES_STOMPED", allStomped);

        // On the AI's turn the result ignores victoryCondition and uses only the two flags.
        // Otherwise the configured expression decides, and it may also use LOADED, ACTIONS_LEFT,
        // CARD_UID or the stomped flag.
        if (GameController.Instance.IsAITurn) {
            return allDead || allVictoryDead;
        }
        else {
            return gameEval.Eval();
        }
    }

    // return true if LOST condition is met

    public bool LoseConditionMet() {
        // Same scan as VictoryConditionMet, but over ally units.
        bool allDead = true;
        bool allVictoryDead = true;
        bool allStomped = true;

        // True only when it is not the AI's turn and the current deck is empty. A true value
        // blocks a loss in the return.
        bool isEmpty = !GameController.Instance.IsAITurn && GameController.Instance.CurrentDeck.IsEmpty();

        List<BaseUnit> units = BaseUnit.GetAllUnits();
        int len = units.Count;
        for (int i = 0; i < len; ++i) {
            BaseUnit u = units[i];
            if (u == null || !u.IsAlly(null))
                continue;

            if (u.IsAlive) {
                if (u is VictoryUnit) {
                    allVictoryDead = false;
                }
                else if (u is Character) {
                    allDead = false;
                    allStomped = false;
                }
            }
            else if (u.IsDead) {
                allStomped = false;
            }
        }

        if (GameController.Instance.IsAITurn) {
            // On the AI's turn, the ally results are written negated into the ALL_ENEMY variables.
            // On the player's turn those variables are left as they were.
            gameEval.SetVariable("ALL_ENEMIES_DEAD", !allDead);
            gameEval.SetVariable("ALL_ENEMY_VICTORY_UNITS_DESTROYED", !allVictoryDead);
            gameEval.SetVariable("ALL_ENEMIES_STOMPED", !allStomped);
        }
       
        // Example: with all ally characters dead this is true unless isEmpty is true. It is also
        // true when no living ally VictoryUnit remains, even if ally characters live.
        return (allDead || allVictoryDead) && !isEmpty;
    }

	/// <summary>
	/// The casts expect strings for text keys, boxed ints for numbers and Team values, a Hashtable
	/// for "gc" and ArrayLists for lists. Any other stored type throws InvalidCastException.
	/// </summary>
	public override void FromJson (Hashtable json)
	{		
		if(json.Contains("wt")) welcomeTitle = (string)json["wt"];
		if(json.Contains("wm")) welcomeMessage = (string)json["wm"];

        if (json.Contains("wt1")) defeatTitle = (string)json["wt1"];
        if (json.Contains("wm1")) defeatMessage = (string)json["wm1"];

        if (json.Contains("wt2")) victoryTitle = (string)json["wt2"];
        if (json.Contains("wm2")) victoryMessage = (string)json["wm2"];

		if(json.Contains("st")) successTitle = (string)json["st"];
        if (json.Contains("sm")) successMessage = (string)json["sm"];

        if (json.Contains("vm")) victoryText = (string)json["vm"];
        if (json.Contains("vc")) victoryCondition = (string)json["vc"];

        if (json.Contains("e")) earnings = (string)json["e"];

		if(json.Contains("gc")) gridConfig = MiniJsonExtensions.toObject<GridConfig>((Hashtable)json["gc"]);
		if(json.Contains("mapScene")) mapScene = (string)json["mapScene"];
		if(json.Contains("deckTeamId1")) deckTeamId1 = (int)json["deckTeamId1"];
		if(json.Contains("deckTeamId2")) deckTeamId2 = (int)json["deckTeamId2"];
		if(json.Contains("ChosenAvatar")) ChosenAvatar = (int)json["ChosenAvatar"];
		if(json.Contains("opponentAvatarUID")) opponentAvatarUID = (int)json["opponentAvatarUID"];
		if(json.Contains("user2_uid")) user2_uid = (int)json["user2_uid"];

		if(json.Contains("t1")) initialActions1 = (int)json["t1"];
        if (json.Contains("t2")) initialActions2 = (int)json["t2"];
	
		if(json.Contains("c")) deckCards = MiniJsonExtensions.toArray<CardData> ((ArrayList)json ["c"]);
        if (json.Contains("cp")) tempCards = MiniJsonExtensions.toArray<CardData>((ArrayList)json["cp"]);

        if (json.Contains("v")) expressionVariables = MiniJsonExtensions.toArray<ExpressionVariable>((ArrayList)json["v"]);
		if(json.Contains("ts")) tutorialTurns = MiniJsonExtensions.toArray<TutorialTurn> ((ArrayList)json ["ts"]);

		if(json.Contains("pe")) expressionErrorMsg = (string)json["pe"];
		if(json.Contains("pb")) expressionErrorTitle = (string)json["pb"];

		if(json.Contains("oa")) onCompleteAction = (int)json["oa"];

        if (json.Contains("ait")) turnTeam = (Team)(int)json["ait"];
        if (json.Contains("ftt")) firstTurnTeam = (Team)(int)json["ftt"];

        if (json.Contains("h")) hints = MiniJsonExtensions.toArray<HintsData>((ArrayList)json["h"]);
    }

	/// <summary>
	/// Writes every key, including null fields. Nested objects and arrays are stored as they are,
	/// not converted to Hashtables here.
	/// </summary>
	public override void ToJsonObject (Hashtable json)
	{
        json["wt"] = this.welcomeTitle;
        json["wm"] = this.welcomeMessage;

        json["wt1"] = this.defeatTitle;
        json["wm1"] = this.defeatMessage;

        json["wt2"] = this.victoryTitle;
        json["wm2"] = this.victoryMessage;

        json["st"] = this.successTitle;
        json["sm"] = this.successMessage;

        json["vm"] = this.victoryText;
        json["vc"] = this.victoryCondition;

        json["e"] = this.earnings;

        json["gc"] = this.gridConfig;
        json["mapScene"] = this.mapScene;
        json["deckTeamId1"] = this.deckTeamId1;
        json["deckTeamId2"] = this.deckTeamId2;
        json["ChosenAvatar"] = this.ChosenAvatar;
        json["opponentAvatarUID"] = this.opponentAvatarUID;
        json["user2_uid"] = this.user2_uid;

        json["t1"] = this.initialActions1;
        json["t2"] = this.initialActions2;

        json["c"] = this.deckCards;
        json["cp"] = this.tempCards;

        json["v"] = this.expressionVariables;

        json["ts"] = this.tutorialTurns;

		json["pe"] = this.expressionErrorMsg;
		json["pb"] = this.expressionErrorTitle;

		json["oa"] = this.onCompleteAction;

        json["ait"] = this.turnTeam;
        json["ftt"] = this.firstTurnTeam;

        json["h"] = this.hints;
    }

    /// <summary>
    /// A card UID plus optional effect strings that CreateNewDeck applies over the card's ability
    /// parameters.
    /// </summary>
    public class CardData : JsonInterface {
        
        public int UID;
        public string attackEffect;
        public string extraEffect;

        public CardData() {
            
        }


        public override void FromJson(Hashtable json) {
            if (json.Contains("u"))
                UID = (int)json["u"];
            if (json.Contains("ae"))
                this.attackEffect = (string)json["ae"];
            if (json.Contains("ee"))
                this.extraEffect = (string)json["ee"];
        }

        public override void ToJsonObject(Hashtable json) {
            json["u"] = UID;
            json["ae"] = this.attackEffect;
            json["ee"] = this.extraEffect;
        }
    }

    public class HintsData : JsonInterface {

        public int count;
        /// <summary>
        /// Starts as an empty array, so it holds no entries rather than null when key "ht" is
        /// absent.
        /// </summary>
        public HintData[] hint = new HintData[0];

        public HintsData() {

        }

        public override void FromJson(Hashtable json) {
            if (json.Contains("c"))
                count = (int)json["c"];
            if (json.Contains("ht"))
                this.hint = MiniJsonExtensions.toArray<HintData>((ArrayList)json["ht"]);
        }

        public override void ToJsonObject(Hashtable json) {
            json["c"] = count;
            json["ht"] = this.hint;
        }
    }

    /// <summary>
    /// One hint's title, message and picture, each left as an empty string when its key is missing.
    /// </summary>
    public class HintData : JsonInterface {

        public string hintTitle = string.Empty;
        public string hintMessage = string.Empty;
        public string hintPicture = string.Empty;

        public HintData() {

        }

        public override void FromJson(Hashtable json) {
            if (json.Contains("t"))
                this.hintTitle = (string)json["t"];
            if (json.Contains("d"))
                this.hintMessage = (string)json["d"];
            if (json.Contains("p"))
                this.hintPicture = (string)json["p"];
        }

        public override void ToJsonObject(Hashtable json) {
            json["t"] = hintTitle;
            json["d"] = hintMessage;
            json["p"] = hintPicture;
        }
    }
}
