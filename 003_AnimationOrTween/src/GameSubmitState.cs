/*
 * A state in a finite state automaton that submits the current player's turn. Enter reads once
 * whether the game is online and, if so, subscribes to Messenger submission events. OnStart takes
 * the selected cards and a clone of the map. It then either marks success at once (saving hot-seat
 * data to player prefs) or builds a request and sends it to the server. Run keeps the state in
 * progress until the status leaves Submiting, which OnStart or the event handlers change. Leave
 * unsubscribes, resets cards on failure, installs the map clone on success and reports the status
 * through OnExit.
 */
using System.Collections.Generic;

public class GameSubmitState : StateBase
{
    public enum SubmitStatus
    {
        Submiting,
        Success,
        Fail
    }

    /// <summary>
    /// Set to Submiting in Enter; only OnStart and the three handlers move it to Success or Fail.
    /// </summary>
    private SubmitStatus submitStatus;

    /// <summary>
    /// Always cleared and dropped in Leave; the cards are reset first only when the submission
    /// failed.
    /// </summary>
    private List<Card> submitSelCards;

    private bool useServerTurnSubmission;

    public Callback OnEnter;

    public Callback<SubmitStatus> OnExit;

    /// <summary>
    /// Clone that receives the turn history and possibly a grid hash; it becomes the game's
    /// CurrentMap only if the submission succeeds.
    /// </summary>
    private Map currentMapBackup;

    public GameSubmitState()
    {
    }

    public override string GetName()
    {
        return base.ToString();
    }

    public override void Enter(FiniteStateAutomaton owner)
    {
        base.Enter(owner);
        // Read once on enter so that the same listeners added here are removed again in
        // Leave.
        this.useServerTurnSubmission = GameController.IsOnlineGame();
        if (this.useServerTurnSubmission)
        {
            Messenger.AddListener("OnTurnSubmitSuccess", new Callback(this.OnTurnSubmitSuccess));
            Messenger.AddListener("OnTurnSubmitFail", new Callback(this.OnTurnSubmitFailed));
            Messenger.AddListener("OnTurnSubmitedForGameFinished", new Callback(this.OnSubmitedTurnForGameFinished));
        }
        if (this.OnEnter != null)
        {
            this.OnEnter();
        }
        // Assigned after OnEnter runs, so a status change made inside that callback would be
        // overwritten.
        this.submitStatus = SubmitStatus.Submiting;
    }

    public override void OnStart(FiniteStateAutomaton owner)
    {
        base.OnStart(owner);
        GameController gameController = (GameController)owner.Owner;
        this.submitSelCards = gameController.CurrentDeck.GetSelectedCards(true, false);
        // Cloned so history and hash can be attached without touching the live map before Leave
        // sees the result.
        this.currentMapBackup = gameController.CurrentMap.Clone();
        if (!this.useServerTurnSubmission)
        {
            this.submitStatus = SubmitStatus.Success;
            if (GameController.gameMode == GameMode.HotSeat)
            {
                if (gameController.CanPerformTurn() && !GameController.IsSinglePlayerGameMode())
                {
                    // A grid hash is attached only when the current player can act and the mode is
                    // not single-player; otherwise the clone keeps whatever hash it had.
                    this.currentMapBackup.gridHash = GridManager.Instance.Grid.GetHash();
                }
                this.currentMapBackup.history = gameController.CurrentTurn.GetActionsDataForSendingToServer();
                if (gameController.CurrentTeam == Team.TEAM_1)
                {
                    HotSeatController.Instance.currentHotSeatData.myHand.deck = gameController.CurrentDeck.SaveToDeckDataJson();
                }
                else if (gameController.CurrentTeam == Team.TEAM_2)
                {
                    HotSeatController.Instance.currentHotSeatData.opponentHand.deck = gameController.CurrentDeck.SaveToDeckDataJson();
                }
                HotSeatController.Instance.currentHotSeatData.turnNumber = GameController.Instance.numberCurrentTurn + 1;
                // True whenever the team that just played is not TEAM_1.
                HotSeatController.Instance.currentHotSeatData.isFirstPlayer = gameController.CurrentTeam != Team.TEAM_1;
                HotSeatController.Instance.currentHotSeatData.map = this.currentMapBackup;
                // The whole hot-seat record, including the updated map clone, is JSON-encoded
                // under the key HSGD and then saved.
                PlayerPrefsExt.SetString("HSGD", MiniJSON.jsonEncode(HotSeatController.Instance.currentHotSeatData));
                PlayerPrefsExt.Save();
            }
            // No listeners were added in Enter for this path, and the status is already Success,
            // so the next Run finishes the state.
            return;
        }
        GameResponse currentGame = NetworkController.Instance.currentGame;
        Request request = NetworkController.Instance.CreateRequest();
        request.addProperty("turnNumber", currentGame.ct);
        if (gameController.CanPerformTurn() && !GameController.IsSinglePlayerGameMode())
        {
            this.currentMapBackup.gridHash = GridManager.Instance.Grid.GetHash();
        }
        this.currentMapBackup.history = gameController.CurrentTurn.GetActionsDataForSendingToServer();
        request.addProperty("turnData", MiniJSON.jsonEncode(this.currentMapBackup));
        // A temporary base-deck copy used only to produce the hand JSON; it is destroyed at the
        // end of this method.
        Deck deck = Deck.CloneAsBaseDeck(gameController.CurrentDeck);
        Hand hand = new Hand()
        {
            deck = deck.SaveToDeckDataJson()
        };
        request.addProperty("playerExtra", MiniJSON.jsonEncode(gameController.CurrentTurn.GetExtraCardsSKUUsedInThisTurn()));
        request.addProperty("opponentExtra", "[]");
        request.addProperty("playerHand", MiniJSON.jsonEncode(hand));
        request.addProperty("opponentHand", currentGame.oh);
        request.addProperty("playerStats", MiniJSON.jsonEncode(StatsController.registeredEvents));
        request.addProperty("opponentStats", currentGame.os_spawn_ids);
        // Lost sends -1, Won sends 1, any other game state sends 0.
        switch (gameController.CurrentGameState)
        {
            case GameState.Lost:
                {
                    request.addProperty("victory", -1);
                    break;
                }
            case GameState.Won:
                {
                    request.addProperty("victory", 1);
                    break;
                }
            default:
                {
                    request.addProperty("victory", 0);
                    break;
                }
        }
        request.addProperty("playerCounters", MiniJSON.jsonEncode(AchievementsController.registeredEvents));
        if (GameController.onlineGameMode != OnlineGameMode.None)
        {
            request.addProperty("turn_timer", gameController.TurnTimeUsed);
        }
        // A false return is treated as failure at once, so Run finishes instead of waiting for an
        // event that may never come.
        if (!NetworkController.Instance.SubmitTurn(request))
        {
            this.OnTurnSubmitFailed();
        }
        deck.Destroy();
    }

