/*
 * Drives a blitz lobby panel that shows one of two tabs, a new-game tab or a waiting tab, for the
 * current GameReference. OpenBlitz and UpdateBlitzForm store the reference and pick a tab. The
 * SM_ShowTab methods swap the active tab through the TabManager setter, then fill that tab's
 * labels from the reference's DeckConfig or from GameSettings defaults. OnEnable subscribes to
 * messenger events, hides both tabs, clears the stored turn timer, repaints the avatar and may
 * show a one-time introductory popup; OnDisable unsubscribes.
 */
using System;
using UnityEngine;

public class BlitzForm : MonoBehaviour
{

	public UITexture myAvatar;
	
	public GUIController main;

	public GameObject tabNewGame;
	public GameObject tabWaiting;

	public UISprite myTeamWaiting;
	public UILabel labelCreateAt;

	public UILabel NewBlitzDescriptionLabel;
	public UILabel BlitzWaitingDescriptionLabel;

	public VersusIconsSwitcher versusIconsSwitcher;

	public GameObject buttonNewGame;

	public GameTypeIndicator gameTypeIndicator;
	private GameObject _tabManager;
	
	/// <summary>
	/// Setting a new tab first deactivates the previous one, so at most one tab set through here is
	/// active. Assigning the same object again does nothing, and assigning null only hides the
	/// previous tab.
	/// </summary>
	private GameObject TabManager {
		get { return _tabManager; }
		set {
			if (_tabManager != value)
			{
				if (_tabManager != null)
				{
					_tabManager.SetActive(false);
				}
				_tabManager = value;
				if (_tabManager != null)
				{
					_tabManager.SetActive(true);
				}
			}
		}
	}

	private GameReference _gameReference = new GameReference();

	private String createdLabelKey = "const_Created";
	private String NewBlitzDescriptionKey = "lbl_NewBlitzDescription";
	private String BlitzWaitingDescriptionKey = "lbl_BlitzWaitingDescription";

	void OnEnable() 
	{
		Messenger.AddListener("OnPreferences", OnPreferences);
		Messenger.AddListener("OnBlitzCanceled", OnBlitzCanceled);

		ResetForm();
		OnPreferences();
		ShowMentorshipOnPlay();
	}

	public void ShowMentorshipOnPlay ()
	{
		// A stored value of 0 means the introduction has not been shown yet. The flag is set to 1
		// and saved before the popup opens, so the popup appears once.
		bool isMentorShown = PlayerPrefsExt.GetInt ("ShowBlitzMentor") == 0;

		if (isMentorShown) {
			PlayerPrefsExt.SetInt("ShowBlitzMentor", 1);
			PlayerPrefsExt.Save();

			GameObject confirmPopup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/InfoMessageMentor", typeof(GameObject)) as GameObject);
			confirmPopup.GetComponent<InfoMessageMentor>().Init("lbl_WelcomeToBlitzTitle", "lbl_WelcomeToBlitzDescription", "btn_Ok", delegate() {
				PopupStack.Instance.CloseAll();
				// After the introduction is confirmed, the new-game button ping-pongs between its
				// normal size and 1.1 scale over 0.5 seconds.
				TweenScale.Begin(buttonNewGame, 0.5f, new Vector3(1.1f,1.1f,1.1f)).style = UITweener.Style.PingPong;
			});
			// Cancelling does not close the popup directly; it sends SM_Continue to the popup
			// object.
			confirmPopup.GetComponent<Popup>().onCancel = delegate() { confirmPopup.SendMessage("SM_Continue"); };
			PopupStack.Instance.OpenPopup(confirmPopup);

			KontagentEventTracker.Instance.SendEvent("InitialPvP", new object[] { "02_OpenBlitz", string.Empty });
		}
	}

	public void ResetForm(){
		tabNewGame.SetActive(false);
		tabWaiting.SetActive(false);

		// The backing field is cleared without the setter because both tabs were already
		// deactivated above. The next TabManager assignment then activates its tab, even if it is
		// the same tab as before.
		_tabManager = null;
		PlayerPrefsExt.DeleteKey("TurnTimerValue");
		PlayerPrefsExt.Save();
	}

