using System.Collections;
using System.Collections.Generic;
using Scene;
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
	private static Queue<Callback<string>> undoActionsQueqe = new Queue<Callback<string>>();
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
			pausePopup.Opening=OnPopupOpening;
			pausePopup.Closed = OnPopupClosed;
		}
		InitiateReinforsmentButtons ();
		InitCardSlots ();
		InitializeTurnSounds();

		// set texture for tutorial panel
		if (GameController.gameMode == GameMode.Tutorial) {
			UITexture theTexture = speechBoard.GetComponentInChildren<UITexture> ();
			Challenge challenge = ChallengesConfigCacheManager.Instance.GetChallengeByUID (GameController.MapUID);
			// Falls back to the cyclops tutorial image when the challenge is unknown or has no
			// image name. The loaded texture is kept in a field so OnDestroy can unload it.
			tutorialDefaultTexture = (ResourcesHelper.LoadObjectFromAssetBundleOrResources ((challenge != null && !string.IsNullOrEmpty (challenge.image)) ? challenge.image : "HUD/TutorialsChallenges/cyclops_tutorial", typeof(Texture)) as Texture);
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
		currentTeamColorSprite.color = TeamHelper.TeamToColor (GameController.Instance.OwnTeam);

		DeselectShowCard(false, false);
		// The resting Y positions are recorded once. They are read later, so they must be taken
		// before any panel is moved down.
		slotsObjectLocalY = slotsObject.transform.localPosition.y;
		// This is the carousel's grandparent, not the carousel itself. Changing the hierarchy
		// depth breaks this reference.
		carouselLocalY = carousel.transform.parent.parent.localPosition.y;

		// Resuming an interrupted live match first resumes the turn by matchmaking id, then
		// reconnects. It assumes Current.challenge.blitz is populated whenever WasResumed is true.
		if (GameController.WasResumed()) {
			NetworkController.Instance.PlayTurnResume(NetworkController.Instance.Current.challenge.blitz.matchMakingId, false);
			NetworkController.Instance.PlayReconnect (null);
		}
		// Challenge and Tutorial matches are passed false, and every other mode is passed true.
		if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial) {
			OnOfflineMode (false);
		} else {
			OnOfflineMode (true);
		}
	}

	/// <summary>
	/// Subscriptions follow the component's enabled state. Each listener added here must have a
	/// matching remove in OnDisable with the same name and signature, or a disabled or destroyed
	/// HUD keeps receiving events.
	/// </summary>
	void OnEnable () {
		Messenger.AddListener ("OnTurnStart", OnTurnStart);
		Messenger.AddListener ("OnCardsInHandChanged", OnCardsInHandChanged);
		Messenger.AddListener ("OnCardsInDeckChanged", OnCardsInDeckChanged);
		Messenger.AddListener<Card,Tile> ("OnCardUsed", OnCardUsed);
		Messenger.AddListener ("OnUndoCard", OnUndoCard);
		Messenger.AddListener ("OnTurnSubmiting", OnTurnSubmiting);
		Messenger.AddListener ("OnShowPopup", OnShowPopup);
		Messenger.AddListener<BaseUnit> ("OnUnitHealthChanged", OnUnitHealthChanged);
		Messenger.AddListener ("OnMapLoaded", OnMapLoaded);
		Messenger.AddListener ("OnHudUpdate", OnHudUpdate);
		Messenger.AddListener<GameSubmitState.SubmitStatus> ("OnTurnSubmited", OnTurnSubmited);
		Messenger.AddListener<GameState> ("OnGameStateChanged", OnGameStateChanged);
		Messenger.AddListener ("OnShowUnitInfo", OnShowUnitInfo);
		Messenger.AddListener ("OnBtnResignClick", OnResignClickHandler);
        Messenger.AddListener("SM_OnBtnReplayClick", SM_OnBtnReplayClick);
        Messenger.AddListener("OnHideCards", OnHideCards);
		Messenger.AddListener("OnHideDeck", OnHideDeck);
		Messenger.AddListener<Callback> ("OnTrophiesEarned", OnTrophiesEarned);
		Messenger.AddListener<Callback> ("OnGameFinished", OnGameFinished);
		Messenger.AddListener ("ShowGameStateLabel", OnShowGameStateLabel);
		Messenger.AddListener ("HideGameStateLabel", SM_HideGameStateLabel);
		Messenger.AddListener<GameResponse> ("OnUpdatedAchivments", OnUpdatedAchivments);
        Messenger.AddListener("SM_Exit", SM_Exit);
        Messenger.AddListener("OnShowExtraCardsPanel", OnShowExtraCardsPanel);
        Messenger.AddListener("OnShowCardsPanel", OnShowCardsPanel);
		Messenger.AddListener<PreferencesResponse> ("OnShowPlayerProfile", OnShowPlayerProfile);
		Messenger.AddListener<int> ("OnBlitzTimerChanged", OnBlitzTimerChanged);
		Messenger.AddListener ("OnBeforeBlitzAutosubmit", OnBeforeBlitzAutosubmit);
		Messenger.AddListener ("OnTimerStarted", OnTimerStarted);
		Messenger.AddListener ("OnEnterGame", OnEnterGame);
		Messenger.AddListener<bool> ("OnTimerPaused", OnTimerPaused);
		Messenger.AddListener ("OnOpponentStartWatchingReplay", OnOpponentStartWatchingReplay);
		Messenger.AddListener<int> ("OnOpponentActionMade", OnOpponentActionMade);
		Messenger.AddListener ("ShowNewVersionAvailablePopup", ShowNewVersionAvailablePopup);
		Messenger.AddListener<PreferencesResponse[]> ("OnFriendsList", OnFriendsList);

		Messenger.AddListener<int> ("OnOpponentSelectCard", OnOpponentSelectCard);
		Messenger.AddListener<float> ("OnOpponentSelectExtraCard", OnOpponentSelectExtraCard);
		Messenger.AddListener("OnShowOpponentExtraCardsPanel", OnShowOpponentExtraCardsPanel);
		Messenger.AddListener("OnShowOpponentCardsPanel", OnShowOpponentCardsPanel);
		Messenger.AddListener<int> ("OnOpponentDeSelectCard", OnOpponentDeSelectCard);
		Messenger.AddListener<int> ("OnOpponentUseCard", OnOpponentUseCard);
		// The swap event reuses the use-card handler, so a swap is shown the same way as a use.
		Messenger.AddListener<int> ("OnOpponentSwapCard", OnOpponentUseCard);
		Messenger.AddListener("OnOpponentDeSelectExtraCard", OnOpponentDeSelectExtraCard);
		Messenger.AddListener("OnOpponentPressRightCarousel", OnOpponentPressRightCarousel);
		Messenger.AddListener("OnOpponentPressLeftCarousel", OnOpponentPressLeftCarousel);
		Messenger.AddListener("OnOpponentReleaseLeftCarousel", OnOpponentReleaseLeftCarousel);
		Messenger.AddListener("OnOpponentReleaseRightCarousel", OnOpponentReleaseRightCarousel);
		Messenger.AddListener("OnOpponentUseCardEvent", OnOpponentUseCardEvent);
		Messenger.AddListener("OnOpponentUseExtraCardEvent", OnOpponentUseExtraCardEvent);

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
		Messenger.RemoveListener ("OnCardsInHandChanged", OnCardsInHandChanged);
		Messenger.RemoveListener<Card,Tile> ("OnCardUsed", OnCardUsed);
		Messenger.RemoveListener ("OnUndoCard", OnUndoCard);
		Messenger.RemoveListener ("OnTurnSubmiting", OnTurnSubmiting);
		Messenger.RemoveListener ("OnCardsInDeckChanged", OnCardsInDeckChanged);
		Messenger.RemoveListener ("OnShowPopup", OnShowPopup);
		Messenger.RemoveListener<BaseUnit> ("OnUnitHealthChanged", OnUnitHealthChanged);
		Messenger.RemoveListener ("OnMapLoaded", OnMapLoaded);
		Messenger.RemoveListener ("OnHudUpdate", OnHudUpdate);
		Messenger.RemoveListener<GameSubmitState.SubmitStatus> ("OnTurnSubmited", OnTurnSubmited);
		Messenger.RemoveListener<GameState> ("OnGameStateChanged", OnGameStateChanged);
		Messenger.RemoveListener ("OnShowUnitInfo", OnShowUnitInfo);
		Messenger.RemoveListener ("OnBtnResignClick", OnResignClickHandler);
        Messenger.RemoveListener("SM_OnBtnReplayClick", SM_OnBtnReplayClick);
        Messenger.RemoveListener("OnHideCards", OnHideCards);
		Messenger.RemoveListener("OnHideDeck", OnHideDeck);
		Messenger.RemoveListener<Callback> ("OnTrophiesEarned", OnTrophiesEarned);
		Messenger.RemoveListener<Callback> ("OnGameFinished", OnGameFinished);
		Messenger.RemoveListener ("ShowGameStateLabel", OnShowGameStateLabel);
		Messenger.RemoveListener ("HideGameStateLabel", SM_HideGameStateLabel);
		Messenger.RemoveListener<GameResponse> ("OnUpdatedAchivments", OnUpdatedAchivments);
        Messenger.RemoveListener("SM_Exit", SM_Exit);
        Messenger.RemoveListener("OnShowExtraCardsPanel", OnShowExtraCardsPanel);
        Messenger.RemoveListener("OnShowCardsPanel", OnShowCardsPanel);
		Messenger.RemoveListener<PreferencesResponse> ("OnShowPlayerProfile", OnShowPlayerProfile);
		Messenger.RemoveListener<int> ("OnBlitzTimerChanged", OnBlitzTimerChanged);
		Messenger.RemoveListener ("OnBeforeBlitzAutosubmit", OnBeforeBlitzAutosubmit);
		Messenger.RemoveListener ("OnTimerStarted", OnTimerStarted);
		Messenger.RemoveListener ("OnEnterGame", OnEnterGame);
		Messenger.RemoveListener<bool> ("OnTimerPaused", OnTimerPaused);
		Messenger.RemoveListener ("OnOpponentStartWatchingReplay", OnOpponentStartWatchingReplay);
		Messenger.RemoveListener<int> ("OnOpponentActionMade", OnOpponentActionMade);
		Messenger.RemoveListener ("ShowNewVersionAvailablePopup", ShowNewVersionAvailablePopup);
		Messenger.RemoveListener<PreferencesResponse[]> ("OnFriendsList", OnFriendsList);

		Messenger.RemoveListener<int> ("OnOpponentSelectCard", OnOpponentSelectCard);
		Messenger.RemoveListener<float> ("OnOpponentSelectExtraCard", OnOpponentSelectExtraCard);
		Messenger.RemoveListener("OnShowOpponentExtraCardsPanel", OnShowOpponentExtraCardsPanel);
		Messenger.RemoveListener("OnShowOpponentCardsPanel", OnShowOpponentCardsPanel);
		Messenger.RemoveListener<int> ("OnOpponentDeSelectCard", OnOpponentDeSelectCard);
		Messenger.RemoveListener<int> ("OnOpponentUseCard", OnOpponentUseCard);
		Messenger.RemoveListener<int> ("OnOpponentSwapCard", OnOpponentUseCard);
		Messenger.RemoveListener("OnOpponentDeSelectExtraCard", OnOpponentDeSelectExtraCard);
		Messenger.RemoveListener("OnOpponentPressRightCarousel", OnOpponentPressRightCarousel);
		Messenger.RemoveListener("OnOpponentPressLeftCarousel", OnOpponentPressLeftCarousel);
		Messenger.RemoveListener("OnOpponentReleaseLeftCarousel", OnOpponentReleaseLeftCarousel);
		Messenger.RemoveListener("OnOpponentReleaseRightCarousel", OnOpponentReleaseRightCarousel);
		Messenger.RemoveListener("OnOpponentUseCardEvent", OnOpponentUseCardEvent);
		Messenger.RemoveListener("OnOpponentUseExtraCardEvent", OnOpponentUseExtraCardEvent);

		Messenger.RemoveListener ("OnOpponentSubmitingTurn", OnOpponentSubmittedTurn);
		Messenger.RemoveListener ("OnOpponentTurnStarted", OpponentTurnStarted);

		// The turn timer is stopped along with the listeners, so it cannot tick while the HUD is
		// disabled.
		RemoveTurnTimer ();
	}

	void OnDestroy () {
		// Both textures are unloaded here. tutorialDefaultTexture stays null outside tutorial
		// mode, and the popup texture is released even when no popup was shown.
		ResourcesHelper.UnloadObject (tutorialDefaultTexture);
		ResourcesHelper.UnloadObject (TutorialasChallengesPopup.texture);
		// Instance is cleared on destroy, so callers of HUD.Instance must handle null once the
		// scene is gone.
		instance = null;
	}
}
