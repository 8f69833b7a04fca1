/*
 * Runs the main menu as a stack of screens and reacts to server and menu events by switching
 * screens, opening popups or loading scenes. viewPath holds View entries and its top is the
 * visible screen; GetView maps each ViewType to its root GameObject, ChangeView pushes and fades
 * screens in, and ChangeViewBack and SM_OnBack pop and fade them out through the TweenAlpha
 * helpers. Handlers registered in OnEnable and removed in OnDisable respond to Messenger events
 * for setup, blitz, daily quests and errors, and ShowLoginForm decides whether an action can go
 * ahead. Static fields such as forceReturnPoint, rematchUser, acceptedBlitzMatch and
 * onlineGameMode are set before SceneLoader.LoadMainMenu, and FindStartScreen reads them when the
 * menu starts again to choose the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class GUIController : MonoBehaviour
{
    /// <summary>
    /// SM_UpdateScreenStuff compares a ScreenStuff against buttonsHome only; any other value shows
    /// the general button set.
    /// </summary>
    public enum TopButtonsSet
    {
        buttonsGenral = 1,
        buttonsHome = 2
    }

    /// <summary>
    /// Duration in seconds passed to TweenAlpha.Begin for every panel fade, both in and out.
    /// </summary>
    public float viewFadeDuration = 0.2f;
    /// <summary>
    /// Navigation stack whose top is the current screen. FindStartScreen replaces it with the stack
    /// object held by GlobalController, so pushes and pops here act on that shared stack.
    /// </summary>
    public Stack<View> viewPath = new Stack<View>();

    /// <summary>
    /// Screen roots returned by GetView. Each is faded through the TweenAlpha and UIPanel on its
    /// root, which the show and hide helpers read with GetComponent.
    /// </summary>
    public GameObject viewSplash;
    public GameObject viewLogin;
    public GameObject viewSelectTeam;
    public GameObject viewName;
    public GameObject viewLobby;
    public GameObject viewSetup;
    public GameObject viewChallenge;
    public GameObject viewSignup;
    public GameObject viewExtraCards;
    public GameObject viewProfile;
    public GameObject viewHotSeat;
    public GameObject viewSubChallenges;
    public GameObject viewShop;
    public GameObject viewMerge;
    public GameObject viewMergeWithFacebook;
    public GameObject viewCredits;
    public GameObject viewPowerCards;
    public GameObject viewBoosterPackPurchased;
    public GameObject viewCraftCards;
    public GameObject viewCardsUsage;
    public GameObject viewLeaderboards;
    public GameObject viewRanks;
    public GameObject viewBlitz;
    /// <summary>
    /// Prefab instantiated by ShowExtraCardInfoPopup. It is not a screen and GetView never returns
    /// it.
    /// </summary>
    public GameObject extraCardInfoPopup;
    public GameObject viewMissionsPacks;

    /// <summary>
    /// Faded in when the Splash screen is hidden and faded out when Splash is shown, so it is
    /// visible behind every other screen.
    /// </summary>
    public GameObject background;
    /// <summary>
    /// The shop tab methods look up its children Button2Cards, Button3Avatars and Button4Colors by
    /// name to mark the selected tab.
    /// </summary>
    public GameObject TabsInShopContainer;
    public GameObject TabsInProfileContainer;

    public GameObject activeView;

    /// <summary>
    /// OnNetwork enables its UIButton only while the network reports a connection.
    /// </summary>
    public GameObject btnPlayOnline;
    public UILabel screenNameLabel;

    public GameObject gameReferencePrefab;

    /// <summary>
    /// Localization key that Start shows once when there is no connection on a non-web platform.
    /// Start then overwrites it, and because the field is static the new value outlives this
    /// instance.
    /// </summary>
    static private string connectMessage = "const_ConnectingToServer";

    /// <summary>
    /// Opponent passed to MakeSetupCall. It is filled from rematchUser, blitz game references and
    /// TryAgainBlitz, and cleared by OnSetup and SM_ButtonNewBlitz.
    /// </summary>
    public PreferencesResponse challengedUser;

    /// <summary>
    /// Mode passed to setup calls and GetCards. It is set by both SM_ShowSetupForm overloads and by
    /// Rematch, which copies it from GameController.
    /// </summary>
    public static OnlineGameMode onlineGameMode;

    /// <summary>
    /// Instantiated by OnSetup for a game that is neither a challenge nor already started, to show
    /// the queued message.
    /// </summary>
    public GameObject gameQueuedPrefab;

    /// <summary>
    /// After SM_UpdateScreenStuff runs, exactly one of topButtonsGeneral and topButtonsHome is
    /// active.
    /// </summary>
    public GameObject topButtonsGeneral;
    public GameObject topButtonsHome;
    public GameObject buttonLikeGeneral;
    public GameObject buttonLikeWeb;
    public GameObject topNamePanel;
    /// <summary>
    /// Awake sets it to true when the "SkipTutorial" preference is 0. ShowTutorialPopup sets it
    /// back to false the first time it runs while connected.
    /// </summary>
    static private bool showTutorial = true;
    public GameObject firstLaunchPopup;
    /// <summary>
    /// Objects deactivated while the first-launch popup is open and reactivated by ShowGuiObjects;
    /// null entries are skipped both ways.
    /// </summary>
    public GameObject[] ExludeGuiObjectsForFirsLaunch;

    public GameObject newVersionAvailablePopup;
    /// <summary>
    /// Holds the popup instance so that only one is open at a time; after Unity destroys it the
    /// check treats it as null and a new one can be made.
    /// </summary>
    private GameObject newVersionAvailablePopupObj;
    /// <summary>
    /// True from the moment the sub-challenges loading popup opens until it closes.
    /// OnShowDailyQuestsPopup waits while it is true.
    /// </summary>
    public bool IsSubChallengesloading
    {
        get { return isSubChallengesloading; }
        set { isSubChallengesloading = value; }
    }
    public GameObject buttonLobby;
    public GameObject buttonBack;

    /// <summary>
    /// Set when Splash is hidden; cleared when Splash is shown again or when any hide tween
    /// finishes.
    /// </summary>
    private bool wasHidedSplash = false;

    public GameObject dailyQuestsPopup;
    public GameObject dailyQuestsCompleatedPopup;
    /// <summary>
    /// Reused by OnShowCompleatedDailyQuestsPopup while it is still active in the hierarchy.
    /// </summary>
    private GameObject dailyQuestsCompleatedPopupObj;

    /// <summary>
    /// Set by Rematch before the menu reloads. FindStartScreen takes it only when its Id is
    /// non-zero, copies it into challengedUser and clears it.
    /// </summary>
    private static PreferencesResponse rematchUser = null;
    private bool isSubChallengesloading = false;

    /// <summary>
    /// Passed unchanged to every MakeSetupCall made here.
    /// </summary>
    public bool addToFriends = true;

    public static ScreenIdentifier Screen
    {
        get { return screen; }
        set { screen = value; }
    }

    public static bool showedIntersitialChartBoost { get; set; }

    public static bool IsBlitzPopupShowed { get; set; }

    /// <summary>
    /// The stack top at the moment ChangeViewBack starts, kept after the screen has been popped.
    /// </summary>
    public View ViewBeforeBack { get; private set; }

    static public ScreenIdentifier screen = null;
    public static ScreenIdentifier subScreen = null;

    #region Setup screen stuff vars

    /// <summary>
    /// OnTeamSetup resets it to false after each setup call attempt.
    /// </summary>
    public bool boostIsSetup = false;

    #endregion

    /// <summary>
    /// Screen to open when the menu scene loads next. Rematch and acceptedBlitzMatch set it to
    /// Setup; FindStartScreen uses it, pushes it if it is missing from the stack, then resets it to
    /// None.
    /// </summary>
    public static ViewType forceReturnPoint = ViewType.None;

    #region Accepted challenge

    private GameReference acceptedChallenge = null;

    /// <summary>
    /// Raw access to the stored reference, which may be null.
    /// </summary>
    public GameReference AcceptedChallenge
    {
        get { return acceptedChallenge; }
        set { acceptedChallenge = value; }
    }

    /// <summary>
    /// The getter never returns null: with nothing stored it returns a new empty GameReference, so
    /// MakeSetupCall always receives an object. Assigning null clears the stored reference.
    /// </summary>
    public GameReference accepted
    {
        get
        {
            if (acceptedChallenge != null)
                return acceptedChallenge;
            else
                return new GameReference();
        }
        set
        {
            acceptedChallenge = value;
        }
    }

    #endregion

    #region Setup screen stuff

    /// <summary>
    /// Set through SetCurrentTeamId, SetCurrentGameType and SetCurrentDeckType, then reused by
    /// OnTeamSetup and both TryAgain methods. A team id of 0 makes OnTeamSetup refuse the setup.
    /// </summary>
    private int currentTeamId;
    private int currentGameType;
    private int currentDeckType;

    #endregion

    private static bool _acceptedBlitzMatch = false;
    /// <summary>
    /// Setting true starts accepting a blitz match. If a GameController exists it sets
    /// forceReturnPoint to Setup and reloads the menu, and FindStartScreen then sees the flag and
    /// calls OnChallengeBlitzUser. Otherwise it broadcasts OnChallengeBlitzUser for the running
    /// menu. Setting false only stores the value, which OnChallengeBlitzUser does when it finishes.
    /// </summary>
    public static bool acceptedBlitzMatch
    {
        get
        {
            return _acceptedBlitzMatch;
        }

        set
        {
            _acceptedBlitzMatch = value;
            if (!value)
                return;
            if (GameController.Instance != null)
            {
                forceReturnPoint = ViewType.Setup;
                SceneLoader.LoadMainMenu();

            }
            else
            {
                Messenger.Broadcast("OnChallengeBlitzUser");
            }
        }
    }
    /// <summary>
    /// Static references to the open blitz popups. OnSetup makes a new one only when the reference
    /// is null or the object has been destroyed; otherwise it updates the random-match popup in
    /// place.
    /// </summary>
    private static GameObject blitzChallengePopup;
    private static GameObject blitzRandomPopup;
    public static GameObject BlitzChallengePopup
    {
        get
        {
            return blitzChallengePopup;
        }
    }
    public static GameObject BlitzRandomPopup
    {
        get
        {
            return blitzRandomPopup;
        }
    }

    public void OnDestroy()
    {
        // Gives AvatarsConfig a chance to release avatar resources and drops the prefab references
        // before the controller goes away.
        AvatarsConfig.instance.OnAvatarDestroy();
        gameQueuedPrefab = null;
        firstLaunchPopup = null;
    }

    /// <summary>
    /// Raycasts at the back button's screen position and goes back only when the collider hit first
    /// has the back button's name, so a popup covering the button blocks the Android back key.
    /// </summary>
    void OnAndroidBack()
    {
        RaycastHit rch;
        if (UICamera.Raycast(UICamera.mainCamera.WorldToScreenPoint(this.buttonBack.transform.position), out rch))
        {
            if (rch.collider.gameObject.name == this.buttonBack.name)
            {
                this.SM_OnBack();
            }
        }
    }

    /// <summary>
    /// On Splash the stack is reset to Splash alone. From SubChallenges the stack is rebuilt as
    /// Splash, MissionPacks, SubChallenges so that going back lands on MissionPacks. If the new top
    /// is ExtraCards, the hot-seat user counter is decremented. An empty stack only clears
    /// waitForShopPing, which is always cleared so that a pending shop ping no longer opens a
    /// screen.
    /// </summary>
    public void SM_OnBack()
    {
        if (viewPath.Count > 0)
        {
            if (viewPath.Peek().type == ViewType.Splash)
            {
                ReInputSplash();
            }
            else
            {
                if (viewPath.Peek().type == ViewType.SubChallenges)
                {
                    ReInputSplash();
                    viewPath.Push(new View(ViewType.MissionPacks, true));
                    viewPath.Push(new View(ViewType.SubChallenges, true));
                }
                ChangeViewBack();
                if (viewPath.Peek().type == ViewType.ExtraCards)
                {
                    HotSeatController.Instance.currentHotSeatUserCounter--;
                }
            }
            UpdateUserData();
        }
        waitForShopPing = false;
    }

    public void SM_UpdateScreenStuff(ScreenStuff ss)
    {
        // Localizes the screen name and picks which top button set to show from the ScreenStuff.
        screenNameLabel.text = Localization.Localize(ss.name);

        if (ss.buttonsSet == TopButtonsSet.buttonsHome)
        {
            topButtonsGeneral.SetActive(false);
            topButtonsHome.SetActive(true);

            // Like-button state is refreshed only when the home buttons are shown.
            CheckLikeButtons(FacebookController.IsAvailable);
        }
        else
        {
            topButtonsGeneral.SetActive(true);
            topButtonsHome.SetActive(false);
        }

        topNamePanel.SetActive(ss.screenNamePanelActive);
    }

    /// <summary>
    /// Hides both like buttons whatever value is passed.
    /// </summary>
    public void CheckLikeButtons(bool isAvailable)
    {
        buttonLikeGeneral.SetActive(false);
        buttonLikeWeb.SetActive(false);
    }

    public void OnFBCanvas(bool isAvailable)
    {
        CheckLikeButtons(isAvailable);
    }

    /// <summary>
    /// Sends the profile to the server only when the user is authenticated and the profile is
    /// marked dirty, so calling it often costs nothing otherwise.
    /// </summary>
    private void UpdateUserData()
    {
        if (NetworkController.IsAuthenticated && NetworkController.IsProfileDirty)
        {
            NetworkController.Instance.SyncProfile();
        }
    }

    static GUIController instance;

    public static GUIController Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Registers this instance as the singleton; a later instance's Awake replaces it.
    /// ShowTutorialPopup returns at once when not connected, so at a disconnected start the popup
    /// waits for the "ShowTutorialPopup" message.
    /// </summary>
    private void Awake()
    {
        instance = this;
        GUIController.showTutorial = PlayerPrefsExt.GetInt("SkipTutorial") == 0;
        ShowTutorialPopup();


        // Resets the blitz-popup and interstitial flags because they are static and would
        // otherwise keep their values across menu reloads.
        GUIController.showedIntersitialChartBoost = false;
        GUIController.IsBlitzPopupShowed = false;
    }
    // Use this for initialization
    void Start()
    {
        // When not connected, web builds ask the hosting page to connect through
        // Application.ExternalCall, and other builds, including the editor, show the connecting
        // message.
        if (!NetworkController.IsConnected)
        {
            if (Platform.isFacebook && !Application.isEditor)
            {
                Application.ExternalCall("fbConnect", false);
            }
            else if (Platform.kongregate() && !Application.isEditor)
            {
                Application.ExternalCall("kgConnect", false);
            }
            else
            {
                NetworkController.Instance.FormatAndDisplayError(connectMessage);
                connectMessage = string.Empty;
            }
        }

        // Zeroing these static timestamps before FindStartScreen means that any form shown at
        // start sees them cleared.
        ProfileForm.lastUpdateDailyQuest = 0;
        RanksForm.lastUpdateRanks = 0;
        FindStartScreen();
    }

    /// <summary>
    /// Runs only while connected, and then at most once per install: the "SkipTutorial" preference
    /// is saved as 1 before the profile check. A user whose profile is already complete is
    /// therefore marked as having seen the popup without ever seeing it.
    /// </summary>
    void ShowTutorialPopup()
    {
        if (!NetworkController.IsConnected) return;

        if (GUIController.showTutorial)
        {
            PlayerPrefsExt.SetInt("SkipTutorial", 1);
            PlayerPrefsExt.Save();
            GUIController.showTutorial = false;
            if (!NetworkController.IsComplete)
            {
                // The popup gets a reference to this controller, and the excluded GUI objects are
                // hidden before it opens.
                GameObject fellInPopup = (GameObject)Instantiate(firstLaunchPopup);
                fellInPopup.GetComponent<FirstLaunchPopup>().guiController = this;
                HideGuiObjects();
                PopupStack.Instance.OpenPopup(fellInPopup);
                KontagentEventTracker.Instance.SendEvent("InitialUX", new object[] { "01_1stAppLaunch" });
            }
        }
    }
    private void HideGuiObjects()
    {
        foreach (GameObject obj in ExludeGuiObjectsForFirsLaunch)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }
    }
    public void ShowGuiObjects()
    {
        foreach (GameObject obj in ExludeGuiObjectsForFirsLaunch)
        {
            if (obj != null)
            {
                obj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Instantiates and opens the popup only when no live instance exists.
    /// </summary>
    private void ShowNewVersionAvailablePopup()
    {
        if (newVersionAvailablePopupObj == null)
        {
            newVersionAvailablePopupObj = (GameObject)Instantiate(newVersionAvailablePopup);
            PopupStack.Instance.OpenPopup(newVersionAvailablePopupObj);
        }
    }

    /// <summary>
    /// Static so that it can be called from the game scene. FindStartScreen later moves rematchUser
    /// into challengedUser and opens Setup because forceReturnPoint is set.
    /// </summary>
    public static void Rematch(PreferencesResponse user)
    {
        // Show the setup screen, and auto-fill the battle request
        rematchUser = user;

        onlineGameMode = GameController.onlineGameMode;

        forceReturnPoint = ViewType.Setup;

        SceneLoader.LoadMainMenu();
    }

    /// <summary>
    /// An empty stack means a first visit, so Splash is shown. Otherwise the start view defaults to
    /// Lobby, becomes Blitz after an online blitz game, is replaced by forceReturnPoint when one is
    /// set, or becomes SubChallenges after a challenge or tutorial. HotSeat overrides all of these
    /// with Splash. Example: stack [Splash, Lobby, Setup] after an ordinary online game gives
    /// Lobby, so Setup is popped and deactivated and Lobby is activated.
    /// </summary>
    public void FindStartScreen()
    {
        viewPath = GlobalController.Instance.viewPath;

        if (viewPath.Count == 0)
        {
            ShowSplash();
        }
        else
        {
            ViewType startView = ViewType.Lobby;

            if (GameController.gameMode == GameMode.Online &&
                GameController.onlineGameMode == OnlineGameMode.Blitz)
            {
                startView = ViewType.Blitz;
            }

            if (forceReturnPoint != ViewType.None)
            {
                // The forced view is pushed if it is absent, so the pop loop below stops on it
                // rather than emptying the stack.
                startView = forceReturnPoint;

                bool contains = false;
                foreach (View view in viewPath)
                {
                    if (view.type == forceReturnPoint)
                    {
                        contains = true;
                    }
                }

                if (!contains)
                {

                    viewPath.Push(new View(forceReturnPoint, true));
                }
                forceReturnPoint = ViewType.None;
            }
            else
                if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
                {
                    startView = ViewType.SubChallenges;
                    if (GameController.gameMode == GameMode.Tutorial)
                        ChallengesForm.tutorialComplitedPopupShowed = false;
                }

            if (startView == ViewType.SubChallenges)
            {
                // Restores the challenge list's scroll position before the view is shown again.
                GetView(ViewType.SubChallenges).GetComponent<ChallengesForm>().ScrollViewChangedLocationByBack();
            }

            if (GameController.gameMode == GameMode.HotSeat)
            {
                startView = ViewType.Splash;
            }


            if (rematchUser != null && rematchUser.Id != 0)
            {
                challengedUser = rematchUser;
                rematchUser = null;
            }

            // Runs before the pop loop. OnChallengeBlitzUser pushes Setup through ChangeView, and
            // because forceReturnPoint made Setup the start view, the loop stops on it at once.
            if (acceptedBlitzMatch)
            {
                OnChallengeBlitzUser();
            }

            // Views above the start view are popped and deactivated immediately, without fades.
            while (viewPath.Count != 0 && viewPath.Peek().type != startView)
            {
                GetView(viewPath.Pop().type).SetActive(false);
            }

            // The start view was not on the stack at all. Splash is pushed as the only entry but
            // not activated here, and the checks below open the intended view on top of it.
            if (viewPath.Count == 0)
            {
                viewPath.Push(new View(ViewType.Splash, true));
            }
            else
            {
                GetView(viewPath.Peek().type).SetActive(true);
            }

            // The Blitz view itself opens only when the OnBlitzIndex or OnBlitzIndexNotModified
            // response arrives.
            if (startView == ViewType.Blitz)
            {
                NetworkController.Instance.GetBlitz();
            }
            // True only when the stack was emptied and Splash pushed, so SubChallenges or Lobby is
            // opened with a normal transition.
            if (startView == ViewType.SubChallenges && viewPath.Peek().type != startView)
            {
                ChangeView(startView, false);
            }
            if (startView == ViewType.Lobby && viewPath.Peek().type != startView)
            {
                ChangeView(startView, false);
            }
            UpdateUserData();

            // Clearing the mode stops later menu loads from returning to SubChallenges again.
            if (GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge)
            {
                GameController.gameMode = GameMode.None;
            }
        }
    }

    /// <summary>
    /// Every listener added here is removed in OnDisable with the same type parameters; a new event
    /// needs both lines, or its handler would stay registered after this object is disabled.
    /// </summary>
    private void OnEnable()
    {
        // Setup the event listeners
        Messenger.AddListener<bool>("OnNetwork", OnNetwork);
        Messenger.AddListener<string>("OnError", OnError);
        Messenger.AddListener<GameReference[]>("OnGamesList", OnGamesList);
        Messenger.AddListener<PreferencesResponse[]>("OnFriendsList", OnFriendsList);
        Messenger.AddListener<GameReference>("OnSetup", OnSetup);
        Messenger.AddListener<WheelResponse>("OnEnterWheel", OnEnterWheel);
        Messenger.AddListener<List<Card>>("OnTeamSetup", OnTeamSetup);
        Messenger.AddListener<GameReference>("EnterGame", EnterGame);
        Messenger.AddListener("ShowSplash", ShowSplash);
        Messenger.AddListener<BoosterPackConfig>("ShowBoosterPurchasedScreen", ShowBoosterPurchasedScreen);

        Messenger.AddListener("MergeTrue", MergeTrue);
        Messenger.AddListener("MergeFalse", MergeFalse);
        Messenger.AddListener("SM_ShowSetupForm", SM_ShowSetupForm);
        Messenger.AddListener<ScreenStuff>("SM_UpdateScreenStuff", SM_UpdateScreenStuff);

        Messenger.AddListener("ShowTutorialPopup", ShowTutorialPopup);

        Messenger.AddListener("ShowNewVersionAvailablePopup", ShowNewVersionAvailablePopup);

        Messenger.AddListener<bool>("OnFBCanvas", OnFBCanvas);

        Messenger.AddListener<int>("ShowEarnedDiamonds", ShowEarnedDiamonds);

        Messenger.AddListener<string>("ShowExtraCardInfoPopup", ShowExtraCardInfoPopup);

        Messenger.AddListener<PreferencesResponse>("OnShowPlayerProfile", OnShowPlayerProfile);

        Messenger.AddListener<GameReference>("OnBlitzIndex", OnBlitzIndex);
        Messenger.AddListener<GameReference>("OnBlitzIndexNotModified", OnBlitzIndexNotModified);
        Messenger.AddListener("OnChallengeBlitzUser", OnChallengeBlitzUser);
        Messenger.AddListener<int>("OnBlitzPingWait", OnBlitzPingWait);
        Messenger.AddListener<GameReference>("OnBlitzPingEnterGame", OnBlitzPingEnterGame);
        Messenger.AddListener("OnBlitzDeclined", OnBlitzDeclined);
        Messenger.AddListener<PreferencesResponse>("TryAgainBlitz", TryAgainBlitz);
        Messenger.AddListener("TryAgainRandomBlitz", TryAgainRandomBlitz);
        Messenger.AddListener("ShowShopAvatars", SM_ShowShopAvatar);
        Messenger.AddListener<GameReference>("OnUserHasActiveBlitz", OnUserHasActiveBlitz);

        Messenger.AddListener("OnAndroidBack", OnAndroidBack);

        Messenger.AddListener<DailyQuestsResponse>("OnDailyQuestsLoginLoaded", OnShowDailyQuestsPopup);
        Messenger.AddListener("OnCompleatedDailyQuestsLoaded", OnShowCompleatedDailyQuestsPopup);

        Messenger.AddListener("OnPingShopResponse", OnPingShopResponse);
    }

    /// <summary>
    /// Goes back only when no sliding popup is open, so the escape key closes popups first.
    /// </summary>
    void OnEscapeButtonEvent()
    {
        if(!SlidingPopup.IsAnyPopupOpened)
            SM_OnBack();
    }

    void OnDisable()
    {
        // Clear the event listeners
        Messenger.RemoveListener<bool>("OnNetwork", OnNetwork);
        Messenger.RemoveListener<string>("OnError", OnError);
        Messenger.RemoveListener<GameReference[]>("OnGamesList", OnGamesList);
        Messenger.RemoveListener<PreferencesResponse[]>("OnFriendsList", OnFriendsList);
        Messenger.RemoveListener<GameReference>("OnSetup", OnSetup);
        Messenger.RemoveListener<WheelResponse>("OnEnterWheel", OnEnterWheel);
        Messenger.RemoveListener<List<Card>>("OnTeamSetup", OnTeamSetup);
        Messenger.RemoveListener<GameReference>("EnterGame", EnterGame);
        Messenger.RemoveListener("ShowSplash", ShowSplash);

        Messenger.RemoveListener("MergeTrue", MergeTrue);
        Messenger.RemoveListener("MergeFalse", MergeFalse);
        Messenger.RemoveListener("SM_ShowSetupForm", SM_ShowSetupForm);
        Messenger.RemoveListener<ScreenStuff>("SM_UpdateScreenStuff", SM_UpdateScreenStuff);

        Messenger.RemoveListener("ShowTutorialPopup", ShowTutorialPopup);

        Messenger.RemoveListener("ShowNewVersionAvailablePopup", ShowNewVersionAvailablePopup);

        Messenger.RemoveListener<bool>("OnFBCanvas", OnFBCanvas);

        Messenger.RemoveListener<int>("ShowEarnedDiamonds", ShowEarnedDiamonds);

        Messenger.RemoveListener<string>("ShowExtraCardInfoPopup", ShowExtraCardInfoPopup);
        Messenger.RemoveListener<BoosterPackConfig>("ShowBoosterPurchasedScreen", ShowBoosterPurchasedScreen);
        Messenger.RemoveListener<PreferencesResponse>("OnShowPlayerProfile", OnShowPlayerProfile);

        Messenger.RemoveListener<GameReference>("OnBlitzIndex", OnBlitzIndex);
        Messenger.RemoveListener<GameReference>("OnBlitzIndexNotModified", OnBlitzIndexNotModified);
        Messenger.RemoveListener("OnChallengeBlitzUser", OnChallengeBlitzUser);
        Messenger.RemoveListener<int>("OnBlitzPingWait", OnBlitzPingWait);
        Messenger.RemoveListener<GameReference>("OnBlitzPingEnterGame", OnBlitzPingEnterGame);
        Messenger.RemoveListener("OnBlitzDeclined", OnBlitzDeclined);
        Messenger.RemoveListener<PreferencesResponse>("TryAgainBlitz", TryAgainBlitz);
        Messenger.RemoveListener("TryAgainRandomBlitz", TryAgainRandomBlitz);
        Messenger.RemoveListener("ShowShopAvatars", SM_ShowShopAvatar);

        Messenger.RemoveListener<GameReference>("OnUserHasActiveBlitz", OnUserHasActiveBlitz);

        Messenger.RemoveListener("OnAndroidBack", OnAndroidBack);

        Messenger.RemoveListener<DailyQuestsResponse>("OnDailyQuestsLoginLoaded", OnShowDailyQuestsPopup);
        Messenger.RemoveListener("OnCompleatedDailyQuestsLoaded", OnShowCompleatedDailyQuestsPopup);

        Messenger.RemoveListener("OnPingShopResponse", OnPingShopResponse);
    }

    /// <summary>
    /// Opens the lobby only when ShowLoginForm returns false, that is when the user is connected,
    /// authenticated and has a complete profile.
    /// </summary>
    void SM_PlayOnline()
    {
        // Display the login screen if we are currently disconnected?
        if (!ShowLoginForm())
        {
            SM_ShowLobby();
        }
    }

    void OnNetwork(bool Connected)
    {
        // Toggle the onlinebutton visibility
        if (btnPlayOnline)
            btnPlayOnline.GetComponent<UIButton>().enabled = Connected;
    }

    public void OnSetupPopupListChange(string val)
    {
    }

    /// <summary>
    /// Logs the message and shows it through PopupStack.
    /// </summary>
    void OnError(string Message)
    {
        DebugUtils.Log(Message);

        PopupStack.Instance.OnShowMessage(Message);
    }

    /// <summary>
    /// Types without a case here, such as None, return null.
    /// </summary>
    GameObject GetView(ViewType viewType)
    {
        // Get the game view object that is attached to this type
        switch (viewType)
        {
            case ViewType.Challenge:
                return viewChallenge;
            case ViewType.Lobby:
                return viewLobby;
            case ViewType.Login:
                return viewLogin;
            case ViewType.SelectTeam:
                return viewSelectTeam;
            case ViewType.Nickname:
                return viewName;
            case ViewType.Setup:
                return viewSetup;
            case ViewType.Shop:
                return viewShop;
            case ViewType.Signup:
                return viewSignup;
            case ViewType.Splash:
                return viewSplash;
            case ViewType.ExtraCards:
                return viewExtraCards;
            case ViewType.Profile:
                return viewProfile;
            case ViewType.HotSeat:
                return viewHotSeat;
            case ViewType.SubChallenges:
                return viewSubChallenges;
            case ViewType.Merge:
                return viewMerge;
            case ViewType.MergeWithFacebook:
                return viewMergeWithFacebook;
            case ViewType.Credits:
                return viewCredits;
            case ViewType.PowerCards:
                return viewPowerCards;
            case ViewType.CraftCards:
                return viewCraftCards;
            case ViewType.CardsUsage:
                return viewCardsUsage;
            case ViewType.BoosterPurchased:
                return viewBoosterPackPurchased;
            case ViewType.Leaderboards:
                return viewLeaderboards;
            case ViewType.Ranks:
                return viewRanks;
            case ViewType.Blitz:
                return viewBlitz;
            case ViewType.MissionPacks:
                return viewMissionsPacks;
            default:
                return null;
        }
    }

    /// <summary>
    /// After a fade to zero alpha, every child panel is set to zero and its own TweenAlpha
    /// disabled, so a fade still running cannot bring a panel back. The root is then deactivated
    /// whatever the target alpha was. The tween is cast to TweenAlpha, so the caller must pass one.
    /// </summary>
    void _OnHideViewFinished(UITweener tween)
    {
        if ((tween as TweenAlpha).to == 0.0f)
        {
            // Set all child panels to 0 alpha and stop their tweens
            UIPanel[] panels = tween.gameObject.GetComponentsInChildren<UIPanel>(true);
            for (int i = 0; i < panels.Length; i++)
            {                                                                                                 
                panels[i].alpha = 0.0f;
                var tweener = panels[i].GetComponent<TweenAlpha>();
                if (tweener != null)
                {
                    tweener.enabled = false;
                }                
            }
        }

        tween.gameObject.SetActive(false);

        if (wasHidedSplash)
        {
            wasHidedSplash = false;
        }
    }

    /// <summary>
    /// Hiding Splash fades the background in and records that Splash was hidden.
    /// </summary>
    private void _HideView(ViewType viewType)
    {
        var go = GetView(viewType);
        _HideGameObjectTween(go);
        if (viewType == ViewType.Splash)
        {
            wasHidedSplash = true;
            _ShowGameObjectTween(background);
        }
    }
    /// <summary>
    /// An inactive object is left alone. Otherwise each UIPanel, including one on the root, starts
    /// an ease-out fade to zero. If the root's tween is running, deactivation is attached as a
    /// one-shot onFinished callback; if not, it happens at once.
    /// </summary>
    private void _HideGameObjectTween(GameObject obj)
    {
        UIPanel[] panels;
        TweenAlpha tweenAlpha;

        if (!obj.activeInHierarchy)
        {
            return;
        }

        panels = obj.GetComponentsInChildren<UIPanel>(true);
        foreach (var panel in panels)
        {
            TweenAlpha.Begin(panel.gameObject, viewFadeDuration, 0.0f);
            tweenAlpha = panel.GetComponent<TweenAlpha>();
            if (tweenAlpha != null)
            {
                tweenAlpha.method = UITweener.Method.EaseOut;
            }
        }

        TweenAlpha tween = obj.GetComponent<TweenAlpha>();
        if (tween.enabled)
        {
            EventDelegate.Add(tween.onFinished, () =>
            {
                this._OnHideViewFinished(tween);
            }, true);
        }
        else
        {
            _OnHideViewFinished(tween);
        }

    }

    /// <summary>
    /// Public entry point so other code can fade any object out with the same rules as a screen.
    /// </summary>
    public void HideObject(GameObject obj)
    {
        _HideGameObjectTween(obj);
    }

    /// <summary>
    /// Forces the root alpha to 1 once the fade ends, keeps the object active and refreshes its
    /// UIPanel so its widgets redraw at full opacity.
    /// </summary>
    void _OnShowViewFinished(UITweener tween)
    {
        var go = tween.gameObject;

        (tween as TweenAlpha).alpha = 1f;
        go.SetActive(true);

        var panel = go.GetComponent<UIPanel>();
        panel.Refresh();
    }

    /// <summary>
    /// Showing Splash fades the background out, the reverse of _HideView.
    /// </summary>
    private void _ShowView(ViewType viewType)
    {
        var go = GetView(viewType);
        _ShowGameObjectTween(go);
        if (viewType == ViewType.Splash)
        {
            wasHidedSplash = false;
            _HideGameObjectTween(background);
        }
    }
    /// <summary>
    /// The object is activated first so that its panels can be found and tweened. Each panel starts
    /// at alpha 0.01 and eases in to 1, and the root's onFinished then runs _OnShowViewFinished
    /// once, or it runs at once if the tween is not active.
    /// </summary>
    private void _ShowGameObjectTween(GameObject obj)
    {
        UIPanel[] panels;
        TweenAlpha tweenAlpha;

        obj.SetActive(true);

        panels = obj.GetComponentsInChildren<UIPanel>(true);
        foreach (var panel in panels)
        {
            panel.alpha = 0.01f;
            TweenAlpha.Begin(panel.gameObject, viewFadeDuration, 1.0f);
            tweenAlpha = panel.GetComponent<TweenAlpha>();
            if (tweenAlpha != null)
            {
                tweenAlpha.method = UITweener.Method.EaseIn;
            }
        }

        TweenAlpha tween = obj.GetComponent<TweenAlpha>();
        if (tween.enabled)
        {
            EventDelegate.Add(tween.onFinished, () =>
            {
                this._OnShowViewFinished(tween);
            }, true);
        }
        else
        {
            _OnShowViewFinished(tween);
        }
    }

    /// <summary>
    /// Public entry point so other code can fade any object in with the same rules as a screen.
    /// </summary>
    public void ShowObject(GameObject obj)
    {
        _ShowGameObjectTween(obj);
    }

    /// <summary>
    /// If the target is already on top, nothing changes. If the target is deeper in the stack,
    /// everything down to and including it is popped so that it is pushed once on top. Example:
    /// [Splash, Lobby, Setup, ExtraCards] and Lobby gives pops down to [Splash]; ExtraCards, the
    /// old top, fades out; Lobby is pushed, giving [Splash, Lobby].
    /// </summary>
    GameObject ChangeView(ViewType viewType, bool isMain)
    {
        // pop and hide the current screen
        if (viewPath.Count > 0)
        {
            // The old top's type is captured before any pops, so the screen that fades out is the
            // one that was visible.
            ViewType type = viewPath.Peek().type;

            if (type == viewType)
            {
                return GetView(type);
            }

            // remove the views from the stack if it is in it...
            if (StackContains(viewType))
            {
                while (viewPath.Peek().type != viewType)
                {
                    viewPath.Pop();
                }

                viewPath.Pop();
            }

            // Going to Blitz or Lobby also drops Setup and ExtraCards entries left on top, so
            // going back from there skips the setup flow.
            while ((viewType == ViewType.Blitz || viewType == ViewType.Lobby) && 
                   (viewPath.Peek().type == ViewType.Setup || viewPath.Peek().type == ViewType.ExtraCards))
            {
                viewPath.Pop();
            }

            _HideView(type);
        }

        // Splash always becomes the only entry in the stack.
        if (viewType == ViewType.Splash)
        {
            viewPath.Clear();
        }

        //push and show the new screen
        viewPath.Push(new View(viewType, isMain));

        _ShowView(viewPath.Peek().type);
        return GetView(viewPath.Peek().type);
    }

    /// <summary>
    /// Linear search over the stack, from top to bottom.
    /// </summary>
    bool StackContains(ViewType viewType)
    {
        foreach (View view in viewPath)
        {
            if (view.type == viewType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stack.Peek throws InvalidOperationException when the stack is empty.
    /// </summary>
    public View GetCurrentView()
    {
        return this.viewPath.Peek();
    }

    /// <summary>
    /// Entries are skipped while the one below has a lower isBanner value than the current entry
    /// (false counts as 0, true as 1) or the same type. Example: current Shop with isBanner true
    /// above X (false) and Y (true): Shop and X are skipped and Y becomes the target. When the
    /// target is Blitz the stack is restored untouched and SM_ShowBlitz requests fresh data
    /// instead.
    /// </summary>
    GameObject ChangeViewBack()
    {
        View current = this.viewPath.Peek();
        this.ViewBeforeBack = current;

        Stack<View> temp = new Stack<View>();
        while (Convert.ToInt32(viewPath.Peek().isBanner) < Convert.ToInt32(current.isBanner) ||
            viewPath.Peek().type == current.type)
        {
            temp.Push(viewPath.Pop());
        }

        if (viewPath.Peek().type == ViewType.Blitz) 
        {
            // back to blitz fragment
            while (temp.Count != 0)
            {
                viewPath.Push(temp.Pop());
            }
            SM_ShowBlitz();
        }
        else
        {
            while (temp.Count != 0)
            {
                viewPath.Push(temp.Pop());
            }
            // The current screen fades out, and the entries that were skipped are popped and
            // deactivated without a fade before the target fades in.
            _HideView(viewPath.Pop().type);
            while (Convert.ToInt32(viewPath.Peek().isBanner) < Convert.ToInt32(current.isBanner) ||
                viewPath.Peek().type == current.type)
            {
                GetView(viewPath.Pop().type).SetActive(false);
            }

            _ShowView(viewPath.Peek().type);
        }

        return GetView(viewPath.Peek().type);
    }

    /// <summary>
    /// ChangeView clears the stack for Splash, so this resets all navigation.
    /// </summary>
    public void ShowSplash()
    {
        ChangeView(ViewType.Splash, true);
        UpdateUserData();
    }

    public void ShowBoosterPurchasedScreen(BoosterPackConfig booster)
    {
        // The view is shown first and then given the booster data.
        ChangeView(ViewType.BoosterPurchased, false);
        viewBoosterPackPurchased.GetComponent<BoosterPurchased>().SetConfigData(booster);
    }

    /// <summary>
    /// Resets the stack to Splash alone without showing or hiding any GameObject; the caller is
    /// responsible for what is visible.
    /// </summary>
    public void ReInputSplash()
    {
        viewPath.Clear();
        viewPath.Push(new View(ViewType.Splash, true));
    }

    public void SM_ShowLoginForm()
    {
        // Login and Signup share LoginForm, so the mode is set before the view appears.
        viewLogin.GetComponent<LoginForm>().Mode = LoginForm.Methods.Login;
        ChangeView(ViewType.Login, false);
    }

    public void SM_ShowSelectTeamForm()
    {
        ChangeView(ViewType.SelectTeam, false);
    }

    public void ShowMergeWithFacebookForm()
    {
        ChangeView(ViewType.MergeWithFacebook, true);
    }

    public void ShowMergeForm()
    {
        ChangeView(ViewType.Merge, true);
    }
    public void SM_ShowCreditsForm()
    {
        ChangeView(ViewType.Credits, true);
    }

    public void ShowExtraCardsForm()
    {
        // A fresh shop ping is requested before the screen opens.
        ShopController.Instance.RequestPing();
        ChangeView(ViewType.ExtraCards, true);
    }

    public void SM_ShowPowerCardsForm()
    {
        if (!ShowLoginForm())
        {
            ShopController.Instance.RequestPing();
            ChangeView(ViewType.PowerCards, true);
            KontagentEventTracker.Instance.SendEvent("ViewPowerCards", new object[] { Platform.name });
            UpdateUserData();
        }
    }

    public void SM_ShowCraftCardsForm()
    {
        ChangeView(ViewType.CraftCards, true);
    }

    public void SM_ShowCardsUsageForm()
    {
        ChangeView(ViewType.CardsUsage, true);
    }

    /// <summary>
    /// Logs out through NetworkController, then shows Splash unless it is already on top.
    /// </summary>
    void SM_Logout()
    {
        NetworkController.Instance.LogOut();

        if (viewPath.Peek().type != ViewType.Splash)
        {
            ShowSplash();
        }
    }

    /// <summary>
    /// Closes the merge popup, confirms the account merge and goes back to Splash.
    /// </summary>
    void MergeTrue()
    {
        Messenger.Broadcast("ClosePopup");
        NetworkController.Instance.MergeFacebookAccount(true);
        ShowSplash();
    }

    /// <summary>
    /// Closes the merge popup, declines the merge and goes back one screen.
    /// </summary>
    void MergeFalse()
    {
        Messenger.Broadcast("ClosePopup");
        NetworkController.Instance.MergeFacebookAccount(false);
        SM_OnBack();
    }

    public void SM_ShowSignUpForm()
    {
        viewSignup.GetComponent<LoginForm>().Mode = LoginForm.Methods.Signup;
        ChangeView(ViewType.Signup, false);
    }

    public void ShowNameForm()
    {
        ChangeView(ViewType.Nickname, true);
    }

    /// <summary>
    /// Clears any accepted challenge so that a later setup from the lobby starts without one.
    /// </summary>
    public void SM_ShowLobby()
    {
        if (!ShowLoginForm())
        {
            accepted = null;
            ChangeView(ViewType.Lobby, true);
            UpdateUserData();
        }
    }

    
    public void SM_ShowLeaderboards()
    {
        if (!ShowLoginForm())
        {
            ChangeView(ViewType.Leaderboards, true);
        }
    }
    
    public void SM_ShowRanks()
    {
        if (!ShowLoginForm())
        {
            ChangeView(ViewType.Ranks, true);
        }
    }

    /// <summary>
    /// Only requests blitz data; the Blitz view opens when the response event arrives.
    /// </summary>
    public void SM_ShowBlitz()
    {
        if (!ShowLoginForm())
        {
            NetworkController.Instance.GetBlitz();
        }
    }

    void SM_PlayBlitz()
    {
        if (!ShowLoginForm())
        {
            // Sets the game mode before the request so that FindStartScreen returns to Blitz after
            // the match.
            GameController.gameMode = GameMode.Online;
            SM_ShowBlitz();
        }
    }

    /// <summary>
    /// Opens the Blitz view and hands the reference to the form.
    /// </summary>
    void OnBlitzIndexNotModified(GameReference gr)
    {
        ChangeView(ViewType.Blitz, true);
        viewBlitz.GetComponent<BlitzForm>().OpenBlitz(gr);
    }

    /// <summary>
    /// Chooses by gameState. State 2 opens a confirmation popup. A reference with a target player
    /// and a state other than 1 loads the game unless a scene is already loading. Otherwise, when
    /// not loading, the Blitz view is shown and any random-match popup is closed. While loading,
    /// Splash is shown.
    /// </summary>
    void OnBlitzIndex(GameReference gr)
    {
        if (gr.gameState == 2)
        {
            // battle we're in is start now
            if (viewPath.Count == 1 && viewPath.Peek().type == ViewType.Splash)
            {
                // With only Splash on the stack it is faded in again before the popup opens.
                this._ShowView(viewPath.Peek().type);
            }

            accepted = gr;
            challengedUser = gr.toPlayer;
            viewBlitz.GetComponent<BlitzForm>().UpdateBlitzForm(gr);
            GameObject popupBlitzConfirmation = (GameObject)Instantiate(ResourcesHelper.Load("HUD/BlitzConfirmationPopup", typeof(GameObject)) as GameObject);

            popupBlitzConfirmation.GetComponentInChildren<BlitzConfirmationPopup>().SetObjects(gr);

            var popup = popupBlitzConfirmation.GetComponent<ConfirmPopup>();
            // Cancel closes the popup and cancels the lobby game; choice 1 opens Setup in Blitz
            // mode for this reference.
            popup.onCancel = () =>
            {
                PopupStack.Instance.OnClose();
                NetworkController.Instance.CancelLobbyBlitzGame(gr);
            };
            popup.onChoice1 = () =>
            {
                if (challengedUser != null)
                {
                    challengedUser.Id = 0; // cause of uncorrect work of OnSetup event
                }
                SM_ShowSetupForm(OnlineGameMode.Blitz);
            };
            popup.Lifetime = 0;
            popup.stopBubble = true;

            PopupStack.Instance.OpenPopup(popupBlitzConfirmation);
        }
        else if (gr.toPlayer.Id != 0 && gr.gameState != 1 && !SceneLoader.Instance.IsLoading)
        {
            SceneLoader.LoadOnlineGame(gr);
        }
        else if (!SceneLoader.Instance.IsLoading)
        {
            // Show Blitz Fragment
            ChangeView(ViewType.Blitz, true);
            viewBlitz.GetComponent<BlitzForm>().UpdateBlitzForm(gr);

            if (BlitzRandomPopup != null)
            {
                PopupStack.Instance.OnClose();
            }
        }
        else if (SceneLoader.Instance.IsLoading)
        {
            ShowSplash();
        }
    }

    /// <summary>
    /// Takes the pending reference from BlitzMatchListener and shows Splash if there is none.
    /// Otherwise it accepts the game, records the reference and opponent, and opens Setup in Blitz
    /// mode. It then clears the static flag, which only stores false, and the listener's reference,
    /// so each match is handled once.
    /// </summary>
    void OnChallengeBlitzUser()
    {
        GameReference gr = BlitzMatchListener.Instance.GetGameReference();

        if (gr == null)
        {
            ShowSplash();
            return;
        }
        else if (PopupStack.CurrentPopupType == PopupIdentifier.PopupType.ChallengeHasBeenMade) // blitz made by ourself
        {
            PopupStack.Instance.OnClose();
        }
        // Sent blitz color
        NetworkController.Instance.AcceptBlitzGame(gr);

        accepted = gr;
        challengedUser = gr.toPlayer;

        if (challengedUser != null)
        {
            challengedUser.Id = 0; // cause of uncorrect work of OnSetup event
        }

        SM_ShowSetupForm(OnlineGameMode.Blitz);
        acceptedBlitzMatch = false;
        BlitzMatchListener.Instance.ClearGameReference();
    }

    /// <summary>
    /// While Profile is already on top, it broadcasts OnShowTabProfile instead of requesting the
    /// list again and changing the view.
    /// </summary>
    public void SM_ShowProfile()
    {
        if (!ShowLoginForm())
        {
            if (viewPath.Peek().type != ViewType.Profile)
            {
                NetworkController.Instance.FetchGamesList();
                ShopController.Instance.RequestPing();
                ChangeView(ViewType.Profile, true);
                UpdateUserData();
            }
            else
                Messenger.Broadcast("OnShowTabProfile");
        }
    }

    public void OnGamesList(GameReference[] games)
    {
    }

    /// <summary>
    /// Tells listeners to rebuild the friends list.
    /// </summary>
    public void OnFriendsList(PreferencesResponse[] games)
    {
        Messenger.Broadcast("OnBuildFriendsList");
    }


    /// <summary>
    /// Clears onlineGameMode. Setup opens at once only if some team is owned; otherwise it waits
    /// for the shop ping, and OnPingShopResponse then chooses between Setup and SelectTeam.
    /// </summary>
    public void SM_ShowSetupForm()
    {
        onlineGameMode = OnlineGameMode.None;

        if (this.isAnyTeamBought())
        {
            ShopController.Instance.RequestPing();
            ChangeView(ViewType.Setup, true);
        }
        else
        {
            ShopController.Instance.RequestPing();

            this.waitForShopPing = true;
        }
    }

    /// <summary>
    /// Same as the parameterless overload but keeps the given mode and broadcasts OnSetupFormShow
    /// after opening Setup.
    /// </summary>
    public void SM_ShowSetupForm(OnlineGameMode ogm)
    {
        onlineGameMode = ogm;

        if (this.isAnyTeamBought())
        {
            ShopController.Instance.RequestPing();
            ChangeView(ViewType.Setup, true);
            Messenger.Broadcast("OnSetupFormShow");
        }
        else
        {
            ShopController.Instance.RequestPing();

            this.waitForShopPing = true;
        }
    }

    /// <summary>
    /// Set when Setup was requested before any team was known to be owned; cleared by
    /// OnPingShopResponse and SM_OnBack.
    /// </summary>
    private bool waitForShopPing = false;
    /// <summary>
    /// Daily quests response kept while sub-challenges load and replayed by OnSubChallengesLoaded.
    /// </summary>
    private DailyQuestsResponse waitResponse = null;
    /// <summary>
    /// Acts only when a setup request is waiting, and clears the flag in every case, so one ping
    /// answers one request.
    /// </summary>
    public void OnPingShopResponse()
    {
        if (this.waitForShopPing)
        {
            if (this.isAnyTeamBought())
            {
                ChangeView(ViewType.Setup, true);
            }
            else
            {
                this.ChangeView(ViewType.SelectTeam, false);
            }
        }
        this.waitForShopPing = false;
    }

    /// <summary>
    /// Checks every team's product and returns true if any has stockedValue above 0; a missing
    /// product counts as not owned.
    /// </summary>
    public bool isAnyTeamBought()
    {
        int cnt = TeamsConfig.Instance.GetCountTeams();

        bool isAnyTeamBought = false;

        for (int i = 0; i < cnt; ++i)
        {
            TeamConfig conf = TeamsConfig.Instance.teams[i];

            Product prod = ShopController.Instance.GetProduct(conf.sku);

            if (prod != null && prod.stockedValue > 0)
            {
                isAnyTeamBought = true;
            }
        }

        return isAnyTeamBought;
    }

    public void GetCards()
    {
        // Requests the card summary for the current online mode, deck type and game type.
        ShopController.Instance.RequestSummary(onlineGameMode, currentDeckType, currentGameType);
    }

    /// <summary>
    /// With no team chosen it shows a message and returns without resetting boostIsSetup. Otherwise
    /// the setup call is made with the stored team, game and deck values, and a false result is
    /// only logged.
    /// </summary>
    void OnTeamSetup(List<Card> extraCards)
    {
        if (currentTeamId == 0)
        {
            PopupStack.Instance.OnShowMessage("Please choose your team");
            return;
        }
        else if (NetworkController.Instance.MakeSetupCall(currentTeamId, extraCards, accepted, challengedUser, onlineGameMode, addToFriends, currentGameType, currentDeckType))
        {
        }
        else
        {
            DebugUtils.LogError("server connection failed");
        }
        this.boostIsSetup = false;
    }

    public void SetCurrentTeamId(int teamId)
    {
        currentTeamId = teamId;
    }

    public void SetCurrentGameType(int type)
    {
        currentGameType = type;
    }

    public void SetCurrentDeckType(int type)
    {
        currentDeckType = type;
    }

    public int GetCurrentTeamId()
    {
        return currentTeamId;
    }

    /// <summary>
    /// Clears the accepted challenge and opponent first. When no team is owned and the avatar is
    /// still the default, the chosen team's default avatar is saved and the profile marked dirty.
    /// Afterwards a shop ping is always requested.
    /// </summary>
    void OnSetup(GameReference Game)
    {
        accepted = null;
        challengedUser = null;

        if (!isAnyTeamBought() && AvatarsConfig.instance.GetCurrentAvatar().uid == AvatarsConfig.instance.GetDefaultAvatarUID())
        {
            PlayerPrefsExt.SetInt("avatar_id", TeamsConfig.Instance.GetTeamByUID(Game.team).DefaultAvatarID);
            PlayerPrefsExt.Save();
            NetworkController.IsProfileDirty = true;
            Messenger.Broadcast("UpdateMyAvatar");
        }
           

        // && binds tighter than ||: this enters a non-challenge game with gameId above 0, or a
        // challenge whose gameState is 3 or higher.
        if (Game.gameId > 0 && !Game.isChallenge ||
            Game.gameState >= 3 && Game.isChallenge)
        {
            EnterGame(Game);
        }
        else if (Game.isChallenge)
        {
			// The popup lifetime comes from the game's disposeSettings when present and falls back
			// to the GameSettings value.
			int lifetime;
			if(Game.disposeSettings!=null){
				lifetime =  Game.disposeSettings.challengeHasBeenMadeScreenLifetimeSecs;
			}else{
				lifetime = GameSettings.challengeHasBeenMadeScreenLifetimeSecs;
			}

            // Show 'Your challenge has been made' popup
            if (Game.toPlayer.Id != 0)
            {                
                if (blitzChallengePopup == null)
                {
                    var popup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/BlitzChallengeHasBeenMadePopup", typeof(GameObject)) as GameObject);
                    blitzChallengePopup = popup;
                    popup.GetComponentInChildren<BlitzChallengeHasBeenMadePopup>().UpdateInfo(Game);
                    ConfirmPopup blitzPopup = popup.GetComponent<ConfirmPopup>();

                    // Cancel declines the game; choice 1 cancels the lobby game and opens the
                    // Blitz view on its new-game tab.
                    blitzPopup.onCancel = () =>
                    {
                        NetworkController.Instance.DeclineBlitzGame(Game);
                    };

                    blitzPopup.onChoice1 = () =>
                    {
                        NetworkController.Instance.CancelLobbyBlitzGame(Game);
                        ChangeView(ViewType.Blitz, true);
                        viewBlitz.GetComponent<BlitzForm>().SM_ShowTabNewGame();
                    };
                    blitzPopup.Lifetime = lifetime;
                    blitzPopup.stopBubble = true;

                    PopupStack.Instance.OpenPopup(popup);
                }
                else
                {
                }
            }
            else
            {
                // A random match with no target player reuses the open popup when there is one,
                // updating its data and lifetime instead of stacking a second popup.
                if (blitzRandomPopup == null)
                {
                    var popup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/BlitzRandomHasBeenMade", typeof(GameObject)) as GameObject);
                    popup.GetComponentInChildren<BlitzRandomHasBeenMadePopup>().SetObjects(Game);
                    blitzRandomPopup = popup;
                    ConfirmPopup rndPopup = popup.GetComponent<ConfirmPopup>();

                    rndPopup.Lifetime = lifetime;
                    rndPopup.stopBubble = true;
                    PopupStack.Instance.OpenPopup(popup);
                }
                else
                {
                    blitzRandomPopup.GetComponentInChildren<BlitzRandomHasBeenMadePopup>().SetObjects(Game);
                    ConfirmPopup bdwPopup = blitzRandomPopup.GetComponent<ConfirmPopup>();

                    bdwPopup.Lifetime = lifetime;
                    bdwPopup.stopBubble = true;
                }
            }
        }
        else
        {
            // Show the 'Your request has been queued message'
            GameObject popup = (GameObject)Instantiate(gameQueuedPrefab);

            popup.GetComponent<GameQueuedPopup>().Init(Game);

            Callback callback = new Callback(OnGameQueued);

            // The queued popup runs OnGameQueued as its callback.
            PopupStack.Instance.OpenPopup(popup, callback, null, null);
        }

        ShopController.Instance.RequestPing();
    }

    void OnBlitzPingWait(int time)
    {
    }

    /// <summary>
    /// Loads the online game for the reference sent with the event.
    /// </summary>
    void OnBlitzPingEnterGame(GameReference gr)
    {
        SceneLoader.LoadOnlineGame(gr);
    }

    public void OnGameQueued()
    {
        //We need to close the queued game popup so as to not interfere with user switching back and fro, between screens.

        PopupStack.Instance.OnClose();

        // May show a login or name screen instead, because SM_ShowLobby checks ShowLoginForm.
        SM_ShowLobby();
    }

    /// <summary>
    /// Opens the challenge screen only after ShowLoginForm allows it.
    /// </summary>
    public void SM_ShowChallengeForm()
    {
        if (!ShowLoginForm())
        {
            ChangeView(ViewType.Challenge, false);
        }
    }

    public void SM_ShowHotSeatForm()
    {
        ChangeView(ViewType.HotSeat, false);
    }

    /// <summary>
    /// Runs as a coroutine so the loading popup can stay on screen while the view changes.
    /// </summary>
    public void SM_ShowSubChallengesForm()
    {
        StartCoroutine(ShowSubChallengesCoroutine());
    }

    /// <summary>
    /// Prepares the loading popup with the pack's localized name and thumbnail, then yields every
    /// frame until the texture has been assigned. It opens the popup, waits 1 s, changes to
    /// SubChallenges, waits 1.5 s and closes the popup, then waits 0.8 s more before broadcasting
    /// OnSubChallengesLoaded, which releases a daily quests popup that was held back.
    /// </summary>
    IEnumerator ShowSubChallengesCoroutine()
    {

        GameObject timer = (GameObject)Instantiate(ResourcesHelper.Load("HUD/LoadingSubChallengesPopup", typeof(GameObject)) as GameObject);

        var title = timer.transform.Find("BackModeName").GetComponentInChildren<UILabel>();
        title.text = Localization.Localize(ChallengesForm.currentChallengePack.name);

        var texture = timer.transform.Find("BackSprite").GetComponentInChildren<UITexture>();

        ResourcesHelper.LoadSingleTexture(texture, ChallengesForm.currentChallengePack.thumbnailUrl);

        while (texture.mainTexture == null) yield return null;
        
        texture.MakePixelPerfect();

        PopupStack.Instance.OpenPopup(timer);

        // Set only after the popup opens, so a daily quests response that arrives while the
        // texture loads is not deferred.
        IsSubChallengesloading = true;

        yield return new WaitForSeconds(1f);
        
        ChangeView(ViewType.SubChallenges, false);

        yield return new WaitForSeconds(1.5f);
        
        timer.SendMessage("SM_ClosePopup");

        IsSubChallengesloading = false;

        yield return new WaitForSeconds(0.8f);

        Messenger.Broadcast("OnSubChallengesLoaded");

    }

    public void SM_ShowOrderChallenges()
    {
        ChallengesForm.currentChallengePack = ChallengesConfigCacheManager.Instance.GetChallengePackByUID(10001);
        SM_ShowSubChallengesForm();
    }

    public void SM_ShowChaosChallenges()
    {
        ChallengesForm.currentChallengePack = ChallengesConfigCacheManager.Instance.GetChallengePackByUID(10002);
        SM_ShowSubChallengesForm();
    }

    public void SM_ShowPiratesChallenges()
    {
        ChallengesForm.currentChallengePack = ChallengesConfigCacheManager.Instance.GetChallengePackByUID(10003);
        SM_ShowSubChallengesForm();
    }

    public void ShowTeamChallenges(int teamId)
    {
        // The pack UID is 10000 plus the team id, for example team 5 gives UID 10005.
        ChallengesForm.currentChallengePack = ChallengesConfigCacheManager.Instance.GetChallengePackByUID(10000 + teamId);
        SM_ShowSubChallengesForm();
    }

    public void SM_ShowMissionsPack()
    {
        ChangeView(ViewType.MissionPacks, false);
    }

    /// <summary>
    /// Chooses by gameState: 2 shows the accept-or-decline popup, 1 shows the un-challenge popup, 3
    /// to 6 load the game, 7 and 8 show the cancelled and declined messages, and any other value
    /// shows the not-found message. State 2 is tested first, so the range test only catches 3 to 6.
    /// </summary>
    void EnterGame(GameReference Game)
    {
        if (Game.gameState == 2)
        {
            accepted = Game;
            challengedUser = Game.toPlayer;

            GameObject popup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/AcceptOrDeclinePopup", typeof(GameObject)) as GameObject);
            // Accepting clears the opponent's Id and opens Setup with no online mode.
            popup.GetComponent<AcceptOrDeclinePrefabController>().SetNickName(new Callback(delegate ()
            {
                if (challengedUser != null)
                {
                    challengedUser.Id = 0; // cause of uncorrect work of OnSetup event
                }
                SM_ShowSetupForm();
            }), Game);
            popup.GetComponent<AcceptOrDeclinePrefabController>().NickName.text = Game.toPlayer.Name;

            UITexture textureAvatar = popup.GetComponentInChildren<UITexture>();
            textureAvatar.mainTexture = AvatarsConfig.instance.GetAvatarByUID(Game.toPlayer.avatarId).SpriteLoader;

            // A material is created from the texture's shader when none exists, so SetColor has a
            // target.
            if (textureAvatar.material == null)
            {
                Material tempMaterial = new Material(textureAvatar.shader);
                tempMaterial.mainTexture = textureAvatar.mainTexture;
                textureAvatar.material = tempMaterial;
            }

            Color color = TeamColorsConfig.Instance.GetTeamColorByUID(Game.toPlayer.colorHost);

            // A white result from the lookup falls back to the team 1 color here; the state 1
            // branch below falls back to team 2.
            if (color != Color.white)
            {
                textureAvatar.material.SetColor("_TeamColor", color);
            }
            else
            {
                textureAvatar.material.SetColor("_TeamColor", TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_1).color);
            }
            PopupStack.Instance.OpenPopup(popup, false, Vector3.zero);
        }
        else if (Game.gameState == 1)
        {
            GameObject popup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/UnChalengePopup", typeof(GameObject)) as GameObject);
            popup.GetComponent<AcceptOrDeclinePrefabController>().SetNickName(Game);
            popup.GetComponent<AcceptOrDeclinePrefabController>().NickName.text = Game.toPlayer.Name;

            UITexture textureAvatar = popup.GetComponentInChildren<UITexture>();
            textureAvatar.mainTexture = AvatarsConfig.instance.GetAvatarByUID(Game.toPlayer.avatarId).SpriteLoader;

            if (textureAvatar.material == null)
            {
                Material tempMaterial = new Material(textureAvatar.shader);
                tempMaterial.mainTexture = textureAvatar.mainTexture;
                textureAvatar.material = tempMaterial;
            }

            Color color = TeamColorsConfig.Instance.GetTeamColorByUID(Game.toPlayer.colorHost);

            if (color != Color.white)
            {
                textureAvatar.material.SetColor("_TeamColor", color);
            }
            else
            {
                textureAvatar.material.SetColor("_TeamColor", TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_2).color);
            }

            PopupStack.Instance.OpenPopup(popup, false, Vector3.zero);
        }
        else if (Game.gameState > 1 && Game.gameState < 7)
        {
            SceneLoader.LoadOnlineGame(Game);
        }
        else if (Game.gameState == 7)
        {
            PopupStack.Instance.OnShowMessage("const_GameWasCanceled");
        }
        else if (Game.gameState == 8)
        {
            PopupStack.Instance.OnShowMessage("const_GameWasDeclined");
        }
        else
        {            
            PopupStack.Instance.OnShowMessage("const_OpponentNotFoundYet");
        }
    }

    /// <summary>
    /// Only requests wheel data; OnEnterWheel receives the response.
    /// </summary>
    void SM_Wheel()
    {
        NetworkController.Instance.GetWheelInfo();
    }

    void OnEnterWheel(WheelResponse response)
    {
        DebugUtils.Log("on enter wheel");
        // The response is stored in a static field before the scene loads, so the wheel scene can
        // read it.
        WheelOfFortune.initializeData = response;

        SceneLoader.LoadWheelOfFortune();
    }

    void SM_ShowShop()
    {
        SM_ShowShop(false);
    }

    /// <summary>
    /// Requires a passed login check, then shows the shop and requests a ping.
    /// </summary>
    void SM_ShowShop(bool skipCheck)
    {
        if (!ShowLoginForm())
        {
            ChangeView(ViewType.Shop, true);
            ShopController.Instance.RequestPing();
        }
    }

    /// <summary>
    /// Opens the shop unless it is already the current view.
    /// </summary>
    void SM_ShowShopBank()
    {
        if (viewPath.Peek().type != ViewType.Shop)
        {
            SM_ShowShop(false);
        }
    }

    /// <summary>
    /// The second check is needed because SM_ShowShop may show a login or name screen instead. The
    /// cards tab is selected only if Shop is really on top.
    /// </summary>
    public void SM_ShowShopCards()
    {
        if (viewPath.Peek().type != ViewType.Shop)
        {
            SM_ShowShop(true);
        }

        if (viewPath.Peek().type == ViewType.Shop)
        {
            Messenger.Broadcast("OnShowTabCards");

            UITab.current = TabsInShopContainer.transform.FindChild("Button2Cards").gameObject.GetComponent<UITab>();
            UITab.current.isChecked = true;
        }
    }

    /// <summary>
    /// Same pattern as SM_ShowShopCards for the avatars tab.
    /// </summary>
    void SM_ShowShopAvatar()
    {
        if (viewPath.Peek().type != ViewType.Shop)
        {
            SM_ShowShop(true);
        }

        if (viewPath.Peek().type == ViewType.Shop)
        {
            Messenger.Broadcast("OnShowTabAvatar");

            UITab.current = this.TabsInShopContainer.transform.FindChild("Button3Avatars").gameObject.GetComponent<UITab>();
            UITab.current.isChecked = true;
        }
    }

    /// <summary>
    /// Same pattern as SM_ShowShopCards for the colors tab.
    /// </summary>
    void SM_ShowShopColor()
    {
        if (viewPath.Peek().type != ViewType.Shop)
        {
            SM_ShowShop(true);
        }

        if (viewPath.Peek().type == ViewType.Shop)
        {
            Messenger.Broadcast("OnShowTabColor");

            UITab.current = TabsInShopContainer.transform.FindChild("Button4Colors").gameObject.GetComponent<UITab>();
            UITab.current.isChecked = true;
        }
    }

    void SM_SetHotSeatMode()
    {
        // The hot-seat singleton is set up before either form opens.
        HotSeatController.Instance.SetupSingleton();

        // A saved hot-seat game ("HSGD") opens the hot-seat form, to continue it or start anew.
        if (GameController.HasHotSeatGameData())
        {
            SM_ShowHotSeatForm();
        }
        else
        {
            SM_ShowSetupForm();
        }
    }

    public void SM_OpenNewsPage()
    {
        // Opens the news page through GameSettings.
        GameSettings.instance.OpenNewsPage();
    }

    public void SM_OpenHelpPage()
    {
        // Opens the guide page through GameSettings.
        GameSettings.instance.OpenGuidePage();
    }

    public void ShowExtraCardInfoPopup(string sku)
    {
        // The popup loads the card description for the given sku and opens without its default
        // position.
        var popup = (GameObject)Instantiate(extraCardInfoPopup);
        popup.GetComponentInChildren<NewExtraCardDescriptionPopup>().Load(sku);
        PopupStack.Instance.OpenPopup(popup, false, Vector3.zero);
    }

    /// <summary>
    /// Builds the invite text from the localized base message and, when the player has a nickname,
    /// appends a space and the formatted nickname line. Example: nickname "Sam" gives the base
    /// text, a space, then the const_FBInviteMsgUsername text with "Sam" substituted. The text is
    /// sent as an "apprequests" dialog through FacebookAndroid.
    /// </summary>
    public void SM_OnInvite()
    {
        string friendName = NicknamesController.GetMainPlayerNickname();
        string inviteMsg = Localization.Localize("const_FBInviteMsg");

        if (!string.IsNullOrEmpty(friendName))
        {
            inviteMsg = inviteMsg + " " + string.Format(Localization.Localize("const_FBInviteMsgUsername"), friendName);
        }

        var parameters = new Dictionary<string, string>();
        parameters.Add("title", Localization.Get("const_InviteFriend"));
        parameters.Add("method", "apprequests");
        parameters.Add("message", inviteMsg);
        FacebookAndroid.showDialog("apprequests", parameters);
    }

    void ShowEarnedDiamonds(int countCrystals)
    {
        var popup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/EarnedCrystalsPopup", typeof(GameObject)) as GameObject);
        var label = popup.transform.Find("Popup/Label").gameObject.GetComponent<UILabel>();
        string textLabel = Localization.Localize("lbl_YouEarned");
        string textFollow = " ";
        string textEnd;
        // Exactly 1 uses the singular key; every other count, including 0, uses the plural.
        // Example: 3 gives the localized "lbl_YouEarned", a space, then the plural text formatted
        // with 3.
        if (countCrystals == 1)
        {
            textEnd = Localization.Localize("const_Crystal");
        }
        else
        {
            textEnd = Localization.Localize("const_Crystals");
        }
        label.text = textLabel + textFollow + string.Format(textEnd, countCrystals);

        PopupStack.Instance.OpenPopup(popup, false, Vector3.zero);
    }

    /// <summary>
    /// The popup is opened before InitData fills it with the player's data.
    /// </summary>
    public void OnShowPlayerProfile(PreferencesResponse pr)
    {
        var popup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/PlayerProfilePopup", typeof(GameObject)) as GameObject);
        PopupStack.Instance.OpenPopup(popup);
        popup.GetComponentInChildren<PlayerProfileInfo>().InitData(pr);
    }
    
    /// <summary>
    /// Starts a fresh blitz with no accepted game and no chosen opponent.
    /// </summary>
    public void SM_ButtonNewBlitz()
    {
        accepted = null;
        challengedUser = null;
        SM_ShowSetupForm(OnlineGameMode.Blitz);
    }

    /// <summary>
    /// After a decline, fresh blitz data is requested.
    /// </summary>
    void OnBlitzDeclined()
    {
        SM_ShowBlitz();
    }

    /// <summary>
    /// Repeats the setup call against the given user with the stored team, game and deck settings
    /// and an empty card list; only the last argument differs from TryAgainRandomBlitz.
    /// </summary>
    void TryAgainBlitz(PreferencesResponse user)
    {
        challengedUser = user;
        NetworkController.Instance.MakeSetupCall(currentTeamId, new List<Card>(), accepted, challengedUser, onlineGameMode, addToFriends, currentGameType, currentDeckType, false);
    }

    void TryAgainRandomBlitz()
    {
        // Keeps the current opponent and passes true as the last argument.
        NetworkController.Instance.MakeSetupCall(currentTeamId, new List<Card>(), accepted, challengedUser, onlineGameMode, addToFriends, currentGameType, currentDeckType, true);
    }

    /// <summary>
    /// Returns false only when the user is connected, authenticated and has a complete profile; in
    /// every other case it shows a message or a form and returns true, and callers stop. An
    /// incomplete profile opens the name form; an unauthenticated user sees a platform error or the
    /// login form.
    /// </summary>
    public bool ShowLoginForm()
    {
        if (!NetworkController.IsConnected)
        {
            NetworkController.Instance.FormatAndDisplayError("const_ConnectingToServer");
        }
        else if (NetworkController.IsAuthenticated)
        {
            // Display the profile creation screen..
            if (NetworkController.IsComplete)
            {
                return false;
            }
            ShowNameForm();
        }
        else if (NetworkController.IsConnected)
        {
            // Show the login screen...
            if (FacebookController.IsAvailable)
            {
                PopupStack.Instance.OnShowMessage("error_FbNotLoggedIn");
            }
            else if (KongregateController.IsAvailable)
            {
                PopupStack.Instance.OnShowMessage("error_KongregateNotLoggedIn");
            }
            else
            {
                SM_ShowLoginForm();
            }
        }
        else
        {
            throw new UnityException("This should NOT happen at all.");
        }

        return true;
    }

    // mean this player already created blitz, should show popup 'Continue to battle' or 'Abandon'
    public void OnUserHasActiveBlitz(GameReference gr)
    {
        // The static flag keeps a second continue popup from opening. Awake resets it, and so does
        // choosing to continue.
        if (IsBlitzPopupShowed)
        {
            return;
        }

        var popupBlitzConfinue = (GameObject)Instantiate(ResourcesHelper.Load("HUD/BlitzContinueToBattlePopup", typeof(GameObject)) as GameObject);
        popupBlitzConfinue.GetComponentInChildren<BlitzConfirmationPopup>().SetObjects(gr);

        var popup = popupBlitzConfinue.GetComponent<ConfirmPopup>();
        // Continuing closes the popup, clears the flag and loads the existing game.
        popup.onChoice1 = () =>
        {
            PopupStack.Instance.OnClose();
            GUIController.IsBlitzPopupShowed = false;
            SceneLoader.LoadOnlineGame(gr);
        };

        PopupStack.Instance.OpenPopup(popupBlitzConfinue);
        IsBlitzPopupShowed = true;
    }


    /// <summary>
    /// Ignores the response unless Splash is current and the code is 200, and also while the blitz
    /// hint preference is above 0 with a "userDeck" value below 1. During sub-challenge loading the
    /// response is stored and replayed later. Otherwise the popup opens only if at least one quest
    /// has progress below its goal.
    /// </summary>
    private void OnShowDailyQuestsPopup(DailyQuestsResponse response)
    {
        if (GetCurrentView().type != ViewType.Splash || 
            response.code != 200 || 
            (PlayerPrefsExt.GetInt("blitz_hint_mode") > 0 && PlayerPrefsExt.GetInt("userDeck", 1) < 1))
        {
            return;
        }

        if (IsSubChallengesloading)
        {
            Messenger.AddListener("OnSubChallengesLoaded", OnSubChallengesLoaded);
            waitResponse = response;
            return;
        }

        int count = 0;
        foreach(DailyQuest q in response.dailyQuests)
        {
            if (q.progress < q.goal)
                count++;
        }

        if (count == 0)
            return;

        var popup = (GameObject)Instantiate(this.dailyQuestsPopup);
        popup.GetComponentInChildren<DailyQuestsPopup>().OnDataSetuped(response);

        PopupStack.Instance.OpenPopup(popup);
    }

    /// <summary>
    /// Unsubscribes first, so the handler runs once per deferral. The replay goes through every
    /// check again, so a screen change meanwhile cancels the popup.
    /// </summary>
    private void OnSubChallengesLoaded()
    {
        Messenger.RemoveListener("OnSubChallengesLoaded", OnSubChallengesLoaded);
        if (waitResponse != null)
        {
            OnShowDailyQuestsPopup(waitResponse);
        }
        waitResponse = null;
    }

    /// <summary>
    /// Maps a screen name string to the matching show method; names not listed are ignored.
    /// </summary>
    public void ShowScreen(string screen)
    {
        switch (screen)
        {
            case "challenge":
                {
                    SM_ShowChallengeForm();
                    break;
                }
            case "setup":
                {
                    SM_ShowSetupForm();
                    break;
                }
            case "shop":
                {
                    SM_ShowShop();
                    break;
                }
            case "splash":
                {
                    ShowSplash();
                    break;
                }
            case "lobby":
                {
                    SM_ShowLobby();
                    break;
                }
            case "profile":
                {
                    SM_ShowProfile();
                    break;
                }
            case "subchallenges":
                {
                    SM_ShowSubChallengesForm();
                    break;
                }
            case "credits":
                {
                    SM_ShowCreditsForm();
                    break;
                }
            case "powercards":
                {
                    SM_ShowPowerCardsForm();
                    break;
                }
            case "craftcards":
                {
                    SM_ShowCraftCardsForm();
                    break;
                }
            case "cardsusage":
                {
                    SM_ShowCardsUsageForm();
                    break;
                }
            case "leaderboards":
                {
                    SM_ShowLeaderboards();
                    break;
                }
            case "blitz":
                {
                    SM_ShowBlitz();
                    break;
                }
        }
    }

    /// <summary>
    /// Does nothing when there are no completed quests or a scene is loading. An active popup is
    /// re-initialised with the quest list; otherwise a new one is created under this controller's
    /// transform.
    /// </summary>
    private void OnShowCompleatedDailyQuestsPopup()
    {
        if ((CompleatedDailyQuestsContainer.Shared.quests.Count == 0) || SceneLoader.Instance.IsLoading)
        {
            return;
        }

        if (dailyQuestsCompleatedPopupObj != null && dailyQuestsCompleatedPopupObj.activeInHierarchy)
        {
            ((DailyQuestsCompletedPopup)dailyQuestsCompleatedPopupObj.GetComponent(typeof(DailyQuestsCompletedPopup))).Init(CompleatedDailyQuestsContainer.Shared.quests);
        }
        else
        {
            dailyQuestsCompleatedPopupObj = (GameObject)Instantiate(this.dailyQuestsCompleatedPopup);
            dailyQuestsCompleatedPopupObj.transform.parent = this.gameObject.transform;
            ((DailyQuestsCompletedPopup)dailyQuestsCompleatedPopupObj.GetComponent(typeof(DailyQuestsCompletedPopup))).Init(CompleatedDailyQuestsContainer.Shared.quests);
        }
    }

    public void SM_PlayerNotificationHide()
    {
        // Broadcasts OnResizeScreen so that listeners can lay out again once the notification is
        // hidden.
        Messenger.Broadcast("OnResizeScreen");
    }


    /// <summary>
    /// Prevents a second exit confirmation from opening while one is shown; both answers reset it.
    /// </summary>
    bool isExitPopupOpened = false;
    void SM_SteamExit()
    {
        if (!isExitPopupOpened)
        {
            isExitPopupOpened = true;
            PopupStack.Instance.OnConfirmMessage("lbl_SteamExitPopup", new Callback(() =>
            {
                isExitPopupOpened = false;
            }), new Callback(
            () =>
            {
                // Confirming marks the game exit on PopupStack before Application.Quit.
                isExitPopupOpened = false;

                PopupStack.Instance.isGameExit = true;
                Application.Quit();
            }));
        }
    }
}