	void OnDisable() {
		Messenger.RemoveListener("OnPreferences", OnPreferences);	
		Messenger.RemoveListener("OnBlitzCanceled", OnBlitzCanceled);
	}

	public void ShowBlitzForm()
	{
		TabManager = tabNewGame;
	}

	public void SM_ShowTabNewGame()
	{
		TabManager = tabNewGame;
		ShowBlitz();
	}

	public void SM_ShowTabWaiting()
	{
		TabManager = tabWaiting;
		ShowWaitingBlitz();
	}

	private void ShowBlitz()
	{
		// With no reference or no deck configuration, the description is filled from the global
		// first-priority and fallback times in GameSettings.
		if(_gameReference == null || _gameReference.DeckConfig==null)
		{
			NewBlitzDescriptionLabel.text = string.Format(Localization.Get (NewBlitzDescriptionKey), GameSettings.blitzFirstPriorityTime, GameSettings.blitzFallbackTime);
		}
		else
		{
			NewBlitzDescriptionLabel.text = string.Format(Localization.Get (NewBlitzDescriptionKey), _gameReference.DeckConfig.FirstPriorityTime, _gameReference.DeckConfig.FallbackTime );
		}
	}

	private void ShowWaitingBlitz()
	{
		// This expects _gameReference to be set and its team id to resolve in TeamsConfig; it is
		// normally reached after OpenBlitz has stored a reference.
		myTeamWaiting.spriteName = TeamsConfig.Instance.GetTeamByTeamId(_gameReference.team).TeamLogoSprite;
		
		labelCreateAt.text = string.Format(Localization.Get (createdLabelKey), StringFormatter.FormatTime(_gameReference.lastGameTime));

		versusIconsSwitcher.IsRanked = _gameReference.isRanked;
		if (_gameReference.DeckConfig != null)
		{
			BlitzWaitingDescriptionLabel.text = string.Format(Localization.Get (BlitzWaitingDescriptionKey), _gameReference.DeckConfig.TurnTime.ToString());
		} else
		{
			BlitzWaitingDescriptionLabel.text = string.Format(Localization.Get (BlitzWaitingDescriptionKey), GameSettings.blitzTurnTime);
		}

		gameTypeIndicator.Configure(_gameReference.isQuickmatch, _gameReference.isRanked);
	}

	private void OnPreferences()
	{
		myAvatar.mainTexture = AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader;
		// A material is created from the widget's shader only when none exists. Later calls reuse
		// that material and reset only its team colour.
		if(myAvatar.material == null)
		{
			Material mat = new Material(myAvatar.shader);
			mat.mainTexture = myAvatar.mainTexture;
			myAvatar.material = mat;
		}
		myAvatar.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
	}

	public void UpdateBlitzForm(GameReference gameReference){
		_gameReference = gameReference;
		SM_ShowTabNewGame();
	}

	public void OpenBlitz(GameReference gameReference)
	{
		_gameReference = gameReference;
		// The waiting tab opens when waitingForOpponentTeam is 0 or waitingGA is 1. For example,
		// waitingForOpponentTeam 2 with waitingGA 0 opens the new-game tab.
		if(gameReference.cameraPosition.playerData.waitingForOpponentTeam == 0 || gameReference.waitingGA == 1)
		{
			SM_ShowTabWaiting();
		}else{
			SM_ShowTabNewGame();
		}
	}

	/// <summary>
	/// Callback to cancel the blitz.
	/// </summary>
	public void OnBlitzCanceled()
	{
		// A cancellation is passed to the network layer only while the waiting tab is shown; on
		// the new-game tab the message is ignored.
		if(_tabManager == tabWaiting)
		{
			NetworkController.Instance.CancelWaitingBlitz();
		}
	}

	public void SM_ButtonNewGame() 
	{
		// Both lobby buttons clear main.accepted before asking the GUI controller to switch forms.
		main.accepted = null;
		main.SM_ShowSetupForm();
	}
	
	public void SM_ButonChallenge() 
	{
		main.accepted = null;
		main.SM_ShowChallengeForm();
	}
	
	public void SM_ButtonCancelBlitz() 
	{
		NetworkController.Instance.CancelLobbyBlitzGame(_gameReference);
	}
}
