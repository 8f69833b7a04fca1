using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class HUD : MonoBehaviour {
	/// <summary>
	/// Kept const, so it is compiled into every use site.
	/// </summary>
	public const int submitVictoryLifetime = 6;
	[HideInInspector]
	public int maxUndoCount = 6;
	public int minCountCardWhenDeckNotEmpty = 3;

	public GameObject cardsPanel;
	public Vector3 cardOffset;
	public UILabel team1Label;
	public UILabel team2Label;
	public UITexture avatar1;
	public UITexture avatar2;
	public UISlider team1HealthBar;
	public UISlider team2HealthBar;
	public Indicator indicator1;
	public Indicator indicator2;
	public SlidingPopup pausePopup;
	public GameObject undoButton;
	public UILabel cardsCounterLabel;
	public GameObject cardBack;
	public GameObject[] slots;
	public GameObject deck;
	public GameObject slotsObject;
	public GameObject popupBasePrefab;
	public GameObject contentPrefab;
	public UIButton buttonSubmit;

	static HUD instance = null;
	private static bool wasInitialized = false;
	GameObject prefabChoice;
	public GameObject playerLabel;

	public GameObject cardSwappedPopupPrefab;
	public GameObject cardExtraUsingPopupPrefab;
	public GameObject skipPopup;
	public GameObject yourTurnSplash;

	CardSwappedController cardSwappedController;

	private BetterList<GameObject> cardSlots = new BetterList<GameObject>();
	private List<Transform> opponentHandSlots = new List<Transform> ();
	/// <summary>
	/// A value of -1 means no opponent hand slot has been chosen yet.
	/// </summary>
	private int availableOpponentHandSlotIndex = -1;

	public AudioClip cardDealSound;
	public AudioClip gongSound;
	public AudioClip timerSound;
	public AudioClip timerBeepSound;
	public AudioClip buttonGeneral;
	GameObject turnStartSound;
	/// <summary>
	/// This queue is static, so queued undo actions outlive this HUD instance and are shared across
	/// matches unless they are cleared.
	/// </summary>
	private static Queue<Callback<string>> replayAnimationQueue = new Queue<Callback<string>>();
	private Queue<int> selectionQueue = new Queue<int>();

	public GameObject BlackScreen;

	public GameObject speechBoard;

	public GameObject undoPointer;
	public GameObject helpPointer;
	public GameObject submitPointer;
	public GameObject switcherPointer;

	public GameObject trophiesPopup = null;
	public GameObject gameoverPopup = null;
	public GameObject oneTrophyPopup = null;
	public GameObject gameStateLabel;
	public GameObject team1HelthPointer;
	public GameObject team2HelthPointer;
	public GameObject submitContainer;

	public UILabel replayLabel;

	public bool IsExtraPanelActivated {
		get { return extraPanelActivated; }
	}

	public static HUD Instance {
		get { return instance; }
	}

	public Carousel carousel;
	private BetterList<GameObject> extraCards = new BetterList<GameObject>();
	/// <summary>
	/// The first extra card goes in slot index 11.
	/// </summary>
	private int extraCardsSlotIndex = 11;
	public GameObject extraCardPrefab;
	public UILabel extraCardBlocker;

	public GameObject chatButton;
	public GameObject helpButton;

	public UISprite reinforcment1Button;
	public UISprite reinforcment2Button;

	public TextAsset spyglassReinforsmentHelp;
	public TextAsset userReinforsmentHelp;

	public GameObject confirmRevers;

	/// <summary>
	/// Setting this property also refreshes both indicators. Assign it whenever the opponent
	/// changes so the HUD stays in step, not just the backing field.
	/// </summary>
	public PreferencesResponse CurrentOpponentData {
		get { return currentOpponentData; }
		// The value must not be null, because koth is read from it straight away.
		set {
			currentOpponentData = value;
            // Player numbering is swapped when the current game has isInvertPlayers set, so the
            // opponent's flag goes on indicator2 instead of indicator1. The other indicator is
            // always reset to 0. A koth value of 2 shows 1, and any other value shows 0.
            if (NetworkController.Instance.currentGame != null && NetworkController.Instance.currentGame.isInvertPlayers) {
                indicator1.LablelValue = 0;
                indicator2.LablelValue = (currentOpponentData.koth == 2) ? 1 : 0;
			} else { 
                indicator2.LablelValue = 0;
                indicator1.LablelValue = (currentOpponentData.koth == 2) ? 1 : 0;
            }
		}
	}

	private PreferencesResponse currentOpponentData;
	/// <summary>
	/// A value of -1 means no extra card is selected.
	/// </summary>
	private int currentExtraCardIndex = -1;
	private float extraCardsListLocalY;
	private float slotsObjectLocalY;
	private float carouselLocalY;
	[HideInInspector]
	public bool IgnoreSkip = false;
	private bool extraPanelActivated = false;
	private bool cardsPanelDown = false;

	public DecksSwitcher switcher;
	public GameObject switcherButton;

	public UILabel labelBlitzTimer;
	public GameObject TimerLeft;
	public GameObject TimerRight;
	public GameObject ClockLeft;
	public GameObject ClockRight;
	public UISprite currentTeamColorSprite;
	public VersusIconsSwitcher versusIconsSwitcher;
	public GameObject SpinnerWaitingBlitz;

	public GameObject victoryScreen = null;
	public GameObject victoryScreenChallenges = null;

	public SlidingPopupForStack slidingPopup = null;

	public GameObject ReplayCameraSprite;
	public GameObject inGameCameraObj = null;

	public GameObject newVersionAvailablePopup = null;

	private GameObject emoAlertObj;

	private float distFromLeftToRightCards;

    public GameObject opponentHandBlitz;

    public GameObject cardBackPrefab;

    public DecksSwitcher opponentDecksSwitcher;
	public GameObject opponentExtraCardsPanel;
    public Carousel opponentExtraCarousel;
    public int clicked = 0;
	private bool isOpponentExtraCardSelected = false;

    public AudioClip opponentSelectCardSound;
	public AudioClip opponentDeselectCardSound;
	public AudioClip opponentUseCardSound;
	private bool needToShowOpponentCards = false;
	private bool needToPlayCardAnimationOnOpponentSide = false;
	private bool isOpponentDeselectedCardInOwnQueqe = false;
	private Texture tutorialDefaultTexture = null;
	private bool deckShowen = false;

	void Awake () {
		team1HelthPointer.SetActive (false);
		team2HelthPointer.SetActive (false);
		// The static instance is published before the prefabs, slots and sounds are built.
		// Anything that reaches HUD.Instance during that setup will see a HUD that is only partly
		// initialised.
		instance = this;
		// load prefabs
		InitiatePrefabs ();
		BlackScreen.SetActive (false);
		// The pause popup is optional. Its open and close callbacks are wired only when it is
		// assigned.
		if (pausePopup != null) {
			pausePopup.Opening=HideGameInterface;
			pausePopup.Closed = ShowGameInterface;
		}
		InitiateReinforsmentButtons ();
		InitSlots ();
		InitializeTurnSounds();

		// set texture for tutorial panel
		if (GameController.gameMode == GameMode.Tutorial) {
			UITexture theTexture = speechBoard.GetComponentInChildren<UITexture> ();
			Challenge challenge = ChallengesConfigCacheManager.Instance.GetChallengeByUID (GameController.MapUID);
			// Falls back to the cyclops tutorial image when the challenge is unknown or has no
			// image name. The loaded texture is kept in a field so OnDestroy can unload it.
			tutorialDefaultTexture = (ResourcesHelper.Load ((challenge != null && !string.IsNullOrEmpty (challenge.image)) ? challenge.image : "HUD/TutorialsChallenges/cyclops_tutorial", typeof(Texture)) as Texture);
			theTexture.mainTexture = tutorialDefaultTexture;
			// The widget takes the texture's native size, so the art is not stretched to a
			// previous layout. This throws if the load returned null.
			theTexture.height = tutorialDefaultTexture.height;
			theTexture.width = tutorialDefaultTexture.width;
		}

        if (inGameCameraObj == null)
        {
            // Only used when nothing was wired in the inspector. It takes the camera that renders
            // layer 0.
            inGameCameraObj = NGUITools.FindCameraForLayer(0).gameObject;
        }

        // Each direct child of the blitz opponent hand becomes a slot, in hierarchy order.
        // Reordering those children changes which slot each opponent card lands in.
        if(opponentHandBlitz != null)
        {
			for (int i = 0; i < opponentHandBlitz.transform.childCount; i++)
			{
				opponentHandSlots.Add(opponentHandBlitz.transform.GetChild(i));
			}
        }
	}

	void Start () {
		// This runs in Start rather than Awake so the GameController teams are set. Each switcher
		// gets the team suffix for its own side.
		switcher.ResetSwitch(TeamsConfig.Instance.getSuffixForTeam(TeamHelper.TeamToShortStringNotation(GameController.Instance.OwnTeam)));
		opponentDecksSwitcher.ResetSwitch(TeamsConfig.Instance.getSuffixForTeam(TeamHelper.TeamToShortStringNotation(GameController.Instance.OpponentsTeam)));
		currentTeamColorSprite.color = TeamHelper.GetTeamColor (GameController.Instance.OwnTeam);

		DeselectShowCard(false, false);
		// The resting Y positions are recorded once. They are read later, so they must be taken
		// before any panel is moved down.
		slotsObjectLocalY = slotsObject.transform.localPosition.y;
		// This is the carousel's grandparent, not the carousel itself. Changing the hierarchy
		// depth breaks this reference.
		carouselLocalY = carousel.transform.parent.parent.localPosition.y;

		// Resuming an interrupted live match first resumes the turn by the game's id, then
		// reconnects.
		if (GameController.WasResumed()) {
			NetworkController.Instance.PlayTurnResume(NetworkController.Instance.currentID, false);
			NetworkController.Instance.PlayReconnect (null);
		}
		// Challenge and Tutorial matches are passed false, and every other mode is passed true.
		if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial) {
			UpdateReinforcementButtons (false);
		} else {
			UpdateReinforcementButtons (true);
		}
	}

	/// <summary>
	/// Subscriptions follow the component's enabled state. Each listener added here must have a
	/// matching remove in OnDisable with the same name and signature, or a disabled or destroyed
	/// HUD keeps receiving events.
	/// </summary>
	void OnEnable () {
		Messenger.AddListener ("OnTurnStart", OnTurnStart);
		Messenger.AddListener ("OnTurnStart", OnRoundChanged);
		Messenger.AddListener ("OnCardsInHandChanged", OnCardsInHandChanged);
		Messenger.AddListener ("OnCardsInDeckChanged", UpdateCardsCounter);
		Messenger.AddListener<Card,Tile> ("OnCardUsed", OnCardUsed);
		Messenger.AddListener ("OnUndoCard", OnUndoCard);
		Messenger.AddListener ("OnTurnSubmiting", OnTurnSubmiting);
		Messenger.AddListener ("OnShowPopup", OnShowPopup);
		Messenger.AddListener<BaseUnit> ("OnUnitHealthChanged", OnUnitHealthChanged);
		Messenger.AddListener ("OnMapLoaded", OnMapLoaded);
		Messenger.AddListener ("OnHudUpdate", OnHudUpdate);
		Messenger.AddListener<GameSubmitState.SubmitStatus> ("OnTurnSubmited", OnTurnSubmited);
		Messenger.AddListener<GameState> ("OnGameStateChanged", OnGameOver);
		Messenger.AddListener ("OnShowUnitInfo", ShowInfoPopup);
		Messenger.AddListener ("OnBtnResignClick", SoftResign);
        Messenger.AddListener("SM_OnBtnReplayClick", SM_OnBtnReplayClick);
        Messenger.AddListener("OnHideCards", OnHideCards);
		Messenger.AddListener("OnHideDeck", DeckOff);
		Messenger.AddListener<Callback> ("OnTrophiesEarned", ShowTrophies);
		Messenger.AddListener<Callback> ("OnGameFinished", ShowVictoryScreen);
		Messenger.AddListener ("ShowGameStateLabel", ShowGameStateLabel);
		Messenger.AddListener ("HideGameStateLabel", HideGameStateLabel);
		Messenger.AddListener<GameResponse> ("OnUpdatedAchivments", this.ShowTrophies);
        Messenger.AddListener("SM_Exit", SM_Exit);
        Messenger.AddListener("OnShowExtraCardsPanel", ShowHideLockedCards);
        Messenger.AddListener("OnShowCardsPanel", ShowHideUnlockedCards);
		Messenger.AddListener<PreferencesResponse> ("OnShowPlayerProfile", SetOpponentData);
		Messenger.AddListener<int> ("OnBlitzTimerChanged", UpdateBlitzTimer);
		Messenger.AddListener ("OnBeforeBlitzAutosubmit", StopCountdown);
		Messenger.AddListener ("OnTimerStarted", OnTimerStarted);
		Messenger.AddListener ("OnEnterGame", OnEnterGame);
		Messenger.AddListener<bool> ("OnTimerPaused", UpdateClock);
		Messenger.AddListener ("OnOpponentStartWatchingReplay", ShowBlitzTimerForSpectator);
		Messenger.AddListener<int> ("OnOpponentActionMade", OnOpponentActionMade);
		Messenger.AddListener ("ShowNewVersionAvailablePopup", ShowNewVersionAvailable);
		Messenger.AddListener<PreferencesResponse[]> ("OnFriendsList", OnFriendsList);

		Messenger.AddListener<int> ("OnOpponentSelectCard", UpdateUISelectedCell);
		Messenger.AddListener<float> ("OnOpponentSelectExtraCard", opponentExtraCarousel_OnCardSelected);
		Messenger.AddListener("OnShowOpponentExtraCardsPanel", ShowOpponentExtra);
		Messenger.AddListener("OnShowOpponentCardsPanel", OnShowOpponentCardsPanel);
		Messenger.AddListener<int> ("OnOpponentDeSelectCard", DeselectCard);
		Messenger.AddListener<int> ("OnOpponentUseCard", EnqueueOpponentUsingCard);
		// The swap event reuses the use-card handler, so a swap is shown the same way as a use.
		Messenger.AddListener<int> ("OnOpponentSwapCard", EnqueueOpponentUsingCard);
		Messenger.AddListener("OnOpponentDeSelectExtraCard", OpponentExtraCarousel_OnCardDeselected);
		Messenger.AddListener("OnOpponentPressRightCarousel", OnClickOpponentRightScroll);
		Messenger.AddListener("OnOpponentPressLeftCarousel", OnClickOpponentLeftScroll);
		Messenger.AddListener("OnOpponentReleaseLeftCarousel", OnLeftButtonExtra);
		Messenger.AddListener("OnOpponentReleaseRightCarousel", OnRightButtonExtra);
		Messenger.AddListener("OnOpponentUseCardEvent", OnOpponentUseCardEvent);
		Messenger.AddListener("OnOpponentUseExtraCardEvent", DeselectOpponentUsingCard);

		Messenger.AddListener ("OnOpponentSubmitingTurn", OnOpponentSubmittedTurn);
		Messenger.AddListener ("OnOpponentTurnStarted", OpponentTurnStarted);

		// These overlays are hidden every time the HUD is re-enabled, not only on the first
		// enable.
		playerLabel.SetActive (false);
		speechBoard.SetActive (false);
		gameStateLabel.SetActive (false);

}

    /// <summary>
    /// This mirrors OnEnable one for one. Removal order is not significant.
    /// </summary>
    void OnDisable () {
		Messenger.RemoveListener ("OnTurnStart", OnTurnStart);
		Messenger.RemoveListener ("OnTurnStart", OnRoundChanged);
		Messenger.RemoveListener ("OnCardsInHandChanged", OnCardsInHandChanged);
		Messenger.RemoveListener<Card,Tile> ("OnCardUsed", OnCardUsed);
		Messenger.RemoveListener ("OnUndoCard", OnUndoCard);
		Messenger.RemoveListener ("OnTurnSubmiting", OnTurnSubmiting);
		Messenger.RemoveListener ("OnCardsInDeckChanged", UpdateCardsCounter);
		Messenger.RemoveListener ("OnShowPopup", OnShowPopup);
		Messenger.RemoveListener<BaseUnit> ("OnUnitHealthChanged", OnUnitHealthChanged);
		Messenger.RemoveListener ("OnMapLoaded", OnMapLoaded);
		Messenger.RemoveListener ("OnHudUpdate", OnHudUpdate);
		Messenger.RemoveListener<GameSubmitState.SubmitStatus> ("OnTurnSubmited", OnTurnSubmited);
		Messenger.RemoveListener<GameState> ("OnGameStateChanged", OnGameOver);
		Messenger.RemoveListener ("OnShowUnitInfo", ShowInfoPopup);
		Messenger.RemoveListener ("OnBtnResignClick", SoftResign);
        Messenger.RemoveListener("SM_OnBtnReplayClick", SM_OnBtnReplayClick);
        Messenger.RemoveListener("OnHideCards", OnHideCards);
		Messenger.RemoveListener("OnHideDeck", DeckOff);
		Messenger.RemoveListener<Callback> ("OnTrophiesEarned", ShowTrophies);
		Messenger.RemoveListener<Callback> ("OnGameFinished", ShowVictoryScreen);
		Messenger.RemoveListener ("ShowGameStateLabel", ShowGameStateLabel);
		Messenger.RemoveListener ("HideGameStateLabel", HideGameStateLabel);
		Messenger.RemoveListener<GameResponse> ("OnUpdatedAchivments", this.ShowTrophies);
        Messenger.RemoveListener("SM_Exit", SM_Exit);
        Messenger.RemoveListener("OnShowExtraCardsPanel", ShowHideLockedCards);
        Messenger.RemoveListener("OnShowCardsPanel", ShowHideUnlockedCards);
		Messenger.RemoveListener<PreferencesResponse> ("OnShowPlayerProfile", SetOpponentData);
		Messenger.RemoveListener<int> ("OnBlitzTimerChanged", UpdateBlitzTimer);
		Messenger.RemoveListener ("OnBeforeBlitzAutosubmit", StopCountdown);
		Messenger.RemoveListener ("OnTimerStarted", OnTimerStarted);
		Messenger.RemoveListener ("OnEnterGame", OnEnterGame);
		Messenger.RemoveListener<bool> ("OnTimerPaused", UpdateClock);
		Messenger.RemoveListener ("OnOpponentStartWatchingReplay", ShowBlitzTimerForSpectator);
		Messenger.RemoveListener<int> ("OnOpponentActionMade", OnOpponentActionMade);
		Messenger.RemoveListener ("ShowNewVersionAvailablePopup", ShowNewVersionAvailable);
		Messenger.RemoveListener<PreferencesResponse[]> ("OnFriendsList", OnFriendsList);

		Messenger.RemoveListener<int> ("OnOpponentSelectCard", UpdateUISelectedCell);
		Messenger.RemoveListener<float> ("OnOpponentSelectExtraCard", opponentExtraCarousel_OnCardSelected);
		Messenger.RemoveListener("OnShowOpponentExtraCardsPanel", ShowOpponentExtra);
		Messenger.RemoveListener("OnShowOpponentCardsPanel", OnShowOpponentCardsPanel);
		Messenger.RemoveListener<int> ("OnOpponentDeSelectCard", DeselectCard);
		Messenger.RemoveListener<int> ("OnOpponentUseCard", EnqueueOpponentUsingCard);
		Messenger.RemoveListener<int> ("OnOpponentSwapCard", EnqueueOpponentUsingCard);
		Messenger.RemoveListener("OnOpponentDeSelectExtraCard", OpponentExtraCarousel_OnCardDeselected);
		Messenger.RemoveListener("OnOpponentPressRightCarousel", OnClickOpponentRightScroll);
		Messenger.RemoveListener("OnOpponentPressLeftCarousel", OnClickOpponentLeftScroll);
		Messenger.RemoveListener("OnOpponentReleaseLeftCarousel", OnLeftButtonExtra);
		Messenger.RemoveListener("OnOpponentReleaseRightCarousel", OnRightButtonExtra);
		Messenger.RemoveListener("OnOpponentUseCardEvent", OnOpponentUseCardEvent);
		Messenger.RemoveListener("OnOpponentUseExtraCardEvent", DeselectOpponentUsingCard);

		Messenger.RemoveListener ("OnOpponentSubmitingTurn", OnOpponentSubmittedTurn);
		Messenger.RemoveListener ("OnOpponentTurnStarted", OpponentTurnStarted);

		// The turn timer is stopped along with the listeners, so it cannot tick while the HUD is
		// disabled.
		RemoveTurnTimer ();
	}

	void OnDestroy () {
		// Both textures are unloaded here. tutorialDefaultTexture stays null outside tutorial
		// mode, and the popup texture is released even when no popup was shown.
		ResourcesHelper.Unload (tutorialDefaultTexture);
		ResourcesHelper.Unload (TutorialasChallengesPopup.texture);
		// Instance is cleared on destroy, so callers of HUD.Instance must handle null once the
		// scene is gone.
		instance = null;
	}
	#region State the other parts use

	/// <summary>The turn banner of the replay animation (one at a time).</summary>
	GameObject replayTurnBanner;
	/// <summary>True while the opponent's blitz hand is shown.</summary>
	bool opponentHandShown = false;
	/// <summary>True while the opponent's extra-card panel is shown.</summary>
	bool opponentExtraShown = false;
	/// <summary>Time (since level load) of the last tap on submit.</summary>
	float lastSubmitTapTime = -1f;
	/// <summary>True while taunts run on the opponent's timer balloon (it then shows no "Thinking").</summary>
	bool tauntsRunning = false;
	/// <summary>True once the clocks are set up for a spectator (ShowBlitzTimerForSpectator).</summary>
	bool spectatorClockShown = false;
	/// <summary>The looping warning sound of the last seconds of a blitz turn, null when none plays.</summary>
	GameObject timerLoopSound;
	/// <summary>Seconds left in a blitz turn when the warning sound starts.</summary>
	int timerWarningSeconds = 10;
	/// <summary>The new-version notice, while it is shown.</summary>
	GameObject newVersionPopupInstance;
	/// <summary>True while the Steam exit confirmation is open.</summary>
	bool steamExitConfirmOpen = false;
	/// <summary>Index of the last taunt shown, -1 before the first.</summary>
	int lastTauntIndex = -1;

	bool IsForYourTurnSplash = false;
	/// <summary>Set when the opponent's extra-card counters no longer match its carousel.</summary>
	bool opponentDiffDecksCounters = false;
	/// <summary>The extra-card views built for the current round (destroyed when the round's extras are refreshed).</summary>
	List<GameObject> PreviousExtraRoundItems = new List<GameObject>();
	List<GameObject> OpponentPreviousExtraRoundItems = new List<GameObject>();
	static List<UICamera> lockedCameras = new List<UICamera>();
	#endregion

	#region Replay animation steps (queued by HUD.ReplayAnimation)
	/// <summary>
	/// First step of a replay: the "Replay" label, then the next step.
	/// </summary>
	void SM_LabelShowAnimation (string message) {
		ShowReplayLabel ();
		gameObject.SendMessage (message, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Right-to-left languages: the turn caption goes on the replay label instead of the sliding banner.
	/// </summary>
	void SetSpriteRightButtonExtra (string key, bool show) {
		if (replayLabel == null)
			return;
		replayLabel.text = Localization.Get (key);
		replayLabel.gameObject.SetActive (show);
	}

	/// <summary>
	/// Shows the caption for as long as the banner would slide, then hides it and sends message.
	/// </summary>
	IEnumerator RightExtraButtonFire (string message) {
		if (replayLabel != null)
			replayLabel.gameObject.SetActive (true);
		yield return new WaitForSeconds (1.5f);
		if (replayLabel != null)
			replayLabel.gameObject.SetActive (false);
		if (!string.IsNullOrEmpty (message))
			gameObject.SendMessage (message, SendMessageOptions.DontRequireReceiver);
	}
	#endregion

	#region Set-up called from Awake and Start
	void InitiatePrefabs () {
		// The skip balloon and the your-turn splash start hidden; PopUpSkipPopup and
		// PopUpYourTurnSplash scale them in.
		if (skipPopup != null)
			skipPopup.transform.localScale = Vector3.zero;
		if (yourTurnSplash != null)
			yourTurnSplash.transform.localScale = Vector3.zero;
	}

	void InitiateReinforsmentButtons () {
		// Nothing to set up before Start: OnOfflineMode shows or hides the buttons once the game mode is
		// known (UpdateReinforcementButtons reaches their ControllInfo, which an inactive parent would hide).
	}

	void InitializeTurnSounds () {
		turnStartSound = null;
		timerLoopSound = null;
	}

	/// <summary>
	/// Lowers the selected card of the hand back into its slot.
	/// </summary>
	void DeselectShowCard (bool animated, bool playSound) {
		currentExtraCardIndex = -1;
		Card card = GameController.Instance.SelectedCard;
		if (card != null && card.viewObj != null)
			TweenPosition.Begin (card.viewObj, animated ? 0.05f : 0f, Vector3.zero);
		if (playSound && opponentDeselectCardSound != null)
			PlaySoundFX (opponentDeselectCardSound);
	}

	void RemoveTurnTimer () {
		StopTaunt ();
		StopSoundCountdown ();
		StopGameCountdown ();
	}
	#endregion

	#region Message handlers (OnEnable)
	void OnMapLoaded () {
		SetupLabels ();
		SetupAvatars ();
		UpdateVictoryCounter (Team.TEAM_1, VictoryUnit.CountAlive (Team.TEAM_1));
		UpdateVictoryCounter (Team.TEAM_2, VictoryUnit.CountAlive (Team.TEAM_2));
		UpdateTeamHealthBar (Team.TEAM_1);
		UpdateTeamHealthBar (Team.TEAM_2);
		UpdateReplayControlsVisibility ();
	}

	void OnEnterGame () {
		SetupLabels ();
		SetupAvatars ();
	}

	void OnHudUpdate () {
		OnMapLoaded ();
		UpdateCardsCounter ();
	}

	/// <summary>
	/// A new turn: the hand of the team now playing is dealt into the free slots.
	/// </summary>
	void OnTurnStart () {
		IgnoreSkip = false;
		InitTurnOrderAndDisplay ();
		IM_RefreshSlots (true);
		CheckDeckOnEmpty ();
		UpdateReplayControlsVisibility ();
	}

	void OnCardsInHandChanged () {
		IM_RefreshSlots (true);
	}

	/// <summary>
	/// A played card leaves the hand: its view goes and its slot is free again.
	/// </summary>
	void OnCardUsed (Card card, Tile tile) {
		card.FinishCardViewAnimation ();
		if (card.viewObj == null)
			card.slot = null;
		OnCardExpired (card, tile);
		UpdateCardsCounter ();
	}

	/// <summary>
	/// An undo may bring cards back to the hand; their views are built again.
	/// </summary>
	void OnUndoCard () {
		IM_RefreshSlots (false);
	}

	/// <summary>
	/// The turn is being sent: the hand is cleared (hot seat: the black screen hides it) and the
	/// countdowns stop.
	/// </summary>
	void OnTurnSubmiting () {
		RemoveTurnTimer ();
		ScaleDownSubmitButton ();
		DeselectShowCard (false, false);
		PutCardInTheStaic ();
	}

	/// <summary>
	/// Another popup opens: the pause popup closes.
	/// </summary>
	void OnShowPopup () {
		if (pausePopup != null && pausePopup.isOpened)
			SM_HidePausePopup ();
	}

	void OnUnitHealthChanged (BaseUnit unit) {
		UpdateTeamHealthBar (unit.team);
		if (unit.CurrentHealth <= 0)
			ShowInfoPopupOnDeath (unit);
	}

	void OnHideCards () {
		MoveDeckOut (null);
	}

	void OnTimerStarted () {
		ShowBlitzTimer (true, false);
		UpdateTimerValue ();
	}

	/// <summary>
	/// An opponent's move arrived: it is no longer thinking, so the taunts stop.
	/// </summary>
	void OnOpponentActionMade (int actionsCount) {
		tauntsRunning = false;
		StopTaunt ();
		UpdateTimerValue ();
	}

	/// <summary>
	/// The friends list arrived: the opponent's entry in it (same uid) becomes the opponent data,
	/// so the user-info popup shows the friendship.
	/// </summary>
	void OnFriendsList (PreferencesResponse[] friends) {
		if (friends == null || currentOpponentData == null)
			return;
		foreach (PreferencesResponse friend in friends) {
			if (friend != null && friend.Id == currentOpponentData.Id)
				CurrentOpponentData = friend;
		}
	}

	void OnShowOpponentCardsPanel () {
		ShowOpponentHand (null);
	}

	void OnOpponentSubmittedTurn () {
		StopTaunt ();
		HideOpponentHand ();
		HideOpponentExtra ();
	}

	// The handlers below hand the message to the method in HUD's other parts that does the work.
	/// <summary>
	/// A failed submit gives the turn back: the hand cleared in OnTurnSubmiting is shown again.
	/// </summary>
	void OnTurnSubmited (GameSubmitState.SubmitStatus status) {
		if (status != GameSubmitState.SubmitStatus.Success)
			IM_RefreshSlots (false);
		OnSendOperationComplete (status);
	}

	// The opponent's live (blitz) moves.
	void OpponentTurnStarted () { ShowRealTimeReplayAnimation (); }
	#endregion

	#region Hand, slots and counters
	/// <summary>
	/// Rebuilds the free-slot list and the views of the cards in hand (animated: dealt from the deck).
	/// </summary>
	void IM_RefreshSlots (bool animated) {
		if (GameController.Instance.CurrentDeck == null)
			return;
		CreateListOfSlots ();
		OnShowDeckContent (animated);
	}

	/// <summary>
	/// A free hand slot, null when every slot holds a card.
	/// </summary>
	GameObject GetFreeSlot () {
		if (cardSlots == null || cardSlots.size == 0)
			return null;
		return FindFirstAvailableSlot ();
	}

	/// <summary>
	/// Removes the views of cards that are no longer in hand, so only the hand is shown.
	/// </summary>
	void HideDeckContent () {
		foreach (Card card in GameController.Instance.CurrentDeck.cards) {
			if (!card.IsInHand && !card.IsExtra && card.viewObj != null) {
				Destroy (card.viewObj);
				card.viewObj = null;
				card.slot = null;
			}
		}
	}

	void PlayerHandAppear () {
		if (cardsPanel != null && !cardsPanel.activeSelf)
			cardsPanel.SetActive (true);
	}

	void UpdateDeckView () {
		UpdateCardsCounter ();
		CheckViewAllDeck ();
	}

	/// <summary>
	/// After an extra card expired, the carousel shows the next one.
	/// </summary>
	void ShowNextCard () {
		carousel.OnSlideOneCardRightEvent ();
	}

	/// <summary>
	/// Clears the extra-card views of the last round; with show set they are built again from the deck.
	/// </summary>
	void RefreshExtraCards (bool show) {
		foreach (GameObject item in PreviousExtraRoundItems) {
			if (item != null)
				Destroy (item);
		}
		PreviousExtraRoundItems.Clear ();
		if (GameController.Instance.CurrentDeck == null)
			return;
		foreach (Card card in GameController.Instance.CurrentDeck.cards) {
			if (card.IsExtra && card.viewObj != null) {
				card.viewObj = null;
				card.slot = null;
			}
		}
		if (show)
			ExtraRecalcComplex ();
	}

	/// <summary>
	/// Each extra card view shows its card's counter again.
	/// </summary>
	void NeedToRecalcCounter () {
		foreach (CardViewExtraController view in carousel.GetComponentsInChildren<CardViewExtraController> ()) {
			if (view.card != null)
				view.Counter = view.card.Counter;
		}
	}

	void OpponentExtraRecalc () {
		opponentDiffDecksCounters = false;
		OpponentPreviousExtraRoundItems.Clear ();
		UpdateButtonState ();
	}

	/// <summary>
	/// The opponent's carousel stopped on a card: that card is raised.
	/// </summary>
	void OnOpponentExtraScrolled () {
		RoundItemController item = opponentExtraCarousel.GetFirstSelectedItem ();
		if (item == null)
			return;
		PlaySoundFX (opponentSelectCardSound);
		TweenPosition.Begin (item.gameObject, 0.05f, new Vector3 (0, 50, 0));
	}

	/// <summary>
	/// The opponent's blitz controls: the extra panel is shown only when it holds cards.
	/// </summary>
	void UpdateButtonState () {
		bool hasExtra = opponentExtraCarousel.GetComponentsInChildren<RoundItemController> ().Length > 0;
		if (!hasExtra && opponentExtraShown)
			HideOpponentExtra ();
	}

	void ExtraHUDUpdate () {
		if (GameController.IsOnlineGame ())
			UpdateExtraCardsSwitcher ();
		UpdateCardsCounter ();
	}

	/// <summary>
	/// Shows whose turn it is: the team colour of the current team.
	/// </summary>
	void InitTurnOrderAndDisplay () {
		currentTeamColorSprite.color = TeamHelper.GetTeamColor (GameController.Instance.CurrentTeam);
		UpdateCardsCounter ();
	}

	void UpdateVictoryCounter (Team team, int count) {
		Indicator indicator = team == Team.TEAM_1 ? indicator1 : indicator2;
		if (indicator != null)
			indicator.LablelValue = count;
	}

	/// <summary>
	/// A team's health bar: the health of its units on the field against their maximum.
	/// </summary>
	void UpdateTeamHealthBar (Team team) {
		int health = 0;
		int maxHealth = 0;
		foreach (BaseUnit unit in BaseUnit.GetAllUnits ()) {
			if (unit.team != team)
				continue;
			health += Mathf.Max (unit.CurrentHealth, 0);
			maxHealth += unit.MaxHealth;
		}
		IM_SetTeamBarColor (team, maxHealth > 0 ? (float)health / maxHealth : 0f);
	}

	/// <summary>
	/// The undo button is shown while the player plays, not while a turn is replayed.
	/// </summary>
	void UpdateReplayControlsVisibility () {
		if (undoButton != null)
			undoButton.SetActive (!GameController.Instance.IsReplaying ());
	}
	#endregion

	#region Match state the match core does not keep
	/// <summary>
	/// Turns are sent by the submit button or by the blitz timer; no record of which says "all by
	/// hand", so no game counts as such.
	/// </summary>
	bool AllTurnsSentManually () {
		return false;
	}

	/// <summary>
	/// This game has no opening-round options: only round 0 is an opening round.
	/// </summary>
	bool FirstTurnsOptions () {
		return false;
	}

	/// <summary>
	/// The opponent's connection is not watched in a match.
	/// </summary>
	bool HasOpponentConnectionProblem () {
		return false;
	}

	/// <summary>
	/// A live game is loaded once its stored moves are replayed.
	/// </summary>
	bool IsRealTimeGameLoadingFinished () {
		return !GameController.Instance.IsReplaying ();
	}

	/// <summary>
	/// The match never waits for a new game to be created.
	/// </summary>
	bool IsWaitingForNewGame () {
		return false;
	}

	/// <summary>
	/// Step of the first-time tutorial flow; there is only the start.
	/// </summary>
	int FTUEIndex {
		get { return 0; }
	}

	/// <summary>
	/// An opponent's card was revealed: the card-usage markers of its deck are brought up to date.
	/// </summary>
	void SendCardUsageUpdate (CardView view) {
		opponentDecksSwitcher.UgradeDeckUsage ();
	}
	#endregion

	#region Submit button
	/// <summary>
	/// The submit button's caption: text, then the localized key.
	/// </summary>
	void SetButtonBlockTextAndActive (string text, string key) {
		UILabel label = buttonSubmit.GetComponentInChildren<UILabel> ();
		if (label != null)
			label.text = text + (string.IsNullOrEmpty (key) ? string.Empty : Localization.Get (key));
	}

	void ShowSubmitButtonSettings () {
		SetButtonBlockTextAndActive (string.Empty, "const_SubmitTurn");
	}

	void SM_CancelSubmitForOnlineGame () {
		PopupStack.Instance.OnConfirmMessage ("const_DoYouWantToReplay", null, DoReplay);
	}

	/// <summary>
	/// The end of a challenge or tutorial: the challenge's victory popup when the player won,
	/// else the victory screen (which shows the defeat).
	/// </summary>
	void SM_ShowVictoryPopup () {
		if (GameController.Instance.CurrentGameState == GameState.Won && !GameController.Instance.IsAITurn && victoryScreenChallenges != null) {
			ShowSubmitPointsPopupCallout ();
			return;
		}
		GameObject vsScreen = (GameObject)Instantiate (victoryScreen);
		vsScreen.GetComponentInChildren<VictoryScreen1> ().ShowVictoryScreen ();
		PopupStack.Instance.OpenPopup (vsScreen);
	}

	void PrepareReplay () {
		StopTaunt ();
		HideReplayLabel ();
		DeselectShowCard (false, false);
	}

	/// <summary>
	/// Reports the outcome of a finished online game to analytics.
	/// </summary>
	void SendTrainingEvolution () {
		KontagentEventTracker.Instance.SendEvent ("TrainingEvolution", new object[] { GameController.Instance.CurrentGameState.ToString () });
	}

	/// <summary>
	/// No IQ-test popup exists in this game; nothing is shown.
	/// </summary>
	void TestingIQPopup () {
	}
	#endregion

	#region Blitz clocks, taunts and sounds
	void SM_BlitzClockTimeStop () {
		StopSoundCountdown ();
		StopGameCountdown ();
	}

	/// <summary>
	/// In an online blitz game, while the opponent plays, taunts start on its balloon.
	/// </summary>
	void SM_TryPlayAutoTaunt () {
		if (GameController.IsOnlineGame () && GameController.onlineGameMode == OnlineGameMode.Blitz && !GameController.IsMyTurn ()) {
			tauntsRunning = true;
			ReadyForTaunt ();
		}
	}

	void StartSoundCountdown () {
		if (!IsInvoking ("IM_PlayTimerBeep"))
			InvokeRepeating ("IM_PlayTimerBeep", 0f, 1f);
	}

	void StopSoundCountdown () {
		CancelInvoke ("IM_PlayTimerBeep");
	}

	void IM_PlayTimerBeep () {
		if (timerBeepSound != null)
			PlaySoundFX (timerBeepSound);
	}

	/// <summary>
	/// Stops the warning sound of the last seconds.
	/// </summary>
	void StopGameCountdown () {
		if (timerLoopSound != null)
			Destroy (timerLoopSound);
		timerLoopSound = null;
	}

	void UpdateBlitzTimerColor () {
		labelBlitzTimer.color = GameController.Instance.TurnTimer <= timerWarningSeconds ? Color.red : Color.white;
	}

	void FreezRealTimeReplay () {
		GameController.Instance.IsPause = true;
	}

	void UnFreezRealTimeReplay (string message) {
		GameController.Instance.IsPause = false;
	}

	/// <summary>
	/// Leaving a blitz game when its time is up: resign, ask first, or leave at once.
	/// </summary>
	void LeaveAtBlitzTimer (bool askFirst, bool resign) {
		if (resign)
			SoftResign ();
		else if (askFirst)
			SM_Exit ();
		else
			ConfirmShowModeChangePopup ();
	}
	#endregion

	#region Called by the match (GameController, tutorial actions)
	/// <summary>
	/// Blocks the game's input (the cameras of other layers than the HUD's) during replays.
	/// </summary>
	public static void LockInput () {
		foreach (UICamera uiCamera in UICamera.list.ToArray ()) {
			if (uiCamera.enabled && (instance == null || uiCamera.gameObject.layer != instance.gameObject.layer)) {
				uiCamera.enabled = false;
				lockedCameras.Add (uiCamera);
			}
		}
	}

	public static void UnlockInput () {
		foreach (UICamera uiCamera in lockedCameras) {
			if (uiCamera != null)
				uiCamera.enabled = true;
		}
		lockedCameras.Clear ();
	}

	public static bool IsInputLocked {
		get { return lockedCameras.Count > 0; }
	}

	public void SetSkipButtonVisibility (bool visible) {
		if (skipPopup != null)
			skipPopup.SetActive (visible);
	}

	public void EnableSkipStartTutorialChallengeButton () {
		IgnoreSkip = false;
		SetSkipButtonVisibility (true);
	}

	public void ShowReplayLabel () {
		if (replayLabel == null)
			return;
		replayLabel.text = Localization.Get ("const_Replay");
		replayLabel.gameObject.SetActive (true);
	}

	public void HideReplayLabel () {
		if (replayLabel != null)
			replayLabel.gameObject.SetActive (false);
	}

	/// <summary>
	/// A lost challenge: the hand, the pointers and the submit button are hidden, then callback runs.
	/// </summary>
	public void HideControls (Callback callback) {
		DisableReplayControlsPointers ();
		HideHelpPointer ();
		HideSubmitPointer ();
		HideSwitcherPointer ();
		MoveDeckOut (null);
		if (submitContainer != null)
			submitContainer.SetActive (false);
		if (callback != null)
			callback ();
	}

	/// <summary>
	/// Extra cards were added to the own deck: the extra-card views are built again.
	/// </summary>
	public void RefreshCards () {
		RefreshExtraCards (true);
		UpdateCardsCounter ();
	}
	#endregion
}