    public override StateResult Run(FiniteStateAutomaton owner)
    {
        // Submiting keeps the state in progress; Success or Fail finishes it.
        return this.submitStatus != SubmitStatus.Submiting
             ? StateResult.Finished
             : StateResult.InProgress;
    }

    public override void Leave(FiniteStateAutomaton owner)
    {
        base.Leave(owner);
        if (this.useServerTurnSubmission)
        {
            // New delegates for the same instance and method compare equal, so these remove the
            // listeners added in Enter.
            Messenger.RemoveListener("OnTurnSubmitSuccess", new Callback(this.OnTurnSubmitSuccess));
            Messenger.RemoveListener("OnTurnSubmitFail", new Callback(this.OnTurnSubmitFailed));
            Messenger.RemoveListener("OnTurnSubmitedForGameFinished", new Callback(this.OnSubmitedTurnForGameFinished));
        }
        if (this.submitStatus == SubmitStatus.Fail && this.submitSelCards != null)
        {
            foreach (Card submitSelCard in this.submitSelCards)
            {
                submitSelCard.ResetCard();
            }
        }
        if (this.submitSelCards != null)
        {
            this.submitSelCards.Clear();
            this.submitSelCards = null;
        }
        // On failure the live map is left as it was and the clone is discarded with the state.
        if (this.submitStatus == SubmitStatus.Success)
        {
            GameController.Instance.CurrentMap = this.currentMapBackup;
            this.currentMapBackup = null;
        }
        if (this.OnExit != null)
        {
            this.OnExit(this.submitStatus);
        }
    }

    private void OnTurnSubmitSuccess()
    {
        this.submitStatus = SubmitStatus.Success;
        // Clears the turn number that OnStart sent as turnNumber.
        NetworkController.Instance.currentGame.ct = 0;
        if (StatsController.registeredEvents != null)
        {
            StatsController.registeredEvents.Clear();
        }
    }

    private void OnTurnSubmitFailed()
    {
        this.submitStatus = SubmitStatus.Fail;
        this.OnTurnSubmitFailedShowMessage();
    }

    private void OnTurnSubmitFailedShowMessage()
    {
        DebugUtils.Log("Network error: Could not submit turn. Please try again later.");
    }

    public override void OnResume(FiniteStateAutomaton owner)
    {
    }

    private void OnSubmitedTurnForGameFinished()
    {
        // Treated like a failure: selected cards are reset and the live map is not replaced.
        this.submitStatus = SubmitStatus.Fail;
    }
}
