/*
 * Runs one match of a turn-based card-and-unit game from a single MonoBehaviour that covers
 * standalone, hot-seat, tutorial, challenge, online and online blitz play. Awake chooses the mode
 * and builds the two decks and the map. OnEnable subscribes to Messenger events for clicks, action
 * execution and server replies, and a FiniteStateAutomaton ticked in Update drives turn
 * submission. Each turn is a GameTurn pushed on the undoActions stack, and actions enter it
 * through PerformAction so they can be undone singly or as a whole turn. ReplayTurn replays
 * received actions as a coroutine. Shared flags such as _isReplaying, SkipReplay, _isSurrendering
 * and the blitz flags coordinate coroutines, InvokeRepeating server polls and the blitz turn
 * timer, so the order in which they are set and cleared matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class GameController : MonoBehaviour {
	#region Public properties
	/// <summary>
	/// Prefab decks cloned for TEAM_1 and TEAM_2 only when Awake runs with gameMode None, the
	/// standalone game.
	/// </summary>
	public Deck deckPrefab1;
	public Deck deckPrefab2;

	/// <summary>
	/// Instantiated at the world origin by OnWinEffect and OnLossEffect; the instances are
	/// destroyed by OnPlayingState when the state returns to Playing.
	/// </summary>
	public GameObject winEffect;
	public GameObject lossEffect;

	/// <summary>
	/// OnPlayingState compares the current song against these two clips to decide whether
	/// environment music must be reset.
	/// </summary>
	public AudioClip winMusic;
	public AudioClip lossMusic;
	public AudioClip runOutOfActionsSound;

	/// <summary>
	/// These statics are set before the game scene loads and survive it. Awake and the static
	/// GetLoadedMapScene read them, and Awake overwrites gameMode with Online whenever a network
	/// game is present.
	/// </summary>
	public static GameMode gameMode;
	public static OnlineGameMode onlineGameMode;
	/// <summary>
	/// Identifies the tutorial or challenge whose config drives the match; LoadNextTutorial
	/// advances it before reloading the scene.
	/// </summary>
	public static int MapUID;
	public static string defaultScene = "scene1";
	/// <summary>
	/// Team ids used to build deck1 and deck2; Awake, ProcessOnlineGame and Load overwrite them
	/// from the loaded game data.
	/// </summary>
	public static int TeamId1 = 1;
	public static int TeamId2 = 2;

	/// <summary>
	/// Tutorial or challenge config that supplies victory and lose conditions, hints, the welcome
	/// message and the deck team ids.
	/// </summary>
	public GameData2 gameData2;
	/// <summary>
	/// Offline turn counter, incremented after each successful local submission; star scoring
	/// divides it by two.
	/// </summary>
	public int numberCurrentTurn;
	/// <summary>
	/// When false, GetBottomLimitForLimitingHealthMode returns 0 without reading the server limits.
	/// </summary>
	public bool needLimitingMinHelth;

	public GameObject dailyQuestsPopup;
	public GameObject dailyQuestsCompleatedPopup;
	public GameObject acceptMovePopup;

	/// <summary>
	/// When this array is non-empty it filters card clicks together with AllowCardSelection, as
	/// worked out in IsCardClickAllowed.
	/// </summary>
	[UnityEngine.HideInInspector]
	public int[] cardSelectionUIDs;

	/// <summary>
	/// When this array is non-empty it filters unit clicks by identifier together with
	/// AllowUnitSelection, as worked out in SelectUnitOrMove.
	/// </summary>
	[UnityEngine.HideInInspector]
	public string[] unitSelectionIdentifiers;

	/// <summary>
	/// Reset to 0 in Awake and after each replayed turn that is not a revert.
	/// </summary>
	public int countUsedExtraCard { get; set; }
	#endregion Public properties

	#region Private variables
	private Deck _deck1;
	private Deck _deck2;
	/// <summary>
	/// Team whose turn the board currently plays; SwitchTeam flips it, and the mode loaders set it
	/// from game data.
	/// </summary>
	private Team _currentTeam;
	/// <summary>
	/// Team of the local player; after a hot-seat submission it follows _currentTeam.
	/// </summary>
	private Team _ownTeam;
	private BaseUnit _selectedUnit;
	private Tile _lastClickedTile;
	/// <summary>
	/// Set when a repeated click on the same tile skipped a running animation; the double-click
	/// listener returns early while it is set.
	/// </summary>
	private bool _isReplaySkippedByTile;
	private bool _isFirstChecking;
	private bool _isFirstCheckingGamesList;
	/// <summary>
	/// Passed to NetworkController.CheckCurrentGame. It is set for blitz games and by the retry
	/// button, and cleared when any check answers.
	/// </summary>
	private bool _isCurrentGameCheckFrozen;
	private Card _selectedCard;
	private GameTurn _currentTurn;
	private static GameController _instance;
	private bool _isUndoing;
	private bool _isReplaying;
	private bool _isSurrendering;
	/// <summary>
	/// Set when the opponent's turn arrived while the local turn was still replaying.
	/// CurrentTurnNumber then reports ct - 1, and IsOpponentTurnReplay swaps the first-player side.
	/// </summary>
	private bool _isOpponentTurnPending;
	/// <summary>
	/// While true, RequestRevertTurn does not set _needRevertTurn, because
	/// OnReplayOpponentTurnPastMyReplay will reload the game after the current replay ends.
	/// </summary>
	private bool _replayOpponentAfterMe;
	private bool _isCheckingCurrentGame;
	/// <summary>
	/// Records a request to go to the next game that arrived while a current-game check was in
	/// flight; both check handlers act on it and then clear it.
	/// </summary>
	private bool _needSkipCurrentGame;
	private GameObject _winEffectInstance;
	private GameObject _lossEffectInstance;
	private GameState _currentGameState;
	/// <summary>
	/// Fast-forward request for replays and action animations. ReplayTurn drops its per-action
	/// pause while it is set, and ApplyArtifactsDamage waits for it to clear.
	/// </summary>
	private bool _skipReplay;
	/// <summary>
	/// A pending whole-turn revert. LateUpdate performs it once CanRevertTurn allows, and the
	/// ReplayTurn loop stops early while it is set.
	/// </summary>
	private bool _needRevertTurn;
	/// <summary>
	/// Unanswered rematch the player can jump to from OnEndTurnClick while waiting for the
	/// opponent.
	/// </summary>
	private GameReference _nextGameReference;
	/// <summary>
	/// Automaton ticked in Update; the turn is being submitted while its State is a
	/// GameSubmitState.
	/// </summary>
	private FiniteStateAutomaton _fsa;
	private bool _isTutorialMessageShowing;
	private bool aiComponentsInited;
	/// <summary>
	/// Remaining turn time in seconds. _lastTimerUpdateTime holds the realtimeSinceStartup stamp
	/// used to compute each decrement.
	/// </summary>
	private float _turnTimer;
	private float _lastTimerUpdateTime;
	private bool _isTurnTimerStarted;
	private bool _isTurnTimerPaused;
	private GameObject _compleatedDailyQuestsPopupInstance;
	/// <summary>
	/// Action number of the last blitz move received from the server; OnBlitzMoveListener accepts
	/// only the move numbered one higher.
	/// </summary>
	private int _lastKnownActionsCount;
	/// <summary>
	/// Set when the server reports the opponent's blitz turn as done, so the real-time replay stops
	/// waiting for more live moves and fetches the rest.
	/// </summary>
	private bool _isOpponentTurnFinished;
	/// <summary>
	/// True while the opponent's blitz moves are replayed as they arrive rather than from stored
	/// history.
	/// </summary>
	private bool _isRealTimeReplay;
	/// <summary>
	/// ReplayTurn spins while this is true; OnBlitzChecked clears it once the server sends the full
	/// action list.
	/// </summary>
	private bool _isWaitingBlitzMoves;
	private bool _isBlitzChecked;
	/// <summary>
	/// True while the player's own already-sent blitz actions are replayed after a reload; in that
	/// mode no per-turn start or end actions are added.
	/// </summary>
	private bool _isMyActionsReplay;
	private bool _isMoveConfirmed;
	private GameObject _acceptMovePopupInstance;
	/// <summary>
	/// Number of player actions executed in this challenge session, excluding PerTurnAction; it is
	/// added to the stored hints record.
	/// </summary>
	private int lessonPlayed;
	private GameObject _errorPopup;
	private bool _isPause;
	private Map _map;
	/// <summary>
	/// Handle to the running ReplayTurn coroutine, kept so a blitz surrender can stop it.
	/// </summary>
	private Coroutine _replayCoroutine;

	/// <summary>
	/// Stack of GameTurns whose top is the turn being built. A full revert pops the current turn
	/// and, if one exists, the turn before it.
	/// </summary>
	private Stack<GameTurn> undoActions = new Stack<GameTurn>(0);
	/// <summary>
	/// Local snapshot of the server game. OnEnterGame compares fresh server data against it to
	/// detect turn and winner changes.
	/// </summary>
	private OnlineGameData _localGameData = new OnlineGameData();
	private bool _allowCardSelection = true;
	private bool _allowUnitSelection = true;
	/// <summary>
	/// Team controlled by the AI; NONE means no AI side, so IsAITurn stays false unless the current
	/// team is also NONE.
	/// </summary>
	private Team _aiTeam = Team.NONE;
	/// <summary>
	/// Bottom health limit returned when the server supplies neither a bottom nor a top limit.
	/// </summary>
	private int defaultBottomLimitHealth = 100;
	/// <summary>
	/// Queue of server actions waiting to be replayed. In a real-time replay the head is removed
	/// after it has been processed.
	/// </summary>
	private List<GameActionData> blitzReplayActions = new List<GameActionData>();
	/// <summary>
	/// Per-challenge hint progress, persisted as JSON under the HintsMission preference key.
	/// </summary>
	private List<HintsInfo> challengeHintsInfoList = new List<HintsInfo>();
	#endregion Private variables

	#region Properties
	/// <summary>
	/// The setter does nothing when the same deck is assigned again. Otherwise it destroys the
	/// previous deck and parents the new one under this controller so it lives and dies with the
	/// scene object.
	/// </summary>
	private Deck deck1 {
		get {
			return _deck1;
		}

		set {
			if(_deck1 != value) {
				if(_deck1 != null)
					_deck1.Destroy();

				_deck1 = value;
				_deck1.transform.parent = transform;
			}
		}
	}

	private Deck deck2 {
		get {
			return _deck2;
		}

		set {
			if(_deck2 != value) {
				if(_deck2 != null)
					_deck2.Destroy();

				_deck2 = value;
				_deck2.transform.parent = transform;
			}
		}
	}

	/// <summary>
	/// deck1 always belongs to TEAM_1 and deck2 to the other team, so these pick by the team on
	/// turn.
	/// </summary>
	public Deck CurrentDeck {
		get {
			return _currentTeam == Team.TEAM_1 ? deck1 : deck2;
		}
	}

	public Deck OpponentsDeck {
		get {
			return _currentTeam == Team.TEAM_1 ? deck2 : deck1;
		}
	}

	public Team CurrentTeam {
		get {
			return _currentTeam;
		}
	}

	/// <summary>
	/// Any team other than TEAM_1, NONE included, is treated as TEAM_2 here, so the opponent comes
	/// out as TEAM_1.
	/// </summary>
	public Team OpponentsTeam {
		get {
			return _currentTeam == Team.TEAM_1 ? Team.TEAM_2 : Team.TEAM_1;
		}
	}

	public Team OwnTeam {
		get {
			return _ownTeam;
		}
	}

	public BaseUnit SelectedUnit {
		get {
			return _selectedUnit;
		}
	}

	/// <summary>
	/// Stays true until the first reply of the current-game poll and the first update of the
	/// games-list poll have both arrived.
	/// </summary>
	public bool IsFirstChecking {
		get {
			return _isFirstChecking || _isFirstCheckingGamesList;
		}
	}

	public bool IsFirstCheckingGamesList {
		get {
			return _isFirstCheckingGamesList;
		}
	}

	public Card SelectedCard {
		get {
			return _selectedCard;
		}

		// Setting the same card again does nothing. Otherwise the old card is deselected and
		// announced first; OnCardDeselectedWS fires only when the selection is cleared rather than
		// switched. The new card is then selected and announced, and OnCardSelectionChanged fires
		// in every case, including a change to null.
		set {
			if (value != _selectedCard) {
				HideAcceptMovePopup();
				if (_selectedCard != null) {
					OnCardDeselected(_selectedCard);
					Messenger.Broadcast<Card>("OnCardDeselected", _selectedCard);
					if(value == null)
						Messenger.Broadcast<Card>("OnCardDeselectedWS", _selectedCard);
				}

				_selectedCard = value;

				if (_selectedCard != null) {
					OnCardSelected(_selectedCard);
					Messenger.Broadcast<Card>("OnCardSelected", _selectedCard);
				}
				Messenger.Broadcast<Card>("OnCardSelectionChanged", _selectedCard);
			}
		}
	}

	public GameTurn CurrentTurn {
		get {
			return _currentTurn;
		}
	}

	internal static string MinAppVersion {
		get {
			return "1.0-rc2";
		}
	}

	public static GameController Instance {
		get { return _instance; }
	}

	public Map CurrentMap {
		get {
			return _map;
		}
		set {
			_map = value;
		}
	}

	public bool IsPerTurnEndActionDoing {get; private set;}

	/// <summary>
	/// Acts only on real transitions; switching undo mode off resets the units' attacked priority.
	/// </summary>
	private bool isUndoing {
		get {
			return _isUndoing;
		}

		set {
			if(_isUndoing != value) {
				_isUndoing = value;
				if(!_isUndoing) BaseUnit.ResetAttackedPriority();
			}
		}
	}

	public bool ReplayOpponentAfterMe {
		get {
			return _replayOpponentAfterMe;
		}
	}

	public GameState CurrentGameState {
		get {
			return _currentGameState;
		}

		// Broadcasts only when the value changes; entering Playing also removes the win or loss
		// effects and music state.
		private set {
			if(_currentGameState != value) {
				_currentGameState = value;
				Messenger.Broadcast<GameState>("OnGameStateChanged", _currentGameState);

				if (value == GameState.Playing)
					OnPlayingState();
			}
		}
	}

	public bool SkipReplay {
		get {
			return _skipReplay;
		}

		set {
			_skipReplay = value;
		}
	}

	/// <summary>
	/// In Tutorial mode TutorialAI decides and the stored flag is ignored; the same holds for
	/// AllowUnitSelection below.
	/// </summary>
	public bool AllowCardSelection {
		get {
			if(gameMode == GameMode.Tutorial)
				return TutorialAI.Instance.CanUseAnyCard;
			return _allowCardSelection;
		}

		set {
			_allowCardSelection = value;
		}
	}

	public bool AllowUnitSelection {
		get {
			if(gameMode == GameMode.Tutorial)
				return TutorialAI.Instance.CanUseAnyUnit;
			return _allowUnitSelection;
		}

		set {
			_allowUnitSelection = value;
		}
	}

	/// <summary>
	/// True when the team on turn is the AI's team.
	/// </summary>
	public bool IsAITurn {
		get {
			return _aiTeam == CurrentTeam;
		}
	}

	/// <summary>
	/// The value is clamped at 0, and the setter does more than store it only when the whole-second
	/// part changes. For example, 5.9 to 5.1 only stores, while 5.1 to 4.9 broadcasts 4.
	/// GameTimeLeft is read before and after the store so the moment total blitz time reaches zero
	/// is caught. With 2 or more seconds of turn time left, only the game timeout runs; with less,
	/// the turn timeout is chained after it. Otherwise reaching 0 ends the turn.
	/// </summary>
	public float TurnTimer {
		get {
			return _turnTimer;
		}

		private set {
			value = Mathf.Max(0f, value);

			if(value != _turnTimer) {
				bool hasTimerValueChanged = (int)_turnTimer != (int)value;
				int currentGameTimeLeft = GameTimeLeft;
				_turnTimer = value;
				if (hasTimerValueChanged) {
					if(_isTurnTimerStarted) {
						if(IsMyTurn() && CurrentGameState == GameState.Playing)
							PlayerPrefsExt.SetInt("TurnTimerValue", (int)TurnTimer);

						Messenger.Broadcast<int>("OnBlitzTimerChanged", (int)_turnTimer);
					}

					if (GameTimeLeft == 0 && currentGameTimeLeft > 0 && _turnTimer >= 2f) {
						OnGameTimeOut(null);
					}
					else if (GameTimeLeft == 0 && currentGameTimeLeft > 0 && _turnTimer < 2f) {
						OnGameTimeOut(new Callback(OnTurnTimeOut));
					}
					else if ((int)_turnTimer == 0) {
						OnTurnTimeOut();
					}
				}
			}
		}
	}

	public bool IsTurnTimerStarted {
		get {
			return _isTurnTimerStarted;
		}
	}

	public bool IsTurnTimerPaused {
		get {
			return _isTurnTimerPaused;
		}

		set {
			_isTurnTimerPaused = value;
			Messenger.Broadcast<bool>("OnTimerPaused", _isTurnTimerPaused);
		}
	}

	/// <summary>
	/// Truncates the remaining time before subtracting. For example, a turnTime of 30 with 12.7 s
	/// left gives 30 - 12 = 18.
	/// </summary>
	public int TurnTimeUsed {
		get {
			return NetworkController.Instance.currentGame.turnTime - (int)Mathf.Clamp(TurnTimer, 0f, (float)NetworkController.Instance.currentGame.turnTime);
		}
	}

	/// <summary>
	/// Non-zero only in online blitz games; for example, a gameTime of 100 with 18 s used gives 82,
	/// and the result never drops below 0.
	/// </summary>
	public int GameTimeLeft {
		get {
			if(IsOnlineGame() && onlineGameMode == OnlineGameMode.Blitz) {
				return Math.Max(0, NetworkController.Instance.currentGame.gameTime - TurnTimeUsed);
			}

			return 0;
		}
	}

	public bool IsMyActionsReplay {
		get {
			return _isMyActionsReplay;
		}
	}

	public bool IsRealTimeReplaying {
		get {
			return _isRealTimeReplay;
		}
	}

	/// <summary>
	/// Reads as true whenever the move confirmation setting is off, so the blitz confirmation popup
	/// is shown only when that setting is on.
	/// </summary>
	private bool isMoveConfirmed {
		get {
			return !GameSettings.instance.needMoveConfirmation || _isMoveConfirmed;
		}

		set {
			_isMoveConfirmed = value;
		}
	}

	/// <summary>
	/// Pausing sets Time.timeScale to 0 and resuming sets it back to 1. The turn timer runs on real
	/// time, so pausing does not stop it.
	/// </summary>
	public bool IsPause {
		get {
			return _isPause;
		}

		set {
			if(value != _isPause) {
				_isPause = value;
				Time.timeScale = _isPause ? 0f : 1f;

				Messenger.Broadcast<bool>("OnGamePause", _isPause);
			}
		}
	}
	#endregion Properties

	public int UndoStackSize() {
		return undoActions.Count;
	}

	/// <summary>
	/// Online games report the server ct, minus one while the opponent's turn is pending behind a
	/// replay. Hot seat, challenge and tutorial use the local counter, and any other mode returns
	/// -1.
	/// </summary>
	public int CurrentTurnNumber() {
		if(IsOnlineGame()) {
			return _isOpponentTurnPending ? NetworkController.Instance.currentGame.ct - 1 : NetworkController.Instance.currentGame.ct;
		} else if(gameMode == GameMode.HotSeat || gameMode == GameMode.Challenge || gameMode == GameMode.Tutorial) {
			return numberCurrentTurn;
		}

		return -1;
	}

	/// <summary>
	/// Picks the lowest health allowed in limited-health mode. With both limits set, for example
	/// bottom 50, top 200 and 300 health remaining, it returns max(50, 100) = 100. With only a top
	/// limit, 150 remaining and top 200 give clamp(-50, 0, 150) = 0. With neither limit set, the
	/// default of 100 is returned.
	/// </summary>
	public int GetBottomLimitForLimitingHealthMode(int remainingHealth) {
		if(!needLimitingMinHelth) return 0;

		GameResponse game = NetworkController.Instance.currentGame;
		if(game.bottomLimitHealth != 0 && game.topLimitHealth != 0)
			return Mathf.Max(game.bottomLimitHealth, remainingHealth - game.topLimitHealth);
		else if(game.bottomLimitHealth != 0 && game.topLimitHealth == 0)
			return game.bottomLimitHealth;
		else if(game.bottomLimitHealth == 0 && game.topLimitHealth != 0)
			return Mathf.Clamp(remainingHealth - game.topLimitHealth, 0, remainingHealth);
		else if(game.bottomLimitHealth == 0 && game.topLimitHealth == 0)
			return defaultBottomLimitHealth;

		return 0;
	}

	/// <summary>
	/// Static so callers can ask without a controller; with no instance the game counts as not
	/// paused.
	/// </summary>
	public static bool IsGamePause() {
		if (_instance == null)
			return false;

		return _instance._isPause;
	}

	/// <summary>
	/// Clears static registries of abilities, animations, units, actions and camera counters so the
	/// next match does not inherit them.
	/// </summary>
	private static void ResetSomeStaticsVariablesOnGameReset() {
		Ability.ClearAbilityInstances();
		CharacterAnimation.ResetPlayingAnimationsOnceCount();
		BaseUnit.ClearAllUnits();
		GameAction.ResetSomeStaticsVariablesOnGameReset();
		CameraFollow.CameraFollowAttackClearCount();
	}

	#region Unity events
	private void Awake() {
		// The timer starts at 0; because the backing field is already 0 the setter takes no action
		// here.
		TurnTimer = 0f;
		countUsedExtraCard = 0;
		float startTime = Time.realtimeSinceStartup;
		_isTutorialMessageShowing = false;

		// The automaton is created before CurrentGameState is assigned, and the singleton is
		// published only after the map exists.
		_fsa = new FiniteStateAutomaton(this);
		CurrentGameState = GameState.Playing;

		CurrentMap = new Map();

		_instance = this;

		SkipReplay = false;
		_needRevertTurn = false;

		_lastTimerUpdateTime = Time.realtimeSinceStartup;

		// Tutorials and teacher challenges read the AI team and the first team from their config.
		// A regular challenge always gives the AI TEAM_2. In both cases the player's deck comes
		// from the config and the opponent starts with an empty deck.
		if(gameMode == GameMode.Tutorial || gameMode == GameMode.Challenge) {
			Challenge crntChal = ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID);
			bool isTeacherChallenge = crntChal != null && crntChal.type == Challenge.Type.Teacher;
			if(gameMode == GameMode.Tutorial || isTeacherChallenge) {
				gameData2 = isTeacherChallenge ? crntChal.config : TutorialsConfigCacheManager.Instance.GetTutorialByUID(MapUID).gameData;
				_aiTeam = gameData2.turnTeam;
				_currentTeam = gameData2.firstTurnTeam;
				gameData2.Initialize();
			} else if(gameMode == GameMode.Challenge) {
				_aiTeam = Team.TEAM_2;
				gameData2 = ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID).config;
				if(MapUID == 101)
					KontagentEventTracker.Instance.SendEvent("InitialUX", new object[] { "03_A_StartNextMission" });
				gameData2.Initialize();
			}

			TeamId1 = gameData2.deckTeamId1;
			TeamId2 = gameData2.deckTeamId2;
			deck1 = gameData2.CreateNewDeck();
			deck2 = Deck.CreateEmptyDeck(TeamId2);
		}

		// A live network game overrides whatever mode was requested, and blitz is chosen only when
		// the current game reference says so.
		if(IsOnlineGame()) {
			gameMode = GameMode.Online;
			onlineGameMode = OnlineGameMode.None;
			if (NetworkController.Instance.Current != null && NetworkController.Instance.Current.isBlitz)
				onlineGameMode = OnlineGameMode.Blitz;
			_localGameData.Refresh();
		}

		// Hot seat restores saved data, None clones the prefab decks, and Online builds the decks
		// from the server game; tutorial and challenge decks were already created above.
		if (gameMode == GameMode.HotSeat) {
			LoadHotSeatGameData();
		} else if (gameMode == GameMode.None) {
			DebugUtils.Log("Starting standalone game...");
			deck1 = Deck.Clone(deckPrefab1, TeamId1);
			deck2 = Deck.Clone(deckPrefab2, TeamId2);
		} else if(gameMode == GameMode.Online) {
			DebugUtils.Log("Starting network game...");
			ProcessOnlineGame(false);
		}

		AchievementsController.CleanRegisteredAchievements();

		DebugUtils.LogTime("Awake time: " + (Time.realtimeSinceStartup - startTime));
	}

	/// <summary>
	/// Guarded so it runs once per controller. When an AI side exists, it adds AISimple for
	/// challenges or TutorialAI for tutorials unless that component is already attached.
	/// </summary>
	private void OnMapLoaded_InitAIComponents() {
		if(aiComponentsInited) return;
		aiComponentsInited = true;

		if(_aiTeam != Team.NONE) {
			if(gameMode == GameMode.Challenge) {
				if(gameObject.GetComponent<AISimple>() == null)
					gameObject.AddComponent<AISimple>();
			} else if(gameMode == GameMode.Tutorial) {
				if(gameObject.GetComponent<TutorialAI>() == null)
					gameObject.AddComponent<TutorialAI>();
			}
		}
	}

	/// <summary>
	/// Static because the scene to load must be known before a controller exists. A tutorial with
	/// no matching challenge takes its scene from the tutorial config, and any tutorial that does
	/// match a challenge uses that challenge's config. Online and hot-seat games look the scene up
	/// from the map environment ids, which fall back to 0 when the map data is missing. An empty
	/// result becomes defaultScene.
	/// </summary>
	public static string GetLoadedMapScene() {
		string sceneName = defaultScene;
		if(gameMode == GameMode.Challenge || gameMode == GameMode.Tutorial) {
			Challenge crntChal = ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID);

			if(gameMode == GameMode.Tutorial && crntChal == null) {
				sceneName = TutorialsConfigCacheManager.Instance.GetTutorialByUID(MapUID).gameData.mapScene;
			} else if(gameMode == GameMode.Challenge || crntChal != null) {
				sceneName = crntChal.config.mapScene;
			}
		} else if(gameMode == GameMode.Online || IsOnlineGame()) {
			Map map = MiniJsonExtensions.toObject<Map>(NetworkController.Instance.currentGame.gd);
			int mapGroupUID = map != null ? map.environmentUID : 0;
			int mapUID = map != null ? map.mapEnvUID : 0;
			MapEnvironment environment = GameMapCacheManager.Instance.getMapEnvById(mapGroupUID).GetMapByUID(mapUID);
			if(environment != null)
				sceneName = environment.sceneName;
		} else if(gameMode == GameMode.HotSeat) {
			string hsGameData = PlayerPrefsExt.GetString("HSGD", null);
			if (!string.IsNullOrEmpty(hsGameData)) {
				Map map = MiniJsonExtensions.toObject<GameData>(hsGameData).map;
				int mapGroupUID = map != null ? map.environmentUID : 0;
				int mapUID = map != null ? map.mapEnvUID : 0;
				sceneName = GameMapCacheManager.Instance.getMapEnvById(mapGroupUID).GetMapByUID(mapUID).sceneName;
			}
		}
		if(string.IsNullOrEmpty(sceneName)) sceneName = defaultScene;

		return sceneName;
	}

	/// <summary>
	/// Resets the replay, undo and surrender flags on enable. Each of the 24 listeners added here
	/// has a matching removal in OnDisable, so the two lists must stay in step.
	/// </summary>
	private void OnEnable() {
		_isReplaying = false;
		isUndoing = false;
		_isSurrendering = false;
		Messenger.AddListener<Tile>("OnTileClick", OnTileClickListener);
		Messenger.AddListener<Tile>("OnTileDoubleClick", OnTileDoubleClickListener);
		Messenger.AddListener<Tile>("OnTilePressAndHold", OnTilePressAndHoldListener);
		Messenger.AddListener("OnFallThroughClick", OnFallThroughClickListener);
		Messenger.AddListener<Card>("OnCardClick", OnCardClickListener);
		Messenger.AddListener<GameReference[]>("OnGamesList", OnGamesList);
		Messenger.AddListener("OnEnterGame", OnEnterGame);
		Messenger.AddListener("OnTrashSelected", OnTrashSelectedListener);
		Messenger.AddListener<BaseUnit>("OnUnitDie", OnUnitDieListener);
		Messenger.AddListener<GameAction>("OnActionExecuted", OnActionExecuted);
		Messenger.AddListener("OnActionCanceling", OnActionCanceling);
		Messenger.AddListener<GameSubmitState.SubmitStatus>("OnTurnSubmited", OnTurnSubmitedListener);
		Messenger.AddListener("OnMapLoaded", OnMapLoaded_InitAIComponents);
		Messenger.AddListener<Card>("OnMoveCardToTrash", OnMoveCardToTrashListener);
		Messenger.AddListener("OnCameraCentered", OnCameraCenteredListener);
		Messenger.AddListener("OnUpdateGamesList", OnUpdateGamesListListener);
		Messenger.AddListener("OnTurnSubmitedForGameFinished", OnTurnSubmitedForGameFinishedListener);
		Messenger.AddListener("ReloadGame", OnReloadGameListener);
		Messenger.AddListener("OnCompleatedDailyQuestsLoaded", OnCompleatedDailyQuestsLoaded);
		Messenger.AddListener<DailyQuestsResponse>("OnDailyQuestsLoaded", OnDailyQuestsLoaded);
		Messenger.AddListener<GameAction>("OnActionExecuting", OnActionExecuting);
		Messenger.AddListener<MoveBlitzResponce>("OnBlitzMove", OnBlitzMoveListener);
		Messenger.AddListener<GameResponse>("OnBlitzChecked", OnBlitzChecked);
		Messenger.AddListener("OnTurnSubmitedNotAcceptable", OnTurnSubmitedNotAcceptable);
	}

	private void OnDisable() {
		Messenger.RemoveListener<Tile>("OnTileClick", OnTileClickListener);
		Messenger.RemoveListener<Tile>("OnTileDoubleClick", OnTileDoubleClickListener);
		Messenger.RemoveListener<Tile>("OnTilePressAndHold", OnTilePressAndHoldListener);
		Messenger.RemoveListener("OnFallThroughClick", OnFallThroughClickListener);
		Messenger.RemoveListener<Card>("OnCardClick", OnCardClickListener);
		Messenger.RemoveListener<GameReference[]>("OnGamesList", OnGamesList);
		Messenger.RemoveListener("OnEnterGame", OnEnterGame);
		Messenger.RemoveListener("OnTrashSelected", OnTrashSelectedListener);
		Messenger.RemoveListener<BaseUnit>("OnUnitDie", OnUnitDieListener);
		Messenger.RemoveListener<GameAction>("OnActionExecuted", OnActionExecuted);
		Messenger.RemoveListener("OnActionCanceling", OnActionCanceling);
		Messenger.RemoveListener<GameSubmitState.SubmitStatus>("OnTurnSubmited", OnTurnSubmitedListener);
		Messenger.RemoveListener("OnMapLoaded", OnMapLoaded_InitAIComponents);
		Messenger.RemoveListener<Card>("OnMoveCardToTrash", OnMoveCardToTrashListener);
		Messenger.RemoveListener("OnCameraCentered", OnCameraCenteredListener);
		Messenger.RemoveListener("OnUpdateGamesList", OnUpdateGamesListListener);
		Messenger.RemoveListener("OnTurnSubmitedForGameFinished", OnTurnSubmitedForGameFinishedListener);
		Messenger.RemoveListener("ReloadGame", OnReloadGameListener);
		Messenger.RemoveListener("OnCompleatedDailyQuestsLoaded", OnCompleatedDailyQuestsLoaded);
		Messenger.RemoveListener<DailyQuestsResponse>("OnDailyQuestsLoaded", OnDailyQuestsLoaded);
		Messenger.RemoveListener<GameAction>("OnActionExecuting", OnActionExecuting);
		Messenger.RemoveListener<MoveBlitzResponce>("OnBlitzMove", OnBlitzMoveListener);
		Messenger.RemoveListener<GameResponse>("OnBlitzChecked", OnBlitzChecked);
		Messenger.RemoveListener("OnTurnSubmitedNotAcceptable", OnTurnSubmitedNotAcceptable);

		// Restores normal time so a paused match does not leave the next scene frozen.
		if(_isPause) Time.timeScale = 1f;

		BaseUnit.ResetParticle();

		// Merges this session's lesson count into the stored hint record for the challenge. A new
		// record gets hintsNum -1, so the next IM_ShowStartHints compares against hints[0].count.
		if(gameMode == GameMode.Challenge) {
			challengeHintsInfoList = MiniJsonExtensions.toList<HintsInfo>(MiniJSON.jsonDecode(PlayerPrefsExt.GetString("HintsMission")) as ArrayList);
			HintsInfo trainerCrntChal = null;
			if(challengeHintsInfoList != null)
				trainerCrntChal = challengeHintsInfoList.Find(hi => hi.challangeUID == MapUID);

			if(trainerCrntChal != null)
				trainerCrntChal.lessonPlayed += lessonPlayed;
			else if(challengeHintsInfoList != null)
				challengeHintsInfoList.Add(new HintsInfo(MapUID, lessonPlayed, -1));

			PlayerPrefsExt.SetString("HintsMission", MiniJSON.jsonEncode(challengeHintsInfoList));
			PlayerPrefsExt.Save();
		}
	}

	/// <summary>
	/// Switching the automaton to a null state leaves the submission state when the server rejects
	/// the turn.
	/// </summary>
	private void OnTurnSubmitedNotAcceptable() {
		_fsa.ChangeState(null);
	}

	/// <summary>
	/// The opponent-replay listener is removed only if it is still registered, since
	/// OnReplayOpponentTurnPastMyReplay may already have removed it.
	/// </summary>
	private void OnDestroy() {
		if(Messenger.eventTable.ContainsKey("ReplayOpponentTurnPastMyReplay")) {
			Messenger.RemoveListener("ReplayOpponentTurnPastMyReplay", OnReplayOpponentTurnPastMyReplay);
		}

		_instance = null;

		HelpController.isHelpActive = false;

		ResetSomeStaticsVariablesOnGameReset();

		PlayerPrefsExt.Save();

		AvatarsConfig.instance.SaveUserAvatars();
	}

	/// <summary>
	/// The timer is updated before the pause check, so blitz time keeps running in real time while
	/// the game is paused; the automaton is not ticked during a pause.
	/// </summary>
	private void Update() {
		UpdateTurnTimer();

		if (_isPause) {
			// A submission running under a pause closes the pause popup.
			if (IsGameSubmiting()) {
				HUD.Instance.SM_HidePausePopup();
			}
			return;
		}

		_fsa.Update();
	}

	/// <summary>
	/// A requested revert is carried out here once nothing is executing, replaying or submitting.
	/// </summary>
	private void LateUpdate() {
		if (_isPause) {
			return;
		}

		if (CanRevertTurn()) {
			RevertTurn();
		}
	}

	/// <summary>
	/// On resume the real-time delta catches the timer up. If the player resumes during a replay on
	/// their own blitz turn, before the timer started and while it is still within the turn time,
	/// the replay is skipped.
	/// </summary>
	private void OnApplicationPause(bool paused) {
		UpdateTurnTimer();

		if (!paused && IsOnlineGame() && onlineGameMode == OnlineGameMode.Blitz && IsReplaying() && IsMyTurn()
			&& !_isTurnTimerStarted && TurnTimer <= NetworkController.Instance.currentGame.turnTime && TurnTimer > 0f) {
			SkipReplay = true;
		}
	}
	#endregion Unity events

	#region Selection
	/// <summary>
	/// A null unit leaves the current selection untouched; a valid one is marked selected and its
	/// move and attack tiles are shown.
	/// </summary>
	private void SetSelectedUnit(BaseUnit unit) {
		if(unit == null) return;

		_selectedUnit = unit;
		_selectedUnit.IsSelected = true;

		GridManager.Instance.ShowAvailableMoveAndAttack(_selectedUnit);
	}

	/// <summary>
	/// Does nothing unless a unit is selected; it then hides the confirmation popup, clears the
	/// grid highlights and drops the selection.
	/// </summary>
	public void MassUnselectedTiles() {
		if (_selectedUnit != null) {
			HideAcceptMovePopup();

			GridManager.Instance.ClearAll();
			_selectedUnit.IsSelected = false;

			_selectedUnit = null;
		}
	}

	/// <summary>
	/// With identifiers set, selection inverts like the card filter. When AllowUnitSelection is
	/// true only listed units respond, and when it is false only unlisted units or empty tiles
	/// respond.
	/// </summary>
	private void SelectUnitOrMove(Tile tile) {
		BaseUnit tileUnit = tile.GetUnit();

		if(unitSelectionIdentifiers != null && unitSelectionIdentifiers.Length > 0) {
			bool goalUnit = false;
			if(tileUnit != null)
				goalUnit = unitSelectionIdentifiers.Contains(tileUnit.identifier);
			if(goalUnit && !AllowUnitSelection || !goalUnit && AllowUnitSelection)
				return;
		} else if(!AllowUnitSelection) {
			return;
		}

		// With nothing selected, a click on a unit selects it, subject to the tutorial's target
		// tile and open messages.
		if (_selectedUnit == null) {
			if(tileUnit == null) return;

			if(gameMode == GameMode.Tutorial && TutorialAI.Instance != null) {
				if(!TutorialAI.Instance.IsThisTheTileToUnity(tile) || TutorialAI.Instance.IsMessageShowing || !TutorialAI.Instance.WelcomeMessageClosed) return;
			}

			SetSelectedUnit(tileUnit);
		} else {
			if(gameMode == GameMode.Tutorial && TutorialAI.Instance != null) {
				if(!TutorialAI.Instance.IsThisTheTileToGo(tile) || TutorialAI.Instance.IsMessageShowing || !TutorialAI.Instance.WelcomeMessageClosed) return;
			}

			BaseUnit unit = _selectedUnit;
			// With a unit selected, clicking another tile runs its abilities there if possible. If
			// not, the selection moves to that tile's unit, or is simply cleared on an empty tile
			// because SetSelectedUnit ignores null. Blitz games first ask for confirmation.
			if (BaseUnit.CheckUnitSelectable(unit) && tile != unit.GetTile() && unit.IsAlive) {
				if (!unit.CanExecuteAbilities(tile)) {
					HideAcceptMovePopup();
					MassUnselectedTiles();
					SetSelectedUnit(tileUnit);
				} else if(IsOnlineGame() && onlineGameMode == OnlineGameMode.Blitz && !isMoveConfirmed) {
					ShowAcceptMovePopup(tile);
				} else {
					unit.ExecuteAbilities(tile);
					MassUnselectedTiles();
				}
			} else if (tileUnit != null && tile != unit.GetTile()) {
				MassUnselectedTiles();
				SetSelectedUnit(tileUnit);
			} else {
				MassUnselectedTiles();
			}
		}
	}

	/// <summary>
	/// Clicks are ignored on AI turns, while help is open, on the opponent's turn, and in blitz
	/// before the timer has started.
	/// </summary>
	private void OnTileClickListener(Tile tile) {
		if(IsAITurn) return;

		if(HelpController.isHelpActive) return;

		if(!IsMyTurn()) return;

		if(IsOnlineGame() && onlineGameMode == OnlineGameMode.Blitz && !IsTurnTimerStarted) return;

		// While selection is blocked, a second click on the same tile during a running animation
		// fast-forwards it.
		if (!IsSelectionAllowed()) {
			if(IsActionAnimationPlaying() && _lastClickedTile == tile) {
				_isReplaySkippedByTile = true;
				SkipReplay = true;
				_lastClickedTile = null;
			}
			return;
		}

		// A selected card is used on the tile if it can be. Otherwise the card is deselected and
		// the click falls through to unit selection. A pending blitz confirmation returns early
		// and keeps the card selected.
		bool isCardUsed = false;
		if(SelectedCard != null) {
			if(gameMode == GameMode.Tutorial && TutorialAI.Instance != null && !TutorialAI.Instance.IsThisTheTileToGo(tile)) return;

			if (SelectedCard.CanUseOnTile(tile, gameMode == GameMode.Tutorial || gameMode == GameMode.Challenge)) {
				if(IsOnlineGame() && onlineGameMode == OnlineGameMode.Blitz && !isMoveConfirmed) {
					ShowAcceptMovePopup(tile);
					return;
				}

				SelectedCard.UseOn(tile);
				isCardUsed = true;
			}

			HideAcceptMovePopup();
			SelectedCard = null;
		}

		if(!isCardUsed)
			SelectUnitOrMove(tile);

		// Clearing the confirmation here means each blitz move needs its own confirmation.
		_lastClickedTile = tile;
		_isReplaySkippedByTile = false;
		isMoveConfirmed = false;
	}

	private void OnTileDoubleClickListener(Tile tile) {
		if(_isReplaySkippedByTile) return;
	}

	/// <summary>
	/// Ignored in a tutorial step whose current action is the unit-info action; otherwise the
	/// selection is cleared and the unit's info popup opens.
	/// </summary>
	private void OnTilePressAndHoldListener(Tile tile) {
		if(gameMode == GameMode.Tutorial && TutorialAI.Instance.CurrentAction != null && TutorialAI.Instance.CurrentAction.UID == GameActionData.UNITINFO_ACTION_UID) return;

		MassUnselectedTiles();
		BaseUnit unit = tile.GetUnit();

		if (unit != null)
			HUD.ShowInfoPopup(unit);
	}

	private void OnFallThroughClickListener() {
		MassUnselectedTiles();
		SelectedCard = null;
	}

	private void OnCardSelected(Card card) {
		if(card != null) {
			MassUnselectedTiles();
			card.Select();
			GridManager.Instance.ShowAvailableCard(card);
		}
	}

	private void OnCardDeselected(Card card) {
		if(card != null) {
			GridManager.Instance.ClearAll();
			card.Deselect();
		}
	}

	/// <summary>
	/// True on the player's turn when the last action is still executing, actions remain in the
	/// turn budget, and the mouse button was released this frame.
	/// </summary>
	private bool IsCardSelectionDelayed() {
		return IsMyTurn() && _currentTurn != null && _currentTurn.LastUndoableAction != null && _currentTurn.LastUndoableAction.executing && GetMaxCountDoableActions() > 0 && Input.GetMouseButtonUp(0);
	}

	/// <summary>
	/// Outside the player's live turn, including replays, a card click only toggles the card in its
	/// extra-view controller.
	/// </summary>
	private void OnCardClickListener(Card card) {
		if(IsAITurn) return;

		if(!IsMyTurn() || _isRealTimeReplay || _isMyActionsReplay) {
			CardViewExtraController extraController = card.viewObj.GetComponentInChildren<CardViewExtraController>();
			if(extraController != null) {
				extraController.SelectedCard = (extraController.SelectedCard == card) ? null : card;
			}
			return;
		}

		// A click during a running action fast-forwards it and selects the card once the action
		// finishes.
		if(IsCardSelectionDelayed() && IsCardClickAllowed(card)) {
			SkipActionAnimation();
			StartCoroutine(SelectCardAfterCommand(card));
			return;
		}

		if(!IsSelectionAllowed()) return;

		if(!IsCardClickAllowed(card)) return;

		// A click arriving within 0.25 seconds of the current touch's click time is ignored.
		if(UICamera.currentTouch != null && UICamera.currentTouch.clickTime + 0.25f > Time.realtimeSinceStartup) return;

		if(card.IsVisible)
			SelectedCard = (SelectedCard == card) ? null : card;
	}

	/// <summary>
	/// With a UID list set, AllowCardSelection true lets only listed cards through and false lets
	/// only unlisted cards through. Without a list, the tutorial AI decides in tutorials, and
	/// otherwise AllowCardSelection alone decides.
	/// </summary>
	private bool IsCardClickAllowed(Card card) {
		if(cardSelectionUIDs != null && cardSelectionUIDs.Length > 0) {
			bool goalCard = cardSelectionUIDs.Contains(card.GetUID());
			if(goalCard && !AllowCardSelection || !goalCard && AllowCardSelection)
				return false;
		} else {
			if(gameMode == GameMode.Tutorial && TutorialAI.Instance != null) {
				return TutorialAI.Instance.CanUseThisCard(card.GetUID());
			}
			if(!AllowCardSelection) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Polls each frame until the last action stops executing, then toggles the card as a normal
	/// click would.
	/// </summary>
	private IEnumerator SelectCardAfterCommand(Card card) {
		while(_currentTurn.LastUndoableAction.executing)
			yield return null;

		if(card.IsVisible)
			SelectedCard = (SelectedCard == card) ? null : card;
	}
	#endregion Selection

	#region Turn
	/// <summary>
	/// Ignored while a submission runs. During a replay or an action animation, outside a real-time
	/// replay, it only sets SkipReplay; the surrender flag stays set and ReplayTurn calls Surrender
	/// again when it ends.
	/// </summary>
	public void Surrender() {
		if (_fsa.State is GameSubmitState) {
			return;
		}

		_isSurrendering = true;

		if((IsReplaying() || IsActionAnimationPlaying()) && !_isRealTimeReplay) {
			SkipReplay = true;
			return;
		}

		CurrentGameState = GameState.Lost;
		PerformTurn();
	}

	/// <summary>
	/// Repeat calls while a revert is pending do nothing. Polling stops and the selection is
	/// cleared before the flag is set, and a running replay is skipped so LateUpdate can revert
	/// once it stops.
	/// </summary>
	public void RequestRevertTurn() {
		if(!_needRevertTurn) {
			StopCurrentGameChecking();
			MassUnselectedTiles();
			SelectedCard = null;

			if(!_replayOpponentAfterMe)
				_needRevertTurn = true;

			if(_isReplaying)
				SkipReplay = true;
		}
	}

	/// <summary>
	/// Undoes and pops the current turn. If an earlier turn remains, it is undone as well with
	/// _isReplaying set, so unit deaths do not trigger CheckGameState. A won or lost result goes
	/// back to Playing, and StartTurn then replays or restarts the turn.
	/// </summary>
	private void RevertTurn() {
		if(!CanRevertTurn()) return;

		if(gameMode == GameMode.Challenge)
			HUD.Instance.DisableReplayControlsPointers();

		StopCurrentGameChecking();
		_needRevertTurn = false;

		isUndoing = true;

		undoActions.Peek().UndoAll();
		undoActions.Pop();

		if(undoActions.Count > 0) {
			_isReplaying = true;
			undoActions.Peek().UndoAll();
			undoActions.Pop();
			_isReplaying = false;
		} else {
			Messenger.Broadcast("OnUndoCard");
		}

		Messenger.Broadcast("OnUndoCommands");

		isUndoing = false;
		SkipReplay = false;

		if(CurrentGameState == GameState.Lost || CurrentGameState == GameState.Won)
			CurrentGameState = GameState.Playing;

		StartTurn();
	}

	/// <summary>
	/// A won tutorial exits, and a won challenge on the player's turn also exits but continues
	/// below. The button then skips a replay, skips an animation, submits the turn, or opens the
	/// next game, in that order of priority.
	/// </summary>
	public void OnEndTurnClick() {
		if (gameMode == GameMode.Tutorial && CurrentGameState == GameState.Won) {
			if(!SceneLoader.Instance.IsLoading)
				Instance.OnBack_ExitChallenge();
			return;
		}

		if (gameMode == GameMode.Challenge && CurrentGameState == GameState.Won && !IsAITurn)
			OnBack_ExitChallenge();

		if (_isReplaying) {
			SkipReplay = true;
		} else if (IsActionAnimationPlaying()) {
			SkipActionAnimation();
		} else if (CanPerformTurn()) {
			// Blitz submits only when at least one action was made, and it goes through
			// AutoSubmitTurn so pending replays and animations are skipped first.
			if(IsOnlineGame() && onlineGameMode == OnlineGameMode.Blitz) {
				if(GetDoableCount() > 0)
					StartCoroutine(AutoSubmitTurn());
			} else {
				PerformTurn();
			}
		} else if (_nextGameReference != null && !IsMyTurn()) {
			if(!IsOnlineGame() || onlineGameMode != OnlineGameMode.Blitz) {
				// If a current-game check is in flight, the jump is deferred; the check handlers
				// load the next game when the answer arrives.
				if(!_isCheckingCurrentGame) {
					CancelInvoke("IM_CheckCurrentGame");
					_localGameData.needRefresh = true;
					SceneLoader.LoadOnlineGame(_nextGameReference, new Callback(OnNextGameLoaded));
					_nextGameReference = null;
				} else {
					_needSkipCurrentGame = true;
				}
			}
		}
	}

	/// <summary>
	/// When the turn cannot be submitted, the surrender flag is cleared so a later replay end does
	/// not surrender again.
	/// </summary>
	private void PerformTurn() {
		if(!CanPerformTurn()) {
			_isSurrendering = false;
			return;
		}

		if(_isPause)
			HUD.Instance.SM_HidePausePopup();

		MassUnselectedTiles();
		SelectedCard = null;

		// Challenges and tutorials animate the end-of-turn action and lock input only for the
		// player's submission. Other modes run it with SkipReplay set so it applies instantly, and
		// OnTurnSubmitCompleted undoes it again.
		if(gameMode == GameMode.Challenge || gameMode == GameMode.Tutorial) {
			if(!IsAITurn)
				HUD.LockInput();
			else
				HUD.UnlockInput();

			PerformAction(new PerTurnAction(true)).Execute();
		} else {
			SkipReplay = true;
			IsPerTurnEndActionDoing = true;
			PerformAction(new PerTurnAction(true)).Execute();
			SkipReplay = false;
			IsPerTurnEndActionDoing = false;
		}

		if(IsOnlineGame() && onlineGameMode == OnlineGameMode.Blitz)
			HideAcceptMovePopup();

		// Entering the submit state broadcasts OnTurnSubmiting, and its exit reports success or
		// failure to OnTurnSubmitCompleted.
		GameSubmitState submitState = new GameSubmitState();
		submitState.OnEnter = new Callback(OnMoveSubmiting);
		submitState.OnExit = new Callback<GameSubmitState.SubmitStatus>(OnTurnSubmitCompleted);
		_fsa.ChangeState(submitState);
	}

	private void OnMoveSubmiting() {
		Messenger.Broadcast("OnTurnSubmiting");
	}

	/// <summary>
	/// Removes the end-of-turn action added by PerformTurn, except in tutorials, challenges and
	/// real-time replays, so a failed submit leaves the turn editable.
	/// </summary>
	private void OnTurnSubmitCompleted(GameSubmitState.SubmitStatus submitStatus) {
		isUndoing = true;
		if(_currentTurn.LastUndoableAction != null && _currentTurn.LastUndoableAction is PerTurnAction && gameMode != GameMode.Tutorial && gameMode != GameMode.Challenge && !_isRealTimeReplay)
			_currentTurn.UndoLastAction();
		isUndoing = false;

		if(_isSurrendering && submitStatus == GameSubmitState.SubmitStatus.Fail)
			CurrentGameState = GameState.Playing;

		// A successful blitz surrender during a real-time replay stops the replay and undoes the
		// partly replayed turn.
		if(submitStatus == GameSubmitState.SubmitStatus.Success && onlineGameMode == OnlineGameMode.Blitz && _isRealTimeReplay && _isSurrendering) {
			isUndoing = true;
			blitzReplayActions.Clear();
			if(_replayCoroutine != null)
				StopCoroutine(_replayCoroutine);
			undoActions.Peek().UndoAll();
			undoActions.Pop();
			isUndoing = false;
		}
		_isSurrendering = false;

		// Only a successful submit opens a fresh GameTurn on the undo stack.
		if(submitStatus == GameSubmitState.SubmitStatus.Success) {
			_currentTurn = new GameTurn();
			undoActions.Push(_currentTurn);
		}

		if(IsOnlineGame()) {
			if (submitStatus == GameSubmitState.SubmitStatus.Success) {
				GameResponse crntGame = NetworkController.Instance.currentGame;
				if (CurrentGameState == GameState.Won) {
					OnWinEffect();
				} else if (CurrentGameState == GameState.Lost) {
					OnLossEffect();
				}

				Messenger.Broadcast<GameSubmitState.SubmitStatus>("OnTurnSubmited", submitStatus);

				// When the game already has a winner, the trophies popup closes the popup stack
				// when it is dismissed.
				if(crntGame.trophyDetails.Length > 0) {
					if(crntGame.winner != 0) {
						Messenger.Broadcast<Callback>("OnTrophiesEarned", new Callback(() => PopupStack.Instance.OnClose()));
					} else {
						Messenger.Broadcast<Callback>("OnTrophiesEarned", null);
					}
				}

				if (crntGame.winner == 0)
					StartGameChecking();

				// An interstitial ad is shown unless the ads_disable preference is non-zero.
				if(PlayerPrefsExt.GetInt("ads_disable", 0) == 0)
					Chartboost.showInterstitial(null);

				if(onlineGameMode != OnlineGameMode.None)
					OnReplayFinished();
			}
		} else if(submitStatus == GameSubmitState.SubmitStatus.Success) {
			// Offline, the other side takes over. In hot seat the local team follows the turn, and
			// StartTurn is left to the hot-seat flow.
			SwitchTeam();
			_ownTeam = _currentTeam;
			numberCurrentTurn++;

			if(gameMode != GameMode.HotSeat)
				StartTurn();

			if(gameMode == GameMode.None)
				PerformAction(new PerTurnAction(true)).Execute();

			if(gameMode == GameMode.Challenge || gameMode == GameMode.Tutorial)
				Messenger.Broadcast("OnTurnInChallengeSubmited");
		}
	}

	/// <summary>
	/// Called from OnTurnSubmitCompleted's broadcast in online games. It executes a new end-of-turn
	/// action and, in blitz, stops the timer and forgets the saved timer value.
	/// </summary>
	private void OnTurnSubmitedListener(GameSubmitState.SubmitStatus submitStatus) {
		if(submitStatus == GameSubmitState.SubmitStatus.Success) {
			BaseCharacter.checkAliveCharacterKnockoutDeathCounters();
			PerformAction(new PerTurnAction(true)).Execute();

			if(IsOnlineGame() && onlineGameMode == OnlineGameMode.Blitz) {
				_isTurnTimerStarted = false;
				Messenger.Broadcast<int>("OnBlitzTimerChanged", (int)TurnTimer);
				PlayerPrefsExt.DeleteKey("TurnTimerValue");
				PlayerPrefsExt.Save();
			}
		}

		if (IsOnlineGame())
			_localGameData.Refresh();
	}

	/// <summary>
	/// In blitz the timer is refilled to turnTime plus the last move's timerShift before the turn
	/// starts.
	/// </summary>
	private void OnCameraCenteredListener() {
		if(gameMode == GameMode.Online && onlineGameMode == OnlineGameMode.Blitz)
			TurnTimer = NetworkController.Instance.currentGame.turnTime + NetworkController.Instance.currentGame.lastMove.timerShift;

		StartTurn();
	}

	/// <summary>
	/// On the first turn of a challenge or tutorial this enables the skip button and shows the
	/// welcome message or start hints one second later.
	/// </summary>
	private void StartTurn() {
		if(gameMode == GameMode.Challenge || gameMode == GameMode.Tutorial) {
			if(UndoStackSize() == 0) {
				HUD.Instance.EnableSkipStartTutorialChallengeButton();

				if(gameMode == GameMode.Tutorial)
					Invoke("IM_ShowWelcomeMessage", 1f);

				if(gameMode == GameMode.Challenge) {
					challengeHintsInfoList = MiniJsonExtensions.toList<HintsInfo>(MiniJSON.jsonDecode(PlayerPrefsExt.GetString("HintsMission")) as ArrayList);
					Invoke("IM_ShowStartHints", 1f);
				}
			}
		}

		StopCurrentGameChecking();
		Messenger.Broadcast("OnTurnStarting");

		// An online or hot-seat game whose map carries history is replayed from it. Otherwise the
		// current grid and last unit UID are stored in the map as the turn's starting point, and a
		// fresh turn begins.
		bool isPartiallyLoadedCurrentGame = (IsOnlineGame() || gameMode == GameMode.HotSeat) && CurrentMap.history != null;
		if(IsOnlineGame() || gameMode == GameMode.HotSeat) {
			if(!isPartiallyLoadedCurrentGame) {
				CurrentMap.gridData = GridManager.Instance.Grid.GetConfig();
				CurrentMap.lastUID = BaseUnit.lastUID;
			}
		}

		if(!IsOnlineGame() && CurrentDeck != null)
			CurrentDeck.FillHandFromDeck(true);

		if(!isPartiallyLoadedCurrentGame) {
			StartCoroutine(PerformTurnStart());
		} else {
			_replayCoroutine = StartCoroutine(ReplayTurn(new Callback(OnReplayFinished)));
		}
	}

	/// <summary>
	/// Opens a new GameTurn. In online games, server actions are queued for OnReplayFinished unless
	/// a replay mode is active.
	/// </summary>
	private IEnumerator PerformTurnStart() {
		_currentTurn = new GameTurn();
		undoActions.Push(_currentTurn);

		bool waitForTurnStartAnimation = false;
		if(IsOnlineGame()) {
			_localGameData.Refresh();
			if(onlineGameMode == OnlineGameMode.Blitz && IsMyTurn()) {
				waitForTurnStartAnimation = true;
				HUD.ShowReplayAnimation();
			}

			GameActionData[] actionsData = NetworkController.Instance.currentGame.As;
			if(!_isRealTimeReplay && !_isMyActionsReplay && actionsData != null && actionsData.Length > 0)
				blitzReplayActions.AddRange(actionsData.ToList());
		}

		// On the player's own blitz turn, the rest waits until the HUD's turn-start animation has
		// finished.
		if(waitForTurnStartAnimation) {
			while(HUD.IsReplayAnimationPlaying)
				yield return null;
		}

		StartGameChecking();
		Messenger.Broadcast("OnTurnStart");
		Messenger.Broadcast("ReplayOpponentTurnPastMyReplay");

		PerformAction(new PerTurnAction(false)).Execute();

		// A positive server winner is a win and a negative one a loss; 0 keeps playing.
		if(IsOnlineGame() && CurrentGameState == GameState.Playing && !_isOpponentTurnPending) {
			int winner = NetworkController.Instance.currentGame.winner;
			if (winner > 0) {
				CurrentGameState = GameState.Won;
				OnWinEffect();
			} else if (winner < 0) {
				CurrentGameState = GameState.Lost;
				OnLossEffect();
			}
		}

		OnReplayFinished();
	}

	/// <summary>
	/// Replays either the stored history or live blitz moves. It switches to the opponent's team
	/// for an opponent replay and clears the undo stack so the replay starts a fresh history.
	/// </summary>
	private IEnumerator ReplayTurn(Callback finishCallback) {
		_isReplaying = true;
		_lastKnownActionsCount = blitzReplayActions.Count > 0 ? NetworkController.Instance.currentGame.actionNum : 0;

		if(!_isRealTimeReplay)
			HUD.Instance.SetSkipButtonVisibility(false);

		HUD.Instance.IgnoreSkip = true;

		if(!_isMyActionsReplay && (IsOpponentTurnReplay() || _isRealTimeReplay) && !_isOpponentTurnFinished)
			SwitchTeam();

		undoActions.Clear();
		_currentTurn = new GameTurn();
		undoActions.Push(_currentTurn);

		Messenger.Broadcast("OnTurnReplayStart");
		if(_isRealTimeReplay && !_isMyActionsReplay)
			Messenger.Broadcast("OnRealTimeReplayStarted");

		// A normal replay loads CurrentMap.history. If the server also holds blitz actions, the
		// history is fast-forwarded and those actions are queued for a second replay.
		if(!_isRealTimeReplay && !_isMyActionsReplay) {
			_currentTurn.InitializeActionsQueueFromReceivedData(CurrentMap.history);

			GameActionData[] actionsData = IsOnlineGame() ? NetworkController.Instance.currentGame.As : null;
			if (actionsData != null && actionsData.Length > 0) {
				SkipReplay = true;
				blitzReplayActions.AddRange(actionsData.ToList());
			}
		}

		yield return new WaitForSeconds(1f);

		HUD.LockInput();

		while(HUD.IsReplayAnimationPlaying)
			yield return null;

		if(_localGameData.IsFirstTurn() || _isRealTimeReplay)
			HUD.Instance.ShowReplayLabel();

		if(IsOnlineGame())
			_localGameData.Refresh();

		if(!_isMyActionsReplay)
			PerformAction(new PerTurnAction(false)).Execute();

		// A real-time replay waits for the first live move. If the opponent already finished
		// without any arriving, it requests the full list and waits until OnBlitzChecked clears
		// the flag.
		while(_isRealTimeReplay && blitzReplayActions.Count == 0 && !_isOpponentTurnFinished)
			yield return null;

		if(_isRealTimeReplay && blitzReplayActions.Count == 0 && _isOpponentTurnFinished) {
			_isWaitingBlitzMoves = true;
			NetworkController.Instance.OnTurnReady(new Callback(RequestBlitzMoves));

			while(_isWaitingBlitzMoves)
				yield return null;
		}

		if(_isRealTimeReplay || _isMyActionsReplay)
			_currentTurn.InitializeActionsQueueFromReceivedData(blitzReplayActions);

		yield return new WaitForSeconds(1.5f);

		// Each queued action is processed and then awaited until it, all ability instances and
		// once-only animations finish. A pending revert aborts the loop, and a 1-second pause
		// follows each action unless skipping.
		while(_currentTurn.ProcessNextQueuedAction()) {
			while(_currentTurn != null && _currentTurn.LastUndoableAction != null && _currentTurn.LastUndoableAction.executing
				|| Ability.abilityInstances.Count > 0 || CharacterAnimation.IsPlayingAnimationOnce)
				yield return null;

			if(_needRevertTurn)
				break;

			if(!SkipReplay)
				yield return new WaitForSeconds(1f);

			// In real time the consumed head action is removed, then the loop waits for the next
			// move or for the opponent to finish, fetching the full list once if it was not yet
			// checked, and reloads the queue.
			if(_isRealTimeReplay) {
				SkipReplay = false;
				if(blitzReplayActions.Count > 0)
					blitzReplayActions.RemoveAt(0);

				while(blitzReplayActions.Count == 0 && !_isOpponentTurnFinished)
					yield return null;

				if(!_isBlitzChecked && _isOpponentTurnFinished) {
					_isWaitingBlitzMoves = true;
					NetworkController.Instance.OnTurnReady(new Callback(RequestBlitzMoves));
				}

				while(_isWaitingBlitzMoves)
					yield return null;

				_currentTurn.InitializeActionsQueueFromReceivedData(blitzReplayActions);
			}
		}

		if(!_isMyActionsReplay)
			PerformAction(new PerTurnAction(true)).Execute();

		while(_currentTurn.LastUndoableAction.executing || Ability.abilityInstances.Count > 0 || CharacterAnimation.IsPlayingAnimationOnce)
			yield return null;

		// The end of an opponent replay switches back to the local team.
		if(!_isMyActionsReplay && (IsOpponentTurnReplay() || _isRealTimeReplay)) {
			Messenger.Broadcast("OnOpponentRealTimeTurnEnd");
			SwitchTeam();
		}

		// After a real-time replay the game is reloaded from the server and the blitz timer is
		// refilled but left stopped.
		if(_isRealTimeReplay) {
			CancelInvoke("IM_CheckCurrentGame");
			ProcessOnlineGame(!_localGameData.IsFirstTurn());
			TurnTimer = NetworkController.Instance.currentGame.turnTime + NetworkController.Instance.currentGame.lastMove.timerShift;
			_isTurnTimerStarted = false;
		}

		_isReplaying = false;
		SkipReplay = false;
		BaseUnit.ResetAttackedPriority();

		// Unless reverting or replaying own actions, the resulting board becomes the new turn
		// start saved in CurrentMap.
		if(!_needRevertTurn && !IsMyActionsReplay) {
			Messenger.Broadcast("OnTurnReplayed");
			CurrentMap.gridData = GridManager.Instance.Grid.GetConfig();
			CurrentMap.lastUID = BaseUnit.lastUID;
			countUsedExtraCard = 0;
		}

		// A fresh GameTurn is pushed for the coming turn. Its start-of-turn action is skipped only
		// for a non-real-time blitz replay on the opponent's turn.
		if(!_isMyActionsReplay) {
			_currentTurn = new GameTurn();
			undoActions.Push(_currentTurn);
			if(IsMyTurn() || _isRealTimeReplay || !IsOnlineGame() || onlineGameMode != OnlineGameMode.Blitz)
				PerformAction(new PerTurnAction(false)).Execute();
		}

		if(!_needRevertTurn)
			HUD.Instance.HideReplayLabel();

		HUD.UnlockInput();
		_isRealTimeReplay = false;
		Messenger.Broadcast("ReplayEnd");

		while(HUD.IsReplayAnimationPlaying)
			yield return null;

		HUD.Instance.SetSkipButtonVisibility(true);
		HUD.Instance.IgnoreSkip = false;

		// Online results come from the server winner only when nothing is pending or queued;
		// offline results are recomputed from the board.
		if(IsOnlineGame()) {
			if(!_needRevertTurn && !_isOpponentTurnPending && blitzReplayActions.Count == 0) {
				int winner = NetworkController.Instance.currentGame.winner;
				if(winner > 0) {
					CurrentGameState = GameState.Won;
					OnWinEffect();
				} else if(winner < 0) {
					CurrentGameState = GameState.Lost;
					OnLossEffect();
				}
			}
		} else {
			CheckGameState();

			if(gameMode == GameMode.HotSeat) {
				if(CurrentGameState == GameState.Won) {
					OnWinEffect();
				} else if(CurrentGameState == GameState.Lost) {
					OnLossEffect();
				}
			}
		}

		if(!_needRevertTurn) {
			StartGameChecking();
			Messenger.Broadcast("OnTurnStart");
			Messenger.Broadcast("ReplayOpponentTurnPastMyReplay");
		}

		// Completes a surrender that was requested while the replay was running.
		if(_isSurrendering)
			Surrender();

		if(finishCallback != null)
			finishCallback();
	}

	/// <summary>
	/// Passes itself as the callback to OnTurnReady. ReplayTurn keeps waiting on
	/// _isWaitingBlitzMoves, which only OnBlitzChecked clears.
	/// </summary>
	private void RequestBlitzMoves() {
		NetworkController.Instance.OnTurnReady(new Callback(RequestBlitzMoves));
	}

	/// <summary>
	/// Offline the local player always counts as first.
	/// </summary>
	public bool IsFirstPlayer() {
		if(!IsOnlineGame()) return true;

		return NetworkController.Instance.currentGame.isFirstPlayer;
	}

	/// <summary>
	/// Offline every replay is of the opponent. The first player replays the opponent on odd ct: ct
	/// 3 gives 4, which is non-zero and so true, while ct 4 gives 0 and so false. The second player
	/// is the reverse, and a pending opponent turn swaps sides.
	/// </summary>
	private bool IsOpponentTurnReplay() {
		if(!IsOnlineGame()) return true;

		int turnNumber = NetworkController.Instance.currentGame.ct;
		bool isFirstPlayer = NetworkController.Instance.currentGame.isFirstPlayer;
		if(_isOpponentTurnPending)
			isFirstPlayer = !isFirstPlayer;

		int result;
		if(isFirstPlayer)
			result = turnNumber % 2 == 0 ? 0 : turnNumber + 1;
		else
			result = turnNumber % 2 == 0 ? turnNumber + 1 : 0;

		return result != 0;
	}

	/// <summary>
	/// Any value other than TEAM_1, NONE included, becomes TEAM_1.
	/// </summary>
	private void SwitchTeam() {
		_currentTeam = _currentTeam == Team.TEAM_1 ? Team.TEAM_2 : Team.TEAM_1;
	}
	#endregion Turn

	#region Effects
	/// <summary>
	/// Also clears selections so no highlight stays over the result screen.
	/// </summary>
	private void OnWinEffect() {
		if(winEffect != null)
			_winEffectInstance = (GameObject)Instantiate(winEffect, Vector3.zero, Quaternion.Euler(Vector3.zero));

		if(winMusic != null)
			Audio.MusicManager.Instance.Play(new Audio.Sound(winMusic));

		MassUnselectedTiles();
		SelectedCard = null;

		Messenger.Broadcast("ShowGameStateLabel");
	}

	private void OnPlayingState() {
		if (Audio.MusicManager.Instance.GetCurrentSong() != null) {
			if (Audio.MusicManager.Instance.GetCurrentSong() == winMusic || Audio.MusicManager.Instance.GetCurrentSong() == lossMusic)
				EnvironmentMusic.reset = true;
		}

		if(_winEffectInstance != null)
			Destroy(_winEffectInstance);
		if(_lossEffectInstance != null)
			Destroy(_lossEffectInstance);

		Messenger.Broadcast("HideGameStateLabel");
	}

	private void OnLossEffect() {
		if(lossEffect != null)
			_lossEffectInstance = (GameObject)Instantiate(lossEffect, Vector3.zero, Quaternion.Euler(Vector3.zero));

		if(lossMusic != null)
			Audio.MusicManager.Instance.Play(new Audio.Sound(lossMusic));

		MassUnselectedTiles();
		SelectedCard = null;

		Messenger.Broadcast("ShowGameStateLabel");
	}
	#endregion Effects

	#region Online game checking
	/// <summary>
	/// A rematch for the game already open is ignored. Once a rematch exists, the games-list poll
	/// stops.
	/// </summary>
	private void OnGamesList(GameReference[] games) {
		_isFirstCheckingGamesList = false;

		_nextGameReference = NetworkController.Instance.GetUnansweredRematchChallenge();
		if(_nextGameReference != null && _nextGameReference.gameId == NetworkController.Instance.currentID)
			_nextGameReference = null;

		if(_nextGameReference != null && IsInvoking("IM_CheckGameList"))
			CancelInvoke("IM_CheckGameList");
	}

	private void OnUpdateGamesListListener() {
		if(_isFirstCheckingGamesList)
			_isFirstCheckingGamesList = false;
	}

	/// <summary>
	/// True only while the automaton is in a submit state and still busy with it.
	/// </summary>
	public bool IsGameSubmiting() {
		return _fsa.State is GameSubmitState && !_fsa.IsIdle;
	}

	/// <summary>
	/// Same turn number but a different winner means the game ended during the local turn. Without
	/// local moves this either reverts the turn or, in a real-time replay, marks the opponent
	/// finished. With local moves it undoes them and shows the refreshed result, where 1 is a win
	/// and -1 a loss.
	/// </summary>
	private void OnEnterGame() {
		GameResponse currentGame = NetworkController.Instance.currentGame;
		if (currentGame.ct == _localGameData.turnNumber && currentGame.winner != _localGameData.winner) {
			if(!_isRealTimeReplay && _localGameData.myTurnNumber == 0) {
				RequestRevertTurn();
			} else if (_localGameData.myTurnNumber == 0) {
				_isOpponentTurnFinished = true;
			} else if(_localGameData.myTurnNumber != 0 && !_isReplaying && !SceneLoader.Instance.IsLoading) {
				isUndoing = true;
				undoActions.Peek().UndoAll();
				undoActions.Pop();
				_localGameData.Refresh();

				if(_localGameData.winner == 1) {
					CurrentGameState = GameState.Won;
					OnWinEffect();
				} else if(_localGameData.winner == -1) {
					CurrentGameState = GameState.Lost;
					OnLossEffect();
				}

				isUndoing = false;
			}
			return;
		}

		bool needRefresh = _localGameData.needRefresh;
		if(_localGameData.needRefresh)
			_localGameData.Refresh();

		_nextGameReference = null;

		// On the player's own turn within the timeout, what happens depends on blitz mode, on
		// whether the scene is loading and on whether a replay is running.
		if (NetworkController.Instance.currentID == _localGameData.currentPlayer && !_localGameData.IsOverTimeout()) {
			if (onlineGameMode == OnlineGameMode.Blitz) {
				// A blitz reload with saved grid data rebuilds the decks it keeps and reloads the
				// grid from that data.
				if(SceneLoader.Instance.IsLoading && CurrentMap.gridData != null) {
					ProcessOnlineGame(true);

					GridManager.Instance.Grid.Destroy();
					GridManager.Instance.Grid.LoadConfig(CurrentMap.gridData);
				} else {
					// Otherwise blitz refills the timer and marks the opponent finished, so the
					// running real-time replay fetches the rest of the moves.
					TurnTimer = currentGame.turnTime + currentGame.lastMove.timerShift;
					_isTurnTimerStarted = false;
					_isOpponentTurnFinished = true;
					_isBlitzChecked = false;
					_localGameData.Refresh();
				}
			} else if(!IsReplaying() && !SceneLoader.Instance.IsLoading) {
				if(GetDoableCount() > 0) {
					isUndoing = true;
					undoActions.Peek().UndoAll();
					undoActions.Pop();
					isUndoing = false;
				}

				ProcessOnlineGame(!_localGameData.IsFirstTurn());

				TurnTimer = currentGame.turnTime + currentGame.lastMove.timerShift;
				_isTurnTimerStarted = false;

				StartTurn();
			} else if(!needRefresh) {
				_isOpponentTurnPending = true;
				_replayOpponentAfterMe = true;
				Messenger.AddListener("ReplayOpponentTurnPastMyReplay", OnReplayOpponentTurnPastMyReplay);
				if(SceneLoader.Instance.IsLoading)
					SkipReplay = true;
			}
		} else if(!SceneLoader.Instance.IsLoading) {
			PlayerPrefsExt.DeleteKey("TurnTimerValue");
			PlayerPrefsExt.Save();
			_localGameData.Refresh();

			SceneLoader.LoadOnlineGame(NetworkController.Instance.Current);
		}
	}

	private void OnReloadGameListener() {
		_localGameData.Refresh();

		SceneLoader.LoadOnlineGame(NetworkController.Instance.Current);
	}

	/// <summary>
	/// One-shot listener: it unregisters itself, reloads the game, restarts the timer and the turn,
	/// and only then ends the deferred-opponent mode.
	/// </summary>
	private void OnReplayOpponentTurnPastMyReplay() {
		_isOpponentTurnPending = false;
		Messenger.RemoveListener("ReplayOpponentTurnPastMyReplay", OnReplayOpponentTurnPastMyReplay);

		ProcessOnlineGame(!_localGameData.IsFirstTurn());

		TurnTimer = NetworkController.Instance.currentGame.turnTime + NetworkController.Instance.currentGame.lastMove.timerShift;
		_isTurnTimerStarted = false;

		StartTurn();

		_replayOpponentAfterMe = false;
	}

	private void IM_CheckCurrentGame() {
		CheckCurrentGame(_isCurrentGameCheckFrozen);
	}

	/// <summary>
	/// Runs only while playing. The two handlers are registered per request and each removes both,
	/// so a single check is answered only once.
	/// </summary>
	private void CheckCurrentGame(bool checkFrozen) {
		if(CurrentGameState == GameState.Playing && NetworkController.Instance.currentGame != null) {
			_isCheckingCurrentGame = true;

			Messenger.AddListener<GameResponse>("CurrentGameChecked", CurrentGameCheckedHandler);
			Messenger.AddListener<bool>("CurrentGameCheckFailed", CurrentGameCheckFailedHandler);
			NetworkController.Instance.CheckCurrentGame(checkFrozen);
		}
	}

	private void CurrentGameCheckedHandler(GameResponse response) {
		_isFirstChecking = false;
		_isCurrentGameCheckFrozen = false;

		Messenger.RemoveListener<GameResponse>("CurrentGameChecked", CurrentGameCheckedHandler);
		Messenger.RemoveListener<bool>("CurrentGameCheckFailed", CurrentGameCheckFailedHandler);

		// A 304 reply with a deferred next-game request loads the rematch; the deferral is cleared
		// either way.
		if(response != null && response.Code == 304 && _needSkipCurrentGame && _nextGameReference != null) {
			CancelInvoke("IM_CheckCurrentGame");
			_localGameData.needRefresh = true;
			SceneLoader.LoadOnlineGame(_nextGameReference);
			_nextGameReference = null;
		}
		_needSkipCurrentGame = false;
		_isCheckingCurrentGame = false;

		if(_errorPopup != null) {
			PopupStack.Instance.CloseConnectingPopup(PopupIdentifier.PopupType.ErrorCommunication);
			_errorPopup = null;
		}
	}

	/// <summary>
	/// A failed frozen check offers a retry popup, and it is tagged so a later successful check can
	/// close it.
	/// </summary>
	private void CurrentGameCheckFailedHandler(bool checkFrozen) {
		if(checkFrozen) {
			PopupStack.Instance.OnConfirmMessage("error_Communication", "btn_Cancel", "btn_TryAgain", new Callback(PopupStack.Instance.OnClose), new Callback(OnRetryCurrentGameCheck));
			_errorPopup = PopupStack.CurrentPopup;
			NGUITools.AddMissingComponent<PopupIdentifier>(_errorPopup).popupType = PopupIdentifier.PopupType.ErrorCommunication;
		}

		_isFirstChecking = false;
		_isCurrentGameCheckFrozen = false;

		Messenger.RemoveListener<GameResponse>("CurrentGameChecked", CurrentGameCheckedHandler);
		Messenger.RemoveListener<bool>("CurrentGameCheckFailed", CurrentGameCheckFailedHandler);

		if(_needSkipCurrentGame && _nextGameReference != null) {
			CancelInvoke("IM_CheckCurrentGame");
			_localGameData.needRefresh = true;
			SceneLoader.LoadOnlineGame(_nextGameReference);
			_nextGameReference = null;
		}
		_needSkipCurrentGame = false;
		_isCheckingCurrentGame = false;
	}

	/// <summary>
	/// The retry polls immediately and then every 10 seconds, in frozen mode.
	/// </summary>
	private void OnRetryCurrentGameCheck() {
		PopupStack.Instance.OnClose();
		CancelInvoke("IM_CheckCurrentGame");
		_isCurrentGameCheckFrozen = true;
		InvokeRepeating("IM_CheckCurrentGame", 0f, 10f);
	}

	private void OnNextGameLoaded() {
		_nextGameReference = NetworkController.Instance.GetUnansweredRematchChallenge();
	}

	/// <summary>
	/// Online games waiting on the opponent outside blitz poll the games list at the configured
	/// interval unless a rematch already waits. The current game is polled after 60 seconds and
	/// then every 10. Blitz also starts the real-time replay at once.
	/// </summary>
	private void StartGameChecking() {
		if(NeedCheckGamesList()) {
			_nextGameReference = NetworkController.Instance.GetUnansweredRematchChallenge();

			if(_nextGameReference == null) {
				InvokeRepeating("IM_CheckGameList", 0f, GameSettings.instance.gameListCheckInterval);
				_isFirstCheckingGamesList = true;
			} else if(IsInvoking("IM_CheckGameList")) {
				CancelInvoke("IM_CheckGameList");
			}
		}

		if(NeedCheckCurrentGame()) {
			if(onlineGameMode == OnlineGameMode.Blitz) {
				_isRealTimeReplay = true;
				_isOpponentTurnFinished = false;
				_isWaitingBlitzMoves = false;
				_isBlitzChecked = false;
				_replayCoroutine = StartCoroutine(ReplayTurn(new Callback(OnReplayFinished)));
			}

			if(onlineGameMode == OnlineGameMode.Blitz)
				_isCurrentGameCheckFrozen = true;

			InvokeRepeating("IM_CheckCurrentGame", 60f, 10f);
			_isFirstChecking = true;
		} else {
			CancelInvoke("IM_CheckCurrentGame");
		}
	}

	public bool IsLongGameCheckActive() {
		return IsInvoking("IM_CheckCurrentGame") || IsInvoking("IM_CheckGameList");
	}

	private void StopCurrentGameChecking() {
		if(IsInvoking("IM_CheckCurrentGame"))
			CancelInvoke("IM_CheckCurrentGame");

		if(IsInvoking("IM_CheckGameList"))
			CancelInvoke("IM_CheckGameList");
	}

	private void IM_CheckGameList() {
		NetworkController.Instance.FetchGamesList(true);
	}

	/// <summary>
	/// Polling the games list makes sense only online, outside blitz, while waiting for the
	/// opponent.
	/// </summary>
	private bool NeedCheckGamesList() {
		if(!IsOnlineGame())
			return false;

		if(IsOnlineGame() && onlineGameMode == OnlineGameMode.Blitz)
			return false;

		if(IsMyTurn())
			return false;

		return true;
	}

	/// <summary>
	/// The current game is polled only online, on the opponent's turn, while still playing and not
	/// surrendering.
	/// </summary>
	private bool NeedCheckCurrentGame() {
		if(!IsOnlineGame())
			return false;

		if(IsMyTurn())
			return false;

		if(_isSurrendering)
			return false;

		if(CurrentGameState != GameState.Playing)
			return false;

		return true;
	}
	#endregion Online game checking

	#region Tutorial and hints
	/// <summary>
	/// Cancelling the welcome popup behaves like pressing its continue button.
	/// </summary>
	private void IM_ShowWelcomeMessage() {
		GameObject welcomeMessagePopup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/WelcomeMessageMentor", typeof(GameObject)) as GameObject);

		bool hasWelcomeMessage = !string.IsNullOrEmpty(gameData2.welcomeMessage);
		welcomeMessagePopup.GetComponent<WelcomeMessageMentor>().Setup(gameData2, hasWelcomeMessage, new Callback(OnWelcomeMessageClosed));

		welcomeMessagePopup.GetComponent<Popup>().onCancel = delegate() { welcomeMessagePopup.SendMessage("SM_Continue"); };
		PopupStack.Instance.OpenPopup(welcomeMessagePopup);
	}

	private void OnWelcomeMessageClosed() {
		PopupStack.Instance.OnClose();
		Messenger.Broadcast("OnWelcomeMessageClosed");
	}

	/// <summary>
	/// Picks the hint level from the stored record. The last level stays put. The next level is
	/// taken once the lessons played reach its count; for example, level 0 with 5 lessons advances
	/// when hints[1].count is 4. Otherwise the level holds, and with no record it is 0. A random
	/// hint of that level is shown and the record saved.
	/// </summary>
	private void IM_ShowStartHints() {
		if (gameData2.hints == null || gameData2.hints.Length == 0) return;

		int curNum = 0;

		HintsInfo trainerCrntChal = null;
		if(challengeHintsInfoList != null)
			trainerCrntChal = challengeHintsInfoList.Find(hi => hi.challangeUID == MapUID);

		if(trainerCrntChal != null && trainerCrntChal.hintsNum == gameData2.hints.Length - 1) {
			curNum = trainerCrntChal.hintsNum;
		} else if(trainerCrntChal != null && gameData2.hints[trainerCrntChal.hintsNum + 1].count <= trainerCrntChal.lessonPlayed) {
			curNum = Mathf.Clamp(trainerCrntChal.hintsNum + 1, 0, gameData2.hints.Length - 1);
		} else if(trainerCrntChal != null) {
			curNum = trainerCrntChal.hintsNum;
		}

		GameObject hintsPopup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/HintsMentor", typeof(GameObject)) as GameObject);
		int randNum = UnityEngine.Random.Range(0, gameData2.hints[curNum].hint.Length);

		hintsPopup.GetComponent<HintsMentor>().ShowHint(gameData2.hints[curNum].hint[randNum]);
		PopupStack.Instance.OpenPopup(hintsPopup);

		if(trainerCrntChal != null) {
			trainerCrntChal.lessonPlayed += lessonPlayed;
			trainerCrntChal.hintsNum = curNum;
		} else {
			if(challengeHintsInfoList == null)
				challengeHintsInfoList = new List<HintsInfo>();
			challengeHintsInfoList.Add(new HintsInfo(MapUID, lessonPlayed, curNum));
		}

		PlayerPrefsExt.SetString("HintsMission", MiniJSON.jsonEncode(challengeHintsInfoList));
		PlayerPrefsExt.Save();
	}

	/// <summary>
	/// Stars are 3 for tutorials and teacher challenges. Otherwise they are max(3 - turns / 2, 1)
	/// with integer division: turns 0–1 give 3, turns 2–3 give 2, and 4 or more give 1.
	/// </summary>
	public int GetEarnedStars() {
		if(gameMode == GameMode.Tutorial || gameMode == GameMode.Challenge) {
			bool isPlayerGoalAchieved = gameData2.VictoryConditionMet();
			bool isAIGoalAchieved = gameData2.LoseConditionMet();
			if(!IsAITurn && isPlayerGoalAchieved || IsAITurn && isAIGoalAchieved) {
				Challenge challenge = ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID);
				if(challenge == null || challenge.type == Challenge.Type.Teacher)
					return 3;
				return Mathf.Max(3 - numberCurrentTurn / 2, 1);
			}
		}

		return 0;
	}

	/// <summary>
	/// The goal met by the side on turn resolves the match: progress is saved, the state becomes
	/// Won on the player's turn or Lost on the AI's, and the win effect plays. A goal met on the
	/// other side's turn instead shows the lose popup after a second.
	/// </summary>
	public void CheckTutorialGoals() {
		if(CurrentGameState != GameState.Playing) return;
		if(gameMode != GameMode.Tutorial && gameMode != GameMode.Challenge) return;

		bool isPlayerGoalAchieved = gameData2.VictoryConditionMet();
		bool isAIGoalAchieved = gameData2.LoseConditionMet();

		if(!IsAITurn && isPlayerGoalAchieved || IsAITurn && isAIGoalAchieved) {
			Challenge challenge = ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID);
			int stars = (challenge == null || challenge.type == Challenge.Type.Teacher) ? 3 : Mathf.Max(3 - numberCurrentTurn / 2, 1);

			if(gameMode == GameMode.Tutorial && challenge == null)
				TutorialsConfigCacheManager.Instance.AddTutorialToPassed(MapUID);

			if(gameMode == GameMode.Challenge || challenge != null)
				ChallengesConfigCacheManager.Instance.SaveChallengeProgress(MapUID, stars);

			CurrentGameState = !IsAITurn ? GameState.Won : GameState.Lost;
			OnWinEffect();
			Messenger.Broadcast("OnResolvedTutorialOrChallenge");
		} else if(isPlayerGoalAchieved || isAIGoalAchieved) {
			Invoke("IM_ShowLoseChallengeMessage", 1f);
			CurrentGameState = isPlayerGoalAchieved ? GameState.Won : GameState.Lost;
			HUD.Instance.HideControls(null);
			OnLossEffect();
		}
	}

	/// <summary>
	/// The popup's cancel returns to play with undo enabled, its choice restarts the challenge, and
	/// it shows the pack's mentor texture.
	/// </summary>
	private void IM_ShowLoseChallengeMessage() {
		GameObject losePopup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/TeacherLosePopup", typeof(GameObject)) as GameObject);
		MultiButtonsPopup buttonsPopup = losePopup.GetComponent<MultiButtonsPopup>();
		buttonsPopup.Show(string.Empty, string.Empty, null, string.Empty, null, new Callback(RestartChallenge));
		buttonsPopup.onCancel = new Callback(OnLoseChallengeCancel);
		buttonsPopup.onChoice1 = new Callback(RestartChallenge);
		losePopup.transform.GetChild(0).Find("Mentor").GetComponent<UITexture>().mainTexture = ResourcesHelper.Load(ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(MapUID).mentorTexture, typeof(Texture)) as Texture;
		PopupStack.Instance.OpenPopup(losePopup);
	}

	public void RestartChallenge() {
		PopupStack.Instance.OnClose();
		Messenger.Broadcast<Challenge>("EnterChallenge", ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID));
		SceneLoader.LoadGame();
	}

	private void OnLoseChallengeCancel() {
		RadialUndo.Instance.EnableButtonUndo(true);
		PopupStack.Instance.OnClose();
	}

	/// <summary>
	/// Stops a pending tutorial message and unblocks selection; stopping by name works because the
	/// coroutine was started by name.
	/// </summary>
	private void OnActionCanceling() {
		StopCoroutine("SC_ShowTutorialMessage");
		_isTutorialMessageShowing = false;
	}

	/// <summary>
	/// Only one tutorial message runs at a time, because a new one stops the previous coroutine
	/// first.
	/// </summary>
	public void ShowTutorialMessage(TutorialMessage message) {
		StopCoroutine("SC_ShowTutorialMessage");
		StartCoroutine("SC_ShowTutorialMessage", message);
	}

	/// <summary>
	/// The flag makes IsBusy block selection during the message delay. Closing the popup reports
	/// the message index and calls its hide callback.
	/// </summary>
	public IEnumerator SC_ShowTutorialMessage(TutorialMessage message) {
		_isTutorialMessageShowing = true;

		if(message.delay > 0f)
			yield return new WaitForSeconds(message.delay);

		GameObject teacherPopup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/TutorialTeacherPopup", typeof(GameObject)) as GameObject);
		teacherPopup.GetComponent<Popup>().onCancel = delegate() {
			PopupStack.Instance.OnClose();
			Messenger.Broadcast<int>("OnMessageClosed", message.index);
			if(message.callwhenhide != null)
				message.callwhenhide(message);
		};
		teacherPopup.GetComponent<TutorialTeacherPopup>().SetMessage(message, ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID).mentorName);
		PopupStack.Instance.OpenPopup(teacherPopup);

		_isTutorialMessageShowing = false;
	}

	public void OnBack_ExitChallenge() {
		PopupStack.Instance.OnClose();
		SceneLoader.LoadMainMenu();
	}

	/// <summary>
	/// -1 from the config means there is no next tutorial, and the call does nothing.
	/// </summary>
	public void LoadNextTutorial() {
		if(TutorialsConfigCacheManager.Instance.GetNextTutorialsUID(MapUID) == -1) return;

		PopupStack.Instance.OnClose();
		MapUID = TutorialsConfigCacheManager.Instance.GetNextTutorialsUID(MapUID);
		gameMode = GameMode.Tutorial;
		Messenger.Broadcast<TutorialConfig>("EnterTutorial", TutorialsConfigCacheManager.Instance.GetTutorialByUID(MapUID));
		SceneLoader.LoadGame();
	}
	#endregion Tutorial and hints

	#region Actions
	/// <summary>
	/// Outside tutorials and challenges, a selected card is moved back to the deck. Blitz first
	/// shows a confirmation anchored to the deck, whose confirm re-enters this method with
	/// confirmation set.
	/// </summary>
	private void OnTrashSelectedListener() {
		if(!IsMyTurn() || gameMode == GameMode.Tutorial || gameMode == GameMode.Challenge) return;

		if (SelectedCard != null) {
			if(IsOnlineGame() && onlineGameMode == OnlineGameMode.Blitz && !isMoveConfirmed) {
				ShowAcceptMovePopup(HUD.Instance.deck, new Callback(OnTrashSelectedListener));
			} else {
				isMoveConfirmed = false;

				Card card = SelectedCard;
				SelectedCard = null;

				if(card.viewObj != null)
					card.viewObj.GetComponent<CardSoundController>().SwitchCardsSound();

				GameAction action = new MoveCardToDeckAction(card);
				PerformAction(action);
				action.Execute();
			}
		}
	}

	/// <summary>
	/// Trashes the card directly with no confirmation; the sound switches only when the card was
	/// the selected one.
	/// </summary>
	public void OnMoveCardToTrashListener(Card card) {
		if(gameMode == GameMode.Tutorial || gameMode == GameMode.Challenge) return;

		if(card == SelectedCard && card.viewObj != null)
			card.viewObj.GetComponent<CardSoundController>().SwitchCardsSound();

		GameAction action = new MoveCardToDeckAction(card);
		PerformAction(action);
		action.Execute();
	}

	/// <summary>
	/// An artifact damage action is undone together with the action before it, so the two come off
	/// as one step.
	/// </summary>
	public void UndoLastAction() {
		if(!CanUndo()) return;

		Messenger.Broadcast("RadialUndoCommand");

		if(gameMode == GameMode.Challenge)
			HUD.Instance.DisableReplayControlsPointers();

		isUndoing = true;

		MassUnselectedTiles();
		SelectedCard = null;

		if(_currentTurn.LastUndoableAction is ArtifactsDamagingAction)
			_currentTurn.UndoLastAction();
		_currentTurn.UndoLastAction();

		Messenger.Broadcast("OnUndoCard");
		Messenger.Broadcast("OnUndoCommands");

		CheckGameState();
		isUndoing = false;
	}

	/// <summary>
	/// Undoes up to count actions, stopping early when the turn is empty, returns a finished result
	/// to Playing and restarts an emptied turn.
	/// </summary>
	public void UndoActions(int count) {
		isUndoing = true;
		while(_currentTurn.UndoableActionsCount > 0 && count > 0) {
			_currentTurn.UndoLastAction();
			count--;
		}

		Messenger.Broadcast("OnUndoCard");
		Messenger.Broadcast("OnUndoCommands");
		isUndoing = false;

		if(CurrentGameState == GameState.Lost || CurrentGameState == GameState.Won)
			CurrentGameState = GameState.Playing;

		if(_currentTurn.UndoableActionsCount == 0)
			StartTurn();
	}

	public int GetDoableCount() {
		return _currentTurn == null ? 0 : _currentTurn.UndoableActionsCount;
	}

	/// <summary>
	/// Remaining action budget for the turn; for example, a restriction of 3 with 1 action used
	/// leaves 2.
	/// </summary>
	public int GetMaxCountDoableActions() {
		if(_currentTurn == null)
			return GameSettings.instance.turnRestrictionCount;

		return GameSettings.instance.turnRestrictionCount - _currentTurn.UndoableActionsCount;
	}

	/// <summary>
	/// Only records the action in the current turn, and the caller must still call Execute. With no
	/// current turn the action is just returned.
	/// </summary>
	public GameAction PerformAction(GameAction action) {
		if(_currentTurn != null)
			_currentTurn.AddAction(action);

		return action;
	}

	/// <summary>
	/// Undoable commands are attached to the last action so undoing that action reverses them too;
	/// other commands run immediately.
	/// </summary>
	public void PerformCommand(GameCommand command) {
		if(_currentTurn != null && _currentTurn.LastUndoableAction != null && command.canBeUndone) {
			_currentTurn.LastUndoableAction.RunCommand(command);
		} else {
			command.Execute();
		}
	}

	/// <summary>
	/// Outside replays each executed action clears the fast-forward flag. Tutorial goals are
	/// checked once abilities finish, and a blitz turn that has used its full budget submits
	/// itself.
	/// </summary>
	private void OnActionExecuted(GameAction action) {
		if(!IsReplaying())
			SkipReplay = false;

		if(gameMode == GameMode.Challenge && !IsAITurn && !(action is PerTurnAction))
			lessonPlayed++;

		StartCoroutine(CheckTutorialGoalsAfterAbilities());

		if(IsOnlineGame() && onlineGameMode == OnlineGameMode.Blitz && IsMyTurn() && GetDoableCount() == GameSettings.instance.turnRestrictionCount && _isTurnTimerStarted)
			StartCoroutine(AutoSubmitAfterLastAction());
	}

	/// <summary>
	/// Checks the result, waits until submission is possible, then gives the last action a second
	/// before submitting.
	/// </summary>
	private IEnumerator AutoSubmitAfterLastAction() {
		CheckGameState();

		while(!CanPerformTurn())
			yield return null;

		yield return new WaitForSeconds(1f);

		Messenger.Broadcast("OnBeforeBlitzAutosubmit");
		PerformTurn();
	}

	private IEnumerator CheckTutorialGoalsAfterAbilities() {
		while(Ability.abilityInstances.Count > 0)
			yield return null;

		CheckTutorialGoals();
	}

	/// <summary>
	/// A side counts as alive if it has living units or unit cards. In hot seat the side on turn
	/// also counts any card, while the opponent always does. Equal victory-unit outcomes go to the
	/// side on turn if it has acted this turn, and to a loss otherwise.
	/// </summary>
	private void CheckGameState() {
		if(gameMode == GameMode.Challenge || gameMode == GameMode.Tutorial) return;

		GameState state = GameState.Playing;
		VictoryType victoryType = VictoryType.None;

		bool currentTeamAlive = BaseUnit.HasAliveUnits(CurrentTeam);
		if(!currentTeamAlive)
			currentTeamAlive = CurrentDeck.HasUnitCards();
		if(gameMode == GameMode.HotSeat && !currentTeamAlive)
			currentTeamAlive = CurrentDeck.HasCards();

		bool opponentTeamAlive = BaseUnit.HasAliveUnits(OpponentsTeam);
		if(!opponentTeamAlive)
			opponentTeamAlive = OpponentsDeck.HasUnitCards();
		if(!opponentTeamAlive)
			opponentTeamAlive = OpponentsDeck.HasCards();

		int currentVictoryUnits = VictoryUnit.CountAlive(CurrentTeam);
		int opponentVictoryUnits = VictoryUnit.CountAlive(OpponentsTeam);

		if(currentTeamAlive && opponentTeamAlive) {
			if(currentVictoryUnits == 0 && opponentVictoryUnits == 0) {
				if(_currentTurn.LastUndoableAction != null) {
					state = GameState.Won;
					victoryType = VictoryType.Desecration;
				} else {
					state = GameState.Lost;
				}
			} else if(currentVictoryUnits == 0) {
				state = GameState.Lost;
			} else if(opponentVictoryUnits == 0) {
				state = GameState.Won;
				victoryType = VictoryType.Desecration;
			}
		} else if(!currentTeamAlive && !opponentTeamAlive) {
			if(currentVictoryUnits == opponentVictoryUnits) {
				if(_currentTurn.LastUndoableAction != null) {
					state = GameState.Won;
					victoryType = VictoryType.Elimination;
				} else {
					state = GameState.Lost;
				}
			} else if(currentVictoryUnits < opponentVictoryUnits) {
				state = GameState.Lost;
			} else if(currentVictoryUnits > opponentVictoryUnits) {
				state = GameState.Won;
				victoryType = VictoryType.Elimination;
			}
		} else if(!currentTeamAlive) {
			state = GameState.Lost;
		} else if(!opponentTeamAlive) {
			state = GameState.Won;
			victoryType = VictoryType.Elimination;
		}

		// A decided result never flips directly to its opposite; only Playing or the same result
		// is applied.
		if(CurrentGameState == GameState.Won && state == GameState.Lost) return;
		if(CurrentGameState == GameState.Lost && state == GameState.Won) return;

		CurrentGameState = state;
		if(victoryType != VictoryType.None)
			AchievementsController.Instance.RegisterVictory(victoryType, CurrentTeam, OpponentsTeam);
	}

	/// <summary>
	/// Deaths during replays and undos do not decide the game.
	/// </summary>
	private void OnUnitDieListener(BaseUnit unit) {
		if(!_isReplaying && !isUndoing)
			CheckGameState();
	}
	#endregion Actions

	#region State checks
	public static bool IsOnlineGame() {
		return NetworkController.Instance != null && NetworkController.Instance.currentGame != null;
	}

	/// <summary>
	/// Online, a server mn of 0 means the opponent is on turn; offline it is always the local turn.
	/// </summary>
	public static bool IsMyTurn() {
		if(IsOnlineGame() && NetworkController.Instance.currentGame.mn == 0)
			return false;

		return true;
	}

	/// <summary>
	/// The turn budget blocks selection in every mode except standalone None.
	/// </summary>
	public bool IsSelectionAllowed() {
		if(IsBusy())
			return false;

		if(gameMode != GameMode.None && _currentTurn != null && _currentTurn.UndoableActionsCount >= GameSettings.instance.turnRestrictionCount)
			return false;

		if(CurrentGameState != GameState.Playing && (gameMode == GameMode.Tutorial || gameMode == GameMode.Challenge))
			return false;

		return true;
	}

	public bool IsBusy() {
		if(CurrentGameState != GameState.Playing && gameMode == GameMode.Tutorial)
			return true;

		if(_isReplaying || _fsa.State is GameSubmitState || _isTutorialMessageShowing)
			return true;

		if(Ability.abilityInstances.Count > 0)
			return true;

		if(_currentTurn != null && _currentTurn.LastUndoableAction != null && _currentTurn.LastUndoableAction.executing)
			return true;

		if(gameMode == GameMode.HotSeat && CurrentGameState != GameState.Playing)
			return true;

		return false;
	}

	/// <summary>
	/// A surrender during a real-time replay bypasses every other check. Tutorials require the
	/// whole budget to be used on the player's turn. Non-blitz turns need at least one action
	/// unless surrendering or on the AI's turn.
	/// </summary>
	public bool CanPerformTurn() {
		if(_isSurrendering && _isRealTimeReplay)
			return true;

		if(gameMode == GameMode.Challenge && CurrentGameState != GameState.Playing)
			return false;

		if(gameMode == GameMode.Tutorial && GetMaxCountDoableActions() > 0 && !IsAITurn)
			return false;

		if(!IsMyTurn() && !IsSurrendering())
			return false;

		if(IsMyTurn() && GetDoableCount() < 1 && !IsSurrendering() && onlineGameMode == OnlineGameMode.None && !IsAITurn)
			return false;

		if(_isReplaying || _fsa.State is GameSubmitState)
			return false;

		if(Ability.abilityInstances.Count > 0)
			return false;

		if(_currentTurn != null && _currentTurn.LastUndoableAction == null && CurrentGameState != GameState.Playing && !IsSurrendering())
			return false;

		return true;
	}

	/// <summary>
	/// Undo is blocked on AI and opponent turns, while anything executes, and during a tutorial
	/// step that is not the undo step.
	/// </summary>
	private bool CanUndo() {
		if(IsAITurn)
			return false;

		if(!IsMyTurn())
			return false;

		if(_isReplaying || _fsa.State is GameSubmitState)
			return false;

		if(_currentTurn != null && _currentTurn.LastUndoableAction != null && _currentTurn.LastUndoableAction.executing)
			return false;

		if(Ability.abilityInstances.Count > 0)
			return false;

		if(gameMode == GameMode.Tutorial && TutorialAI.Instance.CurrentAction != null && TutorialAI.Instance.CurrentAction.UID != GameActionData.UNDO_ACTION_UID)
			return false;

		return true;
	}

	private bool CanRevertTurn() {
		if(!_needRevertTurn || _isReplaying || _fsa.State is GameSubmitState)
			return false;

		if(_currentTurn != null && _currentTurn.LastUndoableAction != null && _currentTurn.LastUndoableAction.executing)
			return false;

		if(Ability.abilityInstances.Count > 0)
			return false;

		if(HUD.IsReplayAnimationPlaying)
			return false;

		return true;
	}

	/// <summary>
	/// On the opponent's turn, only an executing action in a real-time replay counts. On the
	/// player's turn, replays and submission do not count, but executing actions and abilities do.
	/// </summary>
	public bool IsActionAnimationPlaying() {
		bool isCommandExecuting = _currentTurn != null && _currentTurn.LastUndoableAction != null && _currentTurn.LastUndoableAction.executing;

		if(!IsMyTurn() && _isRealTimeReplay && isCommandExecuting)
			return true;

		if(!IsMyTurn())
			return false;

		if(_isReplaying || _fsa.State is GameSubmitState)
			return false;

		if(isCommandExecuting)
			return true;

		if(Ability.abilityInstances.Count > 0)
			return true;

		return false;
	}

	public void SkipActionAnimation() {
		if(!IsActionAnimationPlaying()) return;

		SkipReplay = true;
	}

	public bool IsReplaying() {
		return _isReplaying;
	}

	public bool IsUndoing() {
		return isUndoing;
	}

	public bool IsSurrendering() {
		return _isSurrendering;
	}

	public bool CanGoToNextGame() {
		return _nextGameReference != null && !IsMyTurn();
	}

	public bool HasNextGame() {
		return NetworkController.Instance.GetUnansweredRematchChallenge() != null;
	}
	#endregion State checks

	#region Decks and game data
	/// <summary>
	/// The caller owns the returned deck and must destroy it.
	/// </summary>
	public static Deck CreateDeckFromServerResponse(int teamID, List<Card> cards) {
		Deck deck = Deck.CreateBaseDeck(teamID);
		deck.cards.AddRange(cards);
		deck.FillHandFromDeck(true);
		return deck;
	}

	/// <summary>
	/// For the first player the team id is mapped through TeamsConfig. The temporary deck is
	/// destroyed once serialized into the hand.
	/// </summary>
	public static string CreateHandStringFromServerResponse(int teamID, List<Card> cards, bool isFirst) {
		Hand hand = new Hand();
		Deck deck = CreateDeckFromServerResponse(isFirst ? TeamsConfig.Instance.GetTeamByTeamId(teamID).Id : teamID, cards);
		hand.deck = deck.SaveToDeckDataJson();
		deck.Destroy();
		return MiniJSON.jsonEncode(hand);
	}

	public static Hand CreateHandFromServerResponse(int teamID, List<Card> cards) {
		Deck deck = Deck.CreateBaseDeck(teamID);
		deck.cards.AddRange(cards);
		deck.FillHandFromDeck(true);

		Hand hand = new Hand();
		hand.deck = deck.SaveToDeckDataJson();

		deck.Destroy();

		return hand;
	}

	/// <summary>
	/// For the player's own deck, extra cards still holding a counter are removed first, iterating
	/// backwards, so a reload does not duplicate them. Profiles with no amount or an unknown SKU
	/// are skipped, and each remaining profile adds a clone of its card carrying that amount.
	/// </summary>
	public void AddExtraCards(Deck deck, bool isOpponent) {
		NetworkController network = NetworkController.Instance;
		if(network == null || network.currentGame == null)
			return;

		var profiles = isOpponent ? network.currentGame.op_cards : network.currentGame.pp_cards;
		if(profiles == null)
			return;

		if(!isOpponent) {
			for(int i = deck.cards.Count - 1; i >= 0; i--) {
				if(deck.cards[i].IsExtra && deck.cards[i].Counter > 0) {
					deck.cards[i].destroyObject();
					deck.cards.Remove(deck.cards[i]);
				}
			}
		}

		foreach(CardProfile profile in profiles) {
			if(profile.amountValue <= 0)
				continue;

			ExtraCardConfig config = ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(profile.sku);
			if(config == null)
				continue;

			Card card = ExtraCardsConfig.Instance.GetCardByUID(config.uid);
			if(card != null) {
				card = (Instantiate(card.gameObject) as GameObject).GetComponent<Card>();
				card.Counter = profile.amountValue;
				card.deck = deck;
				deck.cards.Add(card);
			}
		}

		if(!isOpponent && HUD.Instance != null)
			HUD.Instance.RefreshCards();
	}

	/// <summary>
	/// The first player is TEAM_1 and holds deck1. keepLoadedDecks keeps only the local player's
	/// deck, which may hold local changes, while the opponent's deck is always rebuilt from server
	/// data.
	/// </summary>
	private void ProcessOnlineGame(bool keepLoadedDecks) {
		BaseUnit.ClearAllUnits();

		GameResponse game = NetworkController.Instance.currentGame;
		if(game == null) {
			SceneLoader.LoadMainMenu();
			return;
		}

		Hand myHand = MiniJsonExtensions.toObject<Hand>(game.ph);
		Hand opponentHand = MiniJsonExtensions.toObject<Hand>(game.oh);

		if(game.isFirstPlayer) {
			_currentTeam = Team.TEAM_1;
			_ownTeam = _currentTeam;

			if(NetworkController.Instance.Current.useTeamsConfig) {
				TeamId2 = TeamsConfig.Instance.GetTeamByTeamId(game.opponentTeamId).Id;
				TeamId1 = TeamsConfig.Instance.GetTeamByTeamId(game.myTeamId).Id;
			} else {
				TeamId2 = game.opponentTeamId;
				TeamId1 = game.myTeamId;
			}

			if(!keepLoadedDecks) {
				deck1 = Deck.CreateBaseDeck(TeamId1);
				deck1.LoadFromDeckDataJson(myHand.deck);
			}
			AddExtraCards(deck1, false);

			deck2 = Deck.CreateBaseDeck(TeamId2);
			deck2.LoadFromDeckDataJson(opponentHand.deck);
			AddExtraCards(deck2, true);
		} else {
			_currentTeam = Team.TEAM_2;
			_ownTeam = _currentTeam;

			if(NetworkController.Instance.Current.useTeamsConfig) {
				TeamId1 = TeamsConfig.Instance.GetTeamByTeamId(game.opponentTeamId).Id;
				TeamId2 = TeamsConfig.Instance.GetTeamByTeamId(game.myTeamId).Id;
			} else {
				TeamId1 = game.opponentTeamId;
				TeamId2 = game.myTeamId;
			}

			deck1 = Deck.CreateBaseDeck(TeamId1);
			deck1.LoadFromDeckDataJson(opponentHand.deck);
			AddExtraCards(deck1, true);

			if(!keepLoadedDecks) {
				deck2 = Deck.CreateBaseDeck(TeamId2);
				deck2.LoadFromDeckDataJson(myHand.deck);
			}
			AddExtraCards(deck2, false);
		}

		// The map comes from td when present and falls back to gd.
		if(!string.IsNullOrEmpty(game.td))
			CurrentMap = MiniJsonExtensions.toObject<Map>(game.td);
		else
			CurrentMap = MiniJsonExtensions.toObject<Map>(game.gd);

		BaseUnit.lastUID = CurrentMap.lastUID;

		if(!_isRealTimeReplay && keepLoadedDecks && CurrentMap.gridData != null)
			GridManager.Instance.Grid.Update(CurrentMap.gridData);

		// A real-time replay adds the server's counts onto the existing stat registry; otherwise
		// the registry is replaced, or emptied when no data came.
		if(!string.IsNullOrEmpty(game.ps_spawn_ids) && !_isRealTimeReplay) {
			StatsController.registeredEvents = MiniJsonExtensions.hashtableFromJson(game.ps_spawn_ids);
		} else if(!string.IsNullOrEmpty(game.ps_spawn_ids) && _isRealTimeReplay) {
			Hashtable stats = MiniJsonExtensions.hashtableFromJson(game.ps_spawn_ids);
			foreach(DictionaryEntry entry in stats) {
				if(StatsController.registeredEvents.ContainsKey(entry.Key))
					StatsController.registeredEvents[entry.Key] = (int)StatsController.registeredEvents[entry.Key] + (int)entry.Value;
				else
					StatsController.registeredEvents[entry.Key] = entry.Value;
			}
		} else {
			StatsController.registeredEvents = new Hashtable();
		}

		AchievementsController.CleanRegisteredAchievements();
	}

	/// <summary>
	/// Without saved data, an empty GameData is loaded.
	/// </summary>
	private void LoadHotSeatGameData() {
		string hsGameData = PlayerPrefsExt.GetString("HSGD", null);
		GameData gameData = new GameData();
		if(!string.IsNullOrEmpty(hsGameData))
			gameData = MiniJsonExtensions.toObject<GameData>(hsGameData);

		Load(gameData);
	}

	private void Load(GameData gameData) {
		TeamId1 = gameData.player1Team;
		TeamId2 = gameData.player2Team;
		numberCurrentTurn = gameData.turnNumber;

		deck1 = Deck.CreateBaseDeck(TeamId1);
		deck1.LoadFromDeckDataJson(gameData.myHand.deck);
		deck2 = Deck.CreateBaseDeck(TeamId2);
		deck2.LoadFromDeckDataJson(gameData.opponentHand.deck);

		CurrentMap = gameData.map;
		BaseUnit.lastUID = CurrentMap.lastUID;

		_currentTeam = gameData.isFirstPlayer ? Team.TEAM_1 : Team.TEAM_2;
		_ownTeam = CurrentTeam;
	}

	public static void SaveHotSeatGameData(GameData gameData) {
		PlayerPrefsExt.SetString("HSGD", MiniJSON.jsonEncode(gameData));
		PlayerPrefsExt.Save();
	}

	public static bool HasHotSeatGameData() {
		return PlayerPrefsExt.HasKey("HSGD");
	}
	#endregion Decks and game data

	#region Blitz
	/// <summary>
	/// Online blitz only. On the player's turn, queued actions trigger one more replay: a real-time
	/// replay that refetches everything if the opponent finished, or a replay of the player's own
	/// actions otherwise. After that the timer starts, and spent game time applies artifact damage
	/// once per turn.
	/// </summary>
	private void OnReplayFinished() {
		if(gameMode != GameMode.Online || onlineGameMode == OnlineGameMode.None) return;

		if(IsMyTurn()) {
			if(blitzReplayActions.Count > 0 && !_isMyActionsReplay) {
				if(_isOpponentTurnFinished) {
					blitzReplayActions.Clear();
					_isRealTimeReplay = true;
				} else {
					_isMyActionsReplay = true;
				}

				_replayCoroutine = StartCoroutine(ReplayTurn(new Callback(OnReplayFinished)));
				return;
			}

			blitzReplayActions.Clear();
			_isMyActionsReplay = false;
			_isOpponentTurnFinished = false;

			StartTurnTimer();

			if(GameTimeLeft == 0 && !CurrentTurn.WasArtifactDamage())
				StartCoroutine(ApplyArtifactsDamage(null));
		}
	}

	/// <summary>
	/// Resumes from the value saved in preferences when one exists. For example, a turnTime of 30
	/// with 12 saved clamps the timer from 30 down to 12.
	/// </summary>
	public void StartTurnTimer() {
		if(gameMode != GameMode.Online || onlineGameMode == OnlineGameMode.None || _isTurnTimerStarted || IsReplaying()) return;

		_isTurnTimerStarted = true;
		_isTurnTimerPaused = false;
		Messenger.Broadcast("OnTimerStarted");

		int maxTime = PlayerPrefsExt.GetInt("TurnTimerValue", -1) == -1 ? NetworkController.Instance.currentGame.turnTime : PlayerPrefsExt.GetInt("TurnTimerValue");
		TurnTimer = Mathf.Clamp(TurnTimer, 0f, (float)maxTime);
	}

	/// <summary>
	/// Subtracts real elapsed seconds unless submitting or paused. Submitting pauses the timer, and
	/// the stamp always advances so paused time is never charged later.
	/// </summary>
	private void UpdateTurnTimer() {
		if(gameMode != GameMode.Online || onlineGameMode == OnlineGameMode.None) return;

		float now = Time.realtimeSinceStartup;
		if(!IsGameSubmiting() && !IsTurnTimerPaused)
			TurnTimer -= now - _lastTimerUpdateTime;

		if(IsGameSubmiting() && !IsTurnTimerPaused)
			IsTurnTimerPaused = true;

		_lastTimerUpdateTime = now;
	}

	private void OnTurnTimeOut() {
		if(IsMyTurn() && !IsGameSubmiting() && !IsRealTimeReplaying && IsTurnTimerStarted)
			StartCoroutine(AutoSubmitTurn());
	}

	/// <summary>
	/// Each frame it skips replays and animations until the turn can be submitted.
	/// </summary>
	private IEnumerator AutoSubmitTurn() {
		if(!IsOnlineGame() || onlineGameMode != OnlineGameMode.Blitz)
			yield break;

		while(!CanPerformTurn()) {
			if(_isReplaying)
				SkipReplay = true;
			else if(IsActionAnimationPlaying())
				SkipActionAnimation();

			yield return null;
		}

		Messenger.Broadcast("OnBeforeBlitzAutosubmit");
		PerformTurn();
	}

	/// <summary>
	/// If the game finished on this same turn, the turn is reverted. Otherwise the local turn is
	/// undone and the server winner shown.
	/// </summary>
	private void OnTurnSubmitedForGameFinishedListener() {
		if(NetworkController.Instance.currentGame.ct == _localGameData.turnNumber && NetworkController.Instance.Current.isFinished) {
			RequestRevertTurn();
		} else {
			_isSurrendering = false;
			isUndoing = true;
			undoActions.Peek().UndoAll();
			isUndoing = false;

			int winner = NetworkController.Instance.currentGame.winner;
			if(winner > 0) {
				CurrentGameState = GameState.Won;
				OnWinEffect();
			} else if(winner < 0) {
				CurrentGameState = GameState.Lost;
				OnLossEffect();
			}
		}
	}

	/// <summary>
	/// During a replay only a skip is requested, and OnReplayFinished applies the damage
	/// afterwards.
	/// </summary>
	private void OnGameTimeOut(Callback callback) {
		if(IsMyTurn() && !CurrentTurn.WasArtifactDamage()) {
			if(IsActionAnimationPlaying())
				SkipReplay = true;

			if(IsReplaying()) {
				SkipReplay = true;
				return;
			}

			StartCoroutine(ApplyArtifactsDamage(callback));
		}
	}

	/// <summary>
	/// Waits for any fast-forward to end, pauses the timer, then runs the damage action and calls
	/// the callback once it has executed.
	/// </summary>
	private IEnumerator ApplyArtifactsDamage(Callback callback) {
		while(SkipReplay)
			yield return null;

		IsTurnTimerPaused = true;

		ArtifactsDamagingAction damagingAction = new ArtifactsDamagingAction();
		damagingAction.onExecuted += delegate(GameAction action) {
			if(callback != null)
				callback();
		};
		PerformAction(damagingAction).Execute();
	}

	/// <summary>
	/// Sends only the newest action, using the action count as the move number.
	/// </summary>
	private void SendLastBlitzMove() {
		List<GameActionData> actionsData = CurrentTurn.GetActionsDataForSendingToServer();
		if(actionsData.Count > 0) {
			Request request = NetworkController.Instance.CreateRequest();
			request.Reset();
			request.SetField("turnNumber", NetworkController.Instance.currentGame.mn);
			request.SetField("moveNumber", actionsData.Count);
			request.SetField("moveData", actionsData[actionsData.Count - 1].ToJsonString());
			request.SetField("gameId", NetworkController.Instance.Current.gameId);
			NetworkController.Instance.SM_YourMove(request);
		}
	}

	private void OnActionExecuting(GameAction action) {
		if(IsOnlineGame() && onlineGameMode == OnlineGameMode.Blitz && IsMyTurn() && !IsReplaying() && !(action is PerTurnAction))
			SendLastBlitzMove();
	}

	/// <summary>
	/// Accepts only the next consecutive move number, or a move whose action UID is 4; any gap
	/// triggers a full refetch.
	/// </summary>
	private void OnBlitzMoveListener(MoveBlitzResponce response) {
		if(_isMyActionsReplay || !IsRealTimeReplaying) return;

		if(response.mn - _lastKnownActionsCount == 1 || response.mv.UID == 4) {
			_lastKnownActionsCount = response.mn;
			blitzReplayActions.Add(response.mv);
		} else {
			Debug.LogWarning("something wrong with actions");
			NetworkController.Instance.OnTurnReady(new Callback(RequestBlitzMoves));
		}
	}

	/// <summary>
	/// The popup follows the tile, and its confirm replays the same click with confirmation set.
	/// </summary>
	private void ShowAcceptMovePopup(Tile tile) {
		HideAcceptMovePopup();
		_acceptMovePopupInstance = (GameObject)Instantiate(acceptMovePopup);
		_acceptMovePopupInstance.AddComponent<UIFollow2>().target = GridManager.Instance.FindTileBehaviour(tile).transform;
		_acceptMovePopupInstance.GetComponent<UIFollow2>().NeedZoom = true;
		EventDelegate.Add(_acceptMovePopupInstance.GetComponent<MoveAcceptPopup>().triger.onClick, new EventDelegate.Callback(delegate() {
			isMoveConfirmed = true;
			OnTileClickListener(tile);
			HideAcceptMovePopup();
		}));
	}

	private void ShowAcceptMovePopup(GameObject parent, Callback callback) {
		HideAcceptMovePopup();
		_acceptMovePopupInstance = (GameObject)Instantiate(acceptMovePopup);
		_acceptMovePopupInstance.transform.parent = parent.transform;
		_acceptMovePopupInstance.transform.localPosition = Vector3.zero;
		EventDelegate.Add(_acceptMovePopupInstance.GetComponent<MoveAcceptPopup>().triger.onClick, new EventDelegate.Callback(delegate() {
			isMoveConfirmed = true;
			if(callback != null)
				callback();
			HideAcceptMovePopup();
		}));
	}

	private void HideAcceptMovePopup() {
		if(_acceptMovePopupInstance != null)
			Destroy(_acceptMovePopupInstance);
	}

	/// <summary>
	/// Appends only actions not yet known. For example, last known 3, actionNum 5 and 5 actions
	/// start at index 3 and add indices 3 and 4. When the array length differs from actionNum, the
	/// copy starts one earlier.
	/// </summary>
	private void OnBlitzChecked(GameResponse response) {
		_isBlitzChecked = true;
		_isWaitingBlitzMoves = false;

		if(_lastKnownActionsCount == response.actionNum) return;

		GameActionData[] actionsData = response.As;
		if(actionsData == null || actionsData.Length == 0) return;

		int startIndex = response.actionNum == actionsData.Length ? _lastKnownActionsCount : _lastKnownActionsCount - 1;
		for(int i = startIndex; i < actionsData.Length; i++)
			blitzReplayActions.Add(actionsData[i]);

		_lastKnownActionsCount = response.actionNum;
	}
	#endregion Blitz

	#region Daily quests
	/// <summary>
	/// An open completed-quests popup is refreshed instead of creating a second one.
	/// </summary>
	private void OnCompleatedDailyQuestsLoaded() {
		if(CompleatedDailyQuestsContainer.Shared.quests.Count == 0 || SceneLoader.Instance.IsLoading) return;

		if(_compleatedDailyQuestsPopupInstance != null && _compleatedDailyQuestsPopupInstance.activeInHierarchy) {
			_compleatedDailyQuestsPopupInstance.GetComponent<DailyQuestsCompletedPopup>().Init(CompleatedDailyQuestsContainer.Shared.quests);
			return;
		}

		_compleatedDailyQuestsPopupInstance = (GameObject)Instantiate(dailyQuestsCompleatedPopup);
		_compleatedDailyQuestsPopupInstance.transform.parent = gameObject.transform;
		_compleatedDailyQuestsPopupInstance.GetComponent<DailyQuestsCompletedPopup>().Init(CompleatedDailyQuestsContainer.Shared.quests);
	}

	/// <summary>
	/// The popup opens only if at least one quest is unfinished.
	/// </summary>
	private void OnDailyQuestsLoaded(DailyQuestsResponse response) {
		int questCount = 0;
		foreach(DailyQuest quest in response.dailyQuests) {
			if(quest.progress < quest.goal)
				questCount++;
		}
		if(questCount == 0) return;

		GameObject dailyQuestsPopupInstance = (GameObject)Instantiate(dailyQuestsPopup);
		dailyQuestsPopupInstance.GetComponentInChildren<DailyQuestsPopup>().OnDataSetuped(response);
		PopupStack.Instance.OpenPopup(dailyQuestsPopupInstance);
	}
	#endregion Daily quests

	/// <summary>
	/// Per-challenge hint progress serialized under the keys id, c and b. A hintsNum of -1 marks a
	/// challenge whose first hint level has not been reached yet.
	/// </summary>
	public class HintsInfo : JsonInterface
	{
		public int challangeUID;
		public int lessonPlayed;
		public int hintsNum;

		public HintsInfo()
		{
			challangeUID = 0;
			lessonPlayed = 0;
			hintsNum = 0;
		}

		public HintsInfo(int challangeUID, int count, int hintsNum)
		{
			this.challangeUID = challangeUID;
			this.lessonPlayed = count;
			this.hintsNum = hintsNum;
		}

		public override void FromJson(Hashtable json)
		{
			if (json.Contains("id"))
				challangeUID = (int)(json["id"]);
			if (json.Contains("c"))
				lessonPlayed = (int)(json["c"]);
			if (json.Contains("b"))
				hintsNum = (int)(json["b"]);
		}

		public override void ToJsonObject(Hashtable json)
		{
			json["id"] = challangeUID;
			json["c"] = lessonPlayed;
			json["b"] = hintsNum;
		}
	}

	/// <summary>
	/// Passed to AchievementsController.RegisterVictory; None means no victory to register.
	/// </summary>
	public enum VictoryType
	{
		None = 0,
		Elimination = 21,
		Desecration = 22
	}
}
