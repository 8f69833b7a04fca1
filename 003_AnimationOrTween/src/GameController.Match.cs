using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// GameController members that the match's other parts call (commands, units, HUD, AI).
/// </summary>
public partial class GameController
{
	/// <summary>
	/// How a card came to the player: from the deck or as an extra card.
	/// </summary>
	public enum GainType
	{
		Deck,
		Extra
	}

	#region Mode checks

	/// <summary>
	/// True while the match scene runs.
	/// </summary>
	public static bool IsGame() {
		return _instance != null;
	}

	/// <summary>
	/// An online game: its board stands on its own map, not on a scripted or default config (GridManager.Start).
	/// </summary>
	public static bool IsStandAlone {
		get { return gameMode == GameMode.Online; }
	}

	/// <summary>
	/// An online match is being played (abilities then check their turn limits against the
	/// server's turn number).
	/// </summary>
	public static bool IsPlaying() {
		return IsOnlineGame() && _instance != null && _instance.CurrentGameState == GameState.Playing;
	}

	public static bool IsChallengeMode {
		get { return gameMode == GameMode.Challenge; }
	}

	public static bool TutorialEnabledInGame() {
		return gameMode == GameMode.Tutorial;
	}

	public static bool IsSinglePlayerGameMode() {
		return gameMode == GameMode.Challenge || gameMode == GameMode.Tutorial;
	}

	public static bool IsLocalGame() {
		return !IsOnlineGame();
	}

	public static bool IsTimerBased() {
		return IsOnlineGame() && onlineGameMode == OnlineGameMode.Blitz;
	}

	public static bool EnableBlitz() {
		return true;
	}

	/// <summary>
	/// An online match that is not a ranked blitz match.
	/// </summary>
	public static bool FriendlyMatchMaking() {
		return IsOnlineGame() && onlineGameMode != OnlineGameMode.Blitz;
	}

	/// <summary>
	/// The match scene was entered again to go on with a live (blitz) match.
	/// </summary>
	public static bool WasResumed() {
		return IsTimerBased() && _instance != null && _instance._isRealTimeReplay;
	}

	public static bool IsInReplayMode {
		get { return _instance != null && _instance.IsReplaying(); }
	}

	public static bool IsEmptyReplayList {
		get { return _instance == null || _instance.blitzReplayActions.Count == 0; }
	}

	/// <summary>
	/// Facebook sign-in is not available here: never signed in.
	/// </summary>
	public static bool IsConnectedToFacebook() {
		return false;
	}

	/// <summary>
	/// The hand's card panel is up (HUD.PlayerHandAppear shows it once the hand is dealt): from it a selected card
	/// can be put back into the deck.
	/// </summary>
	public static bool IsCraftCardPanelActive() {
		return HUD.Instance != null && HUD.Instance.cardsPanel != null && HUD.Instance.cardsPanel.activeInHierarchy;
	}

	public static bool ReektMode() {
		return false;
	}

	/// <summary>
	/// While turns are replayed with the replay skipped, the game logic runs without animation.
	/// </summary>
	public static bool IsReplayingCachedLogic() {
		return _instance != null && _instance.isCachedGameLogic;
	}

	public bool isCachedGameLogic {
		get { return _isReplaying && SkipReplay; }
	}

	#endregion

	#region Match state

	public bool IsGameOver() {
		return CurrentGameState == GameState.Won || CurrentGameState == GameState.Lost;
	}

	public bool IsFighting() {
		return CurrentGameState == GameState.Playing;
	}

	public int numberOfActionPerformedOrPlayingThisTurn {
		get { return GetDoableCount(); }
	}

	/// <summary>
	/// Rounds played: both sides taking one turn makes a round; 0 at the start.
	/// </summary>
	public int GetRoundCounter() {
		return Mathf.Max(CurrentTurnNumber(), 0) / 2;
	}

	/// <summary>
	/// Turns stored for this match (the turns that can be reverted).
	/// </summary>
	public int GetCurrentCarouselEntryCount() {
		return undoActions.Count;
	}

	/// <summary>
	/// Nothing has been done this turn yet.
	/// </summary>
	public bool CheckForApplyModification() {
		return GetDoableCount() == 0;
	}

	/// <summary>
	/// Cards in hand that have not been used this turn.
	/// </summary>
	public bool AreThereCardsInDeckIdle() {
		return CurrentDeck != null && CurrentDeck.GetDrawableCards().Count > 0;
	}

	/// <summary>
	/// The actions of the replayed turn are still running.
	/// </summary>
	public bool ActionsFromCurrentCommand() {
		return _isReplaying && _currentTurn != null && _currentTurn.LastUndoableAction != null && _currentTurn.LastUndoableAction.executing;
	}

	/// <summary>
	/// Units of the side to play that can still act (an ability of theirs can target some tile),
	/// while actions are left this turn; 0 ends the AI's turn.
	/// </summary>
	public int GetRemainingUnitCount() {
		if(GetMaxCountDoableActions() <= 0 || GridManager.Instance == null)
			return 0;
		List<Tile> tiles = GridManager.Instance.Grid.GetCells();
		return BaseUnit.GetAllUnits().FindAll(unit => unit.team == CurrentTeam && unit.IsAlive && !unit.IsMarkedAsRemoved
			&& !(unit is VictoryUnit) && tiles.Exists(tile => tile.Enabled && unit.CanExecuteAbilities(tile))).Count;
	}

	public string GetCurrentStateName() {
		return _fsa.GetCurrentStateName();
	}

	public bool CanBeDragged() {
		return AllowCardSelection && !IsBusy();
	}

	#endregion

	#region HUD queries

	/// <summary>
	/// The scene is ready: the match runs and the grid has finished loading.
	/// </summary>
	public static bool IsLoaded() {
		return _instance != null && GridManager.Instance != null && !GridManager.Instance.Grid.IsLoading;
	}

	/// <summary>
	/// Lets the AI side finish its turn after the game was decided.
	/// </summary>
	public void ContinueToEnemyTurn() {
		if(IsAITurn)
			OnEndTurnClick();
	}

	/// <summary>
	/// An online match whose state is being fetched again from the server.
	/// </summary>
	public bool IsInterruptedGame() {
		return IsOnlineGame() && _isCheckingCurrentGame;
	}

	/// <summary>
	/// The next online game is known and can be loaded.
	/// </summary>
	public bool NeedToCreateNewGame() {
		return _nextGameReference != null;
	}

	public bool IsRightMove() {
		return IsMyTurn();
	}

	/// <summary>
	/// Hot seat: the next player has taken the device. Once the submitted turn has been saved (the
	/// submission waits behind the paused black screen), the game loads again from the save, as a
	/// later run does: the next player sees that turn replayed, then plays.
	/// </summary>
	public void StartCheckForNewCommand() {
		StartCoroutine(LoadNextTurn());
	}

	private IEnumerator LoadNextTurn() {
		while(IsGameSubmiting())
			yield return null;
		SceneLoader.LoadGame();
	}

	/// <summary>
	/// A card of the opponent was revealed: the card views refresh.
	/// </summary>
	public void SendCardUsageUpdate(CardView view) {
		Messenger.Broadcast("OnCardsInHandChanged");
	}

	/// <summary>
	/// A card is selected, so the trash (discard) can take it.
	/// </summary>
	public bool TrashSelected() {
		return SelectedCard != null && !IsBusy();
	}

	#endregion
}
