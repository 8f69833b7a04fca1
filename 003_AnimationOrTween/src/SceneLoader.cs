/*
 * Runs every scene change from one persistent instance, behind an animated loading screen. The
 * static Load methods fill in the loading screen, put the target scene into sceneToLoad and start
 * LoadGameCoroutine. That coroutine slides the background and shadows in, fades the loading panel
 * in and waits for it. It then waits for any online game data and for the async scene load, and
 * plays the same tweens back out. Online entry is driven by messages that move
 * onlineGameDataStatus from Loading to Success or Fail. The hide path reverses the tween from/to
 * values, and wasHided tells the show path to restore them.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Handles scene loading.
/// </summary>
public class SceneLoader : MonoBehaviour
{
	/// <summary>
	/// Scene names go into sceneToLoad and are passed unchanged to Application.LoadLevelAsync, and
	/// SCENE_MAIN is also compared with the loaded level name.
	/// </summary>
	public const string SCENE_MAIN = "Main"; 		// Main scene name.
	public const string SCENE_GAME = "Game"; 		// Game scene name.
	public const string SCENE_WHEEL = "WheelOfFortune"; 		// Wheel Of Fortune scene name.

	private const string tutorialsIcon				="HUD/Play/play-tutorials";	//Tutorials play mode icon
	private const string onlineIcon					="HUD/Play/play-online";	//Online play mode icon

	public GameObject loadingScreenObj;				// Reference to the loading screen object.
	public LoadingScreen loadingScreen;				// Reference to the loading screen.

	public GameObject loadingScreenBackgroundObj;	// Reference to the loading screen background object.

	public GameObject shadow;						// Reference to the shadow object.
	public TweenPosition shadowLeft;					// Reference to the left shadow position tween.
	public TweenPosition shadowRight;				// Reference to the right shadow position tween.

	/// <summary>
	/// Set once HideLoadingScreen has run; from then on the show methods must restore the from/to
	/// values that the hide path reversed.
	/// </summary>
	private bool wasHided;
	/// <summary>
	/// True between showing the background and hiding the screen, so the coroutine shows and hides
	/// the screen only once per load.
	/// </summary>
	private bool wasShowed;

	/// <summary>
	/// Set at the start of LoadGameCoroutine and cleared by ResetLoadingScreen, or at once by
	/// HideLoadingScreen when there is no loading screen; LoadOnlineGame refuses to start while it
	/// is true.
	/// </summary>
	public bool IsLoading {get; private set;}		// Indicates if the scene is loading and the player cannot control.

	private static SceneLoader _instance;

	/// <summary>
	/// Lazy singleton: the first call uses an existing SceneLoader in the scene, or creates a
	/// persistent "_SceneLoader" object with one. The static Load methods all go through it.
	/// </summary>
	public static SceneLoader Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(SceneLoader)) as SceneLoader;

				if (_instance == null)
				{
					GameObject sceneLoaderObj = new GameObject("_SceneLoader");
					DontDestroyOnLoad(sceneLoaderObj);
					_instance = sceneLoaderObj.AddComponent<SceneLoader>();
				}
			}

			return _instance;
		}
	}

	private string challengeIcon;
	private static string challengeBackIcon;
	private static string challengeBackMode;

	/// <summary>
	/// It is called when the script instance is being loaded.
	/// </summary>
	private void Awake()
	{
		// The first instance survives scene loads; any later copy, for example one placed in
		// another scene, destroys itself so only one loader exists.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}

		// The loading screen parts start hidden and are only turned on by the show methods.
		if (loadingScreenObj != null)
		{
			loadingScreenObj.SetActive(false);
		}

		if (loadingScreenBackgroundObj != null)
		{
			loadingScreenBackgroundObj.SetActive(false);
		}

		if (shadow != null)
		{
			shadow.SetActive(false);
		}
	}

	/// <summary>
	/// This function is called when the object becomes enabled and active.
	/// </summary>
	private void OnEnable()
	{
		// Handlers are added here and removed in OnDisable in matching pairs, so a disabled or
		// destroyed loader does not keep receiving messages.
		Messenger.AddListener<ChallengePack>("ShowSubChallenges", SetChallengePackInfo);
		Messenger.AddListener<TutorialConfig>("EnterTutorial", EnterTutorial);
		Messenger.AddListener<Challenge>("EnterChallenge", EnterChallenge);
		Messenger.AddListener("OnEnterGame", OnEnterGameSuccess);
		Messenger.AddListener("OnEnterGameFail", OnEnterGameFailResponse);
	}

	/// <summary>
	/// This function is called when the behaviour becomes disabled or inactive.
	/// </summary>
	private void OnDisable()
	{
		Messenger.RemoveListener<ChallengePack>("ShowSubChallenges", SetChallengePackInfo);
		Messenger.RemoveListener<TutorialConfig>("EnterTutorial", EnterTutorial);
		Messenger.RemoveListener<Challenge>("EnterChallenge", EnterChallenge);
		Messenger.RemoveListener("OnEnterGame", OnEnterGameSuccess);
		Messenger.RemoveListener("OnEnterGameFail", OnEnterGameFailResponse);
	}

	/// <summary>
	/// Cleared when the background starts sliding in and set when the loading panel has finished
	/// fading in; LoadGameCoroutine waits for it.
	/// </summary>
	private bool readyForLoading = false;
	/// <summary>
	/// Static target scene, set by the Load methods or by OnEnterGameSuccess before the coroutine
	/// reads it.
	/// </summary>
	private static string sceneToLoad;
	private OnlineGameDataStatus onlineGameDataStatus;

	private void OnEnterGameSuccess()
	{
		// In the online path sceneToLoad is only known once the game has been entered, so it is
		// read again here; setting Success releases the wait loop in LoadGameCoroutine.
		sceneToLoad = GameController.GetLoadedMapScene();
		onlineGameDataStatus = OnlineGameDataStatus.Success;

		if (BlitzMatchListener.Instance != null)
		{
			BlitzMatchListener.Instance.StartBlitzScreenInterval();
		}
	}

	/// <summary>
	/// Runs through the wrapped failure callback built in LoadOnlineGame and shows an error popup.
	/// The OnEnterGameFail message only sets the status, in OnEnterGameFailResponse.
	/// </summary>
	private void OnEnterGameFail()
	{
		onlineGameDataStatus = OnlineGameDataStatus.Fail;
		PopupStack.Instance.OnShowMessage(Localization.Get("error_Unknown"));
	}

	private void OnEnterGameFailResponse()
	{
		onlineGameDataStatus = OnlineGameDataStatus.Fail;
	}

	/// <summary>
	/// Loads the game scene.
	/// </summary>
	private IEnumerator LoadGameCoroutine()
	{
		IsLoading = true;

		// Wait to loading screen appears.
		float prevTimeScale = 1f;

		if (!wasShowed)
		{
			ShowLoadingBackgroundScreen();
			wasShowed = true;
		}

		// Blocks until the loading panel's fade-in finishes, so the old scene is not torn down
		// while the transition is still visible.
		while (!IsLoadingScreenReady())
		{
			yield return null;
		}

		// Only online loads set Loading; offline loads arrive here with None and pass straight
		// through.
		while (onlineGameDataStatus == OnlineGameDataStatus.Loading)
		{
			prevTimeScale -= Time.deltaTime;
			yield return null;
		}

		// On Fail the scene is neither cleared nor loaded, but the screen below is still hidden,
		// so the player returns to the current scene.
		if (onlineGameDataStatus == OnlineGameDataStatus.None ||
			onlineGameDataStatus == OnlineGameDataStatus.Success)
		{
			// Clear the scene resources before the scene is loaded.
			yield return StartCoroutine(ClearSceneResources());

			// Load the scene.
			var async = Application.LoadLevelAsync(sceneToLoad);

			// Wait until the scene is ready.
			while (!async.isDone)
			{
				prevTimeScale -= Time.deltaTime;
				yield return null;
			}
		}

		if (prevTimeScale > 0)
		{
			yield return new WaitForSeconds(prevTimeScale);
		}

		// Hiding starts a chain of tweens; IsLoading stays true until ResetLoadingScreen runs at
		// the end of that chain.
		if (wasShowed)
		{
			HideLoadingScreen();
			wasShowed = false;
		}
	}

	//Show the loading screen.
	private void ShowLoadingScreen()
	{
		if (loadingScreenObj == null || loadingScreen == null)
		{
			return;
		}

		loadingScreenObj.SetActive(true);
		TweenAlpha ta = loadingScreenObj.GetComponent<TweenAlpha>();

		if (ta != null)
		{
			// HideLoadingScreen leaves the tween at 1→0, so after a hide the direction must be put
			// back to fade in.
			if (wasHided)
			{
				ta.from = 0f;
				ta.to = 1f;
			}

			ta.ResetToBeginning();
			ta.enabled = true;
			// Added as a one-shot delegate, so each show fires it once and repeated loads do not
			// stack handlers. Setting readyForLoading here is what lets LoadGameCoroutine
			// continue.
			EventDelegate.Add(ta.onFinished, () =>
				{
					Instance.readyForLoading = true;
					ta.enabled = false;
				}, true);
		}
	}

	//Show the loading screen background.
	private void ShowLoadingBackgroundScreen()
	{
		if (loadingScreenBackgroundObj == null)
		{
			return;
		}

		if (shadow != null)
		{
			shadow.SetActive(true);
		}

		loadingScreenBackgroundObj.SetActive(true);
		// Reset before the tweens start, so a value left over from an earlier load cannot release
		// the coroutine early.
		Instance.readyForLoading = false;

		// When the popup shade grid is already covering the screen, the panels are placed directly
		// in their closed position instead of sliding in.
		bool isShading = PopupStack.Instance.shaderGrid.activeInHierarchy;


		for (int i = 0; i < loadingScreenBackgroundObj.transform.childCount; i++)
		{
			TweenPosition ta = loadingScreenBackgroundObj.transform.GetChild(i).GetComponent<TweenPosition>();

			if (ta != null)
			{
				// After a hide, each panel's tween runs close→open, so it is turned back to
				// open→close. The panel is also placed at the end or start value, depending on
				// whether it will snap or slide.
				if (wasHided)
				{
					ShadeTweeningValues shadeValues = ta.gameObject.GetComponent<ShadeTweeningValues>();
					ta.ResetToBeginning();
					ta.transform.localPosition = isShading ? shadeValues.closeValue : shadeValues.openValue;
					ta.from = shadeValues.openValue;
					ta.to = shadeValues.closeValue;
				}

				if(!isShading)
				{
					ta.ResetToBeginning();
					ta.enabled = true;
					EventDelegate.Add(ta.onFinished, () =>
						{
							ta.enabled = false;
						}, true);
				}
			}
		}

		if (shadowRight != null) 
		{
			if (wasHided)
			{
				ShadeTweeningValues shadeValues = shadowRight.gameObject.GetComponent<ShadeTweeningValues>();
				shadowRight.ResetToBeginning();
				shadowRight.transform.localPosition = isShading ? shadeValues.closeValue : shadeValues.openValue;
				shadowRight.from = shadeValues.openValue;
				shadowRight.to = shadeValues.closeValue;
			}

			if (!isShading)
			{
				shadowRight.ResetToBeginning();
				shadowRight.enabled = true;
				EventDelegate.Add(shadowRight.onFinished, () =>
					{
						shadowRight.enabled = false;
					}, true);
			}
		}

		// The left shadow's tween is the one that triggers the loading panel fade. Without
		// tweening, the panel fade starts at once.
		if (shadowLeft != null)
		{
			if (wasHided)
			{
				ShadeTweeningValues shadeValues = shadowLeft.gameObject.GetComponent<ShadeTweeningValues>();
				shadowLeft.ResetToBeginning();
				shadowLeft.transform.localPosition = isShading ? shadeValues.closeValue : shadeValues.openValue;
				shadowLeft.from = shadeValues.openValue;
				shadowLeft.to = shadeValues.closeValue;
			}

			if (!isShading)
			{
				shadowLeft.ResetToBeginning();
				shadowLeft.enabled = true;
				EventDelegate.Add(shadowLeft.onFinished, () =>
					{
						ShowLoadingScreen();
						shadowLeft.enabled = false;
					}, true);
			}
			else
			{
				ShowLoadingScreen();
			}
		}
	}

	private void HideBackgroundLoadingScreen()
	{
		// With any part missing nothing is hidden or reset, and IsLoading is not cleared here.
		if (loadingScreenObj == null ||
			loadingScreen == null ||
			loadingScreenBackgroundObj == null)
		{
			return;
		}

		for (int i = 0; i < loadingScreenBackgroundObj.transform.childCount; i++)
		{
			TweenPosition ta = loadingScreenBackgroundObj.transform.GetChild(i).GetComponent<TweenPosition>();

			if (ta != null)
			{
				// Reverses each panel to slide from closed to open, starting from the closed
				// position. This is the from/to state that wasHided later tells the show path to
				// undo.
				ShadeTweeningValues shadeValues = ta.gameObject.GetComponent<ShadeTweeningValues>();
				ta.ResetToBeginning();
				ta.transform.localPosition = shadeValues.closeValue;
				ta.from = shadeValues.closeValue;
				ta.to = shadeValues.openValue;
				ta.ResetToBeginning();
				ta.enabled = true;
				EventDelegate.Add(ta.onFinished, () =>
					{
						ta.enabled = false;
					}, true);
			}
		}

		if (shadowRight != null)
		{
			ShadeTweeningValues shadeValues = shadowRight.gameObject.GetComponent<ShadeTweeningValues>();
			shadowRight.ResetToBeginning();
			shadowRight.transform.localPosition = shadeValues.closeValue;
			shadowRight.from = shadeValues.closeValue;
			shadowRight.to = shadeValues.openValue;
			shadowRight.ResetToBeginning();
			shadowRight.enabled = true;
			EventDelegate.Add(shadowRight.onFinished, () => {shadowRight.enabled = false;}, true);
		}

		if (shadowLeft != null)
		{
			ShadeTweeningValues shadeValues = shadowLeft.gameObject.GetComponent<ShadeTweeningValues>();
			shadowLeft.ResetToBeginning();
			shadowLeft.transform.localPosition = shadeValues.closeValue;
			shadowLeft.from = shadeValues.closeValue;
			shadowLeft.to = shadeValues.openValue;
			shadowLeft.ResetToBeginning();
			shadowLeft.enabled = true;
			// ResetLoadingScreen waits for the left shadow to finish opening, or runs at once when
			// there is no left shadow.
			EventDelegate.Add(shadowLeft.onFinished, () =>
				{
					shadowLeft.enabled = false;
					ResetLoadingScreen();
				}, true);
		}
		else
		{
			ResetLoadingScreen();
		}
	}

	private void HideLoadingScreen()
	{
		if (loadingScreenObj == null || loadingScreen == null)
		{
			IsLoading = false;
			return;
		}
		// Recorded before the tween values are reversed, so the next show knows to restore them.
		wasHided = true;


		TweenAlpha ta = loadingScreenObj.GetComponent<TweenAlpha>();

		if (ta != null)
		{
			ta.from = 1f;
			ta.to = 0f;
			// Forces the panel fully visible before the fade starts, so it does not flicker at
			// whatever alpha it had.
			loadingScreenObj.GetComponent<UIPanel>().alpha = ta.from;
			ta.ResetToBeginning();
			ta.enabled = true;
			EventDelegate.Add(ta.onFinished, () =>
				{
					HideBackgroundLoadingScreen();
					ta.enabled = false;
				}, true);
		}
		else
		{
			HideBackgroundLoadingScreen();
		}
	}

	//Setting loadingScreen objects.
	private void ResetLoadingScreen()
	{
		// Final step of every load: releases IsLoading, turns the loading objects off and clears
		// the player data shown for online games.
		IsLoading = false;
		loadingScreenObj.SetActive(false);
		loadingScreenBackgroundObj.SetActive(false);

		if (shadow != null)
		{
			shadow.SetActive(false);
		}

		loadingScreen.SM_SetCrowns(false, false);
		loadingScreen.SM_SetName(string.Empty, string.Empty);
		loadingScreen.SM_SetAvatars(0, 0, 0, 0);
		loadingScreen.SM_SwitchPlayersData(false, null);

		// Listeners are told the screen closed after offline loads and after successful online
		// entries; a failed online entry broadcasts nothing.
		if((GameController.IsOnlineGame() && onlineGameDataStatus == OnlineGameDataStatus.Success) || !GameController.IsOnlineGame())
		{
			Messenger.Broadcast("OnScreenLoadingClosed");
		}
	}

	private bool IsLoadingScreenReady()
	{
		// Without a loading screen there is no fade to wait for, so loading proceeds at once.
		if (loadingScreenObj == null || loadingScreen == null)
		{
			return true;
		}

		return readyForLoading;
	}

	/// <summary>
	/// Clears the scene resources.
	/// </summary>
	private IEnumerator ClearSceneResources()
	{
		// Destroy some of the parent gameObjects. These will be recreated by the next scene.
		Destroy(GameObject.FindWithTag("RootGameController"));
		// Destroy is deferred by Unity until the end of the frame, which is why frames are yielded
		// below before unused assets are unloaded.
		Destroy(GameObject.FindWithTag("RootUI"));

		// Transfer the listener from the current camera in the GC to the loading screen camera.
		AudioListener listener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
		Camera loadingScreenCamera = loadingScreenObj != null ? NGUITools.FindCameraForLayer(loadingScreenObj.layer) : null;

		// The current listener is usually on a camera under the root that was just destroyed, so
		// one listener is moved to the loading screen camera. This keeps an active AudioListener
		// during the load.
		if (listener != null && loadingScreenCamera != null && loadingScreenCamera.gameObject != listener.gameObject)
		{
 			Destroy(listener);
			listener = null;
			loadingScreenCamera.gameObject.AddComponent<AudioListener>();
		}

		yield return null;
		yield return null;

		AsyncOperation aO = ResourcesHelper.UnloadUnused();

		while (!aO.isDone)
		{
			yield return null;
		}

		yield return null;
		yield return null;
	}

	public static void LoadGame()
	{
		// None makes LoadGameCoroutine skip the online-data wait.
		Instance.onlineGameDataStatus = OnlineGameDataStatus.None;

		if (Instance.loadingScreen != null)
		{
			Instance.loadingScreen.SM_SwitchPlayersData(false, null);
			Instance.loadingScreen.OnSwitchLoadingAnimation(false);
			Instance.loadingScreen.OnSwitchReturnLabel(true);
			Instance.loadingScreen.OnSwitchEnterForm(false);

			// The bottom image uses challengeIcon, stored earlier by EnterTutorial,
			// EnterChallenge, SetChallengePackInfo or LoadChallenge.
			if (GameController.gameMode == GameMode.Tutorial && Instance.loadingScreen != null)
			{
				Instance.loadingScreen.OnSetBottomLoadingImage(Instance.challengeIcon);
			}
			if (GameController.gameMode == GameMode.Challenge && Instance.loadingScreen != null)
			{
				Instance.loadingScreen.OnSetBottomLoadingImage(Instance.challengeIcon);
			}
		}

		sceneToLoad = GameController.GetLoadedMapScene();
		Instance.StartCoroutine(Instance.LoadGameCoroutine());
	}

	public static void LoadOnlineGame(GameReference game)
	{
		LoadOnlineGame(game, null);
	}

	public static void LoadOnlineGame(GameReference game, Callback failCallback)
	{
		// A second request during a load is ignored, so two coroutines never run the transition at
		// once.
		if (Instance.IsLoading)
		{
			return;
		}

		// Wraps the caller's callback so the status becomes Fail and the error popup appears
		// before the caller reacts.
		Callback fCallback = new Callback(delegate() {
			Instance.OnEnterGameFail();

			if (failCallback != null)
			{
				failCallback();
			}
		});

		// Set before EnterGame, so the coroutine started below holds the scene change until a
		// success or failure message arrives.
		Instance.onlineGameDataStatus = OnlineGameDataStatus.Loading;

		if (NetworkController.Instance.EnterGame(game, fCallback))
		{
			Instance.PrefillOnlineGameData(game);
			Instance.StartCoroutine(Instance.LoadGameCoroutine());
		}
		else
		{
			// When EnterGame returns false, no coroutine is started; the caller's callback runs
			// directly and the status returns to None.
			if (failCallback != null)
			{
				failCallback();
			}

			Instance.onlineGameDataStatus = OnlineGameDataStatus.None;
		}
	}

	private void PrefillOnlineGameData(GameReference game)
	{
		if (loadingScreen == null)
		{
			return;
		}

		loadingScreen.OnSetBottomLabel(Localization.Get("lbl_EnterInObverio"));
		loadingScreen.OnSwitchLoadingImage(false);

		loadingScreen.SM_SwitchPlayersData(true, game);
		loadingScreen.OnSwitchLoadingAnimation(true);
		loadingScreen.OnSwitchEnterForm(true);
		loadingScreen.OnSwitchReturnLabel(true);

		GameReference g = game;

		loadingScreen.SM_SetTitle(string.Empty);
		loadingScreen.SM_SetTitleBack(string.Empty);

		// When User is 1, the local player's name, avatar and color_host come first. Otherwise the
		// opponent comes first and the local player uses color_guest, and the crown flags from
		// AccessType are swapped to match.
		if (g.User == 1)
		{
			loadingScreen.SM_SetName(PlayerPrefsExt.GetString("username"), g.OpponentUser.Profile.name);
			loadingScreen.SM_SetAvatars(PlayerPrefsExt.GetInt("avatar_id"),PlayerPrefsExt.GetInt("color_host"), g.OpponentUser.Profile.avatarImage, g.OpponentUser.Profile.avatarId);
			loadingScreen.SM_SetCrowns(g.AccessType == 5, g.AccessType == 6);
			loadingScreen.SM_SetPlayersStats(g);
			loadingScreen.SM_SetGameType(g);
			loadingScreen.SM_SetTurn(g);
		}
		else
		{
			loadingScreen.SM_SetName(g.OpponentUser.Profile.name, PlayerPrefsExt.GetString("username"));
			loadingScreen.SM_SetAvatars(g.OpponentUser.Profile.avatarImage, g.OpponentUser.Profile.avatarId, PlayerPrefsExt.GetInt("avatar_id"),PlayerPrefsExt.GetInt("color_guest"));
			loadingScreen.SM_SetCrowns(g.AccessType == 6,g.AccessType == 5);
			loadingScreen.SM_SetPlayersStats(g);
			loadingScreen.SM_SetGameType(g);
			loadingScreen.SM_SetTurn(g);
		}

	}

	/// <summary>
	/// Unloads all level elements and loads the main menu
	/// </summary>
	public static void LoadMainMenu()
	{
		// Sets up the screen for returning to the menu. Tutorial and Challenge modes show the
		// stored back icon and pack mode title, and Online mode shows the online icon.
		Instance.onlineGameDataStatus = OnlineGameDataStatus.None;

		if (Instance.loadingScreen != null)
		{
			Instance.loadingScreen.OnSwitchLoadingImage(false);
			Instance.loadingScreen.SM_SwitchPlayersData(false, null);
			Instance.loadingScreen.OnSwitchLoadingAnimation(true);
			Instance.loadingScreen.OnSwitchEnterForm(false);
			Instance.loadingScreen.OnSwitchReturnLabel(false);

			Instance.loadingScreen.SM_SwitchPlayersData(false, null);
			Instance.loadingScreen.SM_SetTitle(string.Empty);
			Instance.loadingScreen.SM_SetTitleBack(string.Empty);

			Instance.loadingScreen.OnSetBottomLabel(Localization.Get("const_Loading"));

			if (GameController.gameMode == GameMode.Tutorial)
			{
				if (Instance.loadingScreen != null)
				{
					Instance.loadingScreen.OnSetBottomLoadingImage(challengeBackIcon);
					Instance.loadingScreen.SM_SetTitleBack(Localization.Get(challengeBackMode));
				}
			}
			else if (GameController.gameMode == GameMode.Online)
			{
				if (Instance.loadingScreen != null)
				{
					Instance.loadingScreen.OnSetBottomLoadingImage(onlineIcon);
					
					// For Arabic or right-to-left languages the loading image is switched on
					// instead of being left hidden.
					if (GameSettings.instance.Language() == "ar" || GameSettings.instance.IsRightToLeft())
					{
						Instance.loadingScreen.OnSwitchLoadingImage(true);
					}
				}
			}
			else if (GameController.gameMode == GameMode.Challenge)
			{
				if (Instance.loadingScreen != null)
				{
					Instance.loadingScreen.OnSetBottomLoadingImage(challengeBackIcon);
					Instance.loadingScreen.SM_SetTitleBack(Localization.Get(challengeBackMode));
				}
			}
		}

		sceneToLoad = SCENE_MAIN;

		if (NetworkController.Instance != null)
		{
			// Clears the current online game before leaving, since the menu is not inside a game.
			NetworkController.Instance.currentGame = null;
		}
		Instance.StartCoroutine(Instance.LoadGameCoroutine());
	}

	/// <summary>
	/// Unloads all level elements and loads the wheel of fortune
	/// </summary>
	public static void LoadWheelOfFortune()
	{
		// Loads with no online wait and no mode-specific icon; only the panel switches differ from
		// the menu load.
		Instance.onlineGameDataStatus = OnlineGameDataStatus.None;

		if (Instance.loadingScreen != null)
		{
			Instance.loadingScreen.OnSwitchLoadingImage(false);
			Instance.loadingScreen.SM_SwitchPlayersData(false, null);
			Instance.loadingScreen.OnSwitchLoadingAnimation(true);
			Instance.loadingScreen.OnSwitchEnterForm(false);
			Instance.loadingScreen.OnSwitchReturnLabel(true);
		}
		
		sceneToLoad = SCENE_WHEEL;
		Instance.StartCoroutine(Instance.LoadGameCoroutine());
	}

	public static bool IsGameLoaded()
	{
		// True only while a GameController instance exists, which is how a loaded game scene is
		// detected.
		return GameController.Instance != null;
	}

	public static bool IsMainMenuLoaded()
	{
		return Application.loadedLevelName == SCENE_MAIN;
	}

	private void SetChallengePackInfo(ChallengePack challengePack)
	{
		// The icon is only stored while a loading screen is assigned.
		if (Instance.loadingScreen != null)
		{
			challengeIcon =  challengePack.icon;
		}
	}

	private void EnterTutorial(TutorialConfig tutorial)
	{
		if (Instance.loadingScreen != null)
		{
			Instance.loadingScreen.SM_SetTitle(Localization.Get(tutorial.mode));
			loadingScreen.OnSetBottomLabel(Localization.Get("lbl_EnterInObverio"));
			// The tutorial's icon comes from the pack that contains its uid; the back icon and
			// mode are not updated here.
			challengeIcon = ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(tutorial.uid).icon;
		}
	}

	private void EnterChallenge(Challenge challenge)
	{
		if (Instance.loadingScreen != null)
		{
			Instance.loadingScreen.SM_SetTitle(Localization.Get(challenge.mode));
			loadingScreen.OnSetBottomLabel(Localization.Get("lbl_EnterInObverio"));
			challengeIcon = ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challenge.uid).icon;

			// The same pack lookup is repeated to fill the static back icon and mode, which
			// LoadMainMenu uses to label the way back.
			ChallengePack cp = ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challenge.uid);

			challengeBackIcon = cp.icon;
			challengeBackMode = cp.mode;

			// The tracking event is sent once after the blocker was shown, and the flag is cleared
			// so the next challenge does not send it again.
			if (ChallengesForm.teacherShowedAfterBlocker)
			{
				KontagentEventTracker.Instance.SendEvent("MissionBlocker", new object[]{"04_B_StartNextMission", (ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challenge.uid).uid - 10000).ToString()});
				ChallengesForm.teacherShowedAfterBlocker = false;
			}

		}
	}
	/// <summary>
	/// Fills in the loading screen, sets the game mode and map from the challenge, and then runs
	/// LoadGame, which reads the challengeIcon set here.
	/// </summary>
	public static void LoadChallenge(Challenge challenge)
	{
		if (Instance.loadingScreen != null)
		{
			Instance.loadingScreen.SM_SetTitle(Localization.Get(challenge.mode));
			Instance.loadingScreen.OnSetBottomLabel(Localization.Get("lbl_EnterInObverio"));

			Instance.challengeIcon = ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challenge.uid).icon;

			ChallengePack cp = ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challenge.uid);

			challengeBackIcon = cp.icon;
			challengeBackMode = cp.mode;
		}

		// Any mission type other than Challenge is treated as Tutorial.
		GameController.gameMode = challenge.missionType == TypeOfMission.Challenge ? GameMode.Challenge : GameMode.Tutorial;
		GameController.MapUID = challenge.uid;
		LoadGame();
	}

	/// <summary>
	/// None means no online wait, Loading blocks the coroutine, Success lets the scene load, and
	/// Fail skips the load but still hides the screen.
	/// </summary>
	private enum OnlineGameDataStatus
	{
		None,
		Loading,
		Success,
		Fail
	}
}
