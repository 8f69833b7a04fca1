/*
 * Keeps one persistent listener that survives scene loads and turns blitz match notifications into
 * a confirmation popup or an immediate online game load. OnSetup remembers the reference the
 * player sent. OnBlitzMatch filters incoming matches against that reference and against any game
 * already running, stores the accepted match, and then either loads it or calls ShowBlitzSetUp.
 * The popup's cancel and timeout callbacks, and OnBlitzPingWait, clear the stored state when a
 * match is refused or ended. StartBlitzScreenInterval reopens the popup for a match that was
 * stored while it could not be shown.
 */
using UnityEngine;
using Audio;

/// <summary>
/// Blitz match listener.
/// This class will listen the match notification from server
/// and update Blitz status and popups information.
/// </summary>
public class BlitzMatchListener : MonoBehaviour
{
	private static BlitzMatchListener instance;
	
	private GameReference gameReference;
	private GameObject confirmPopup;
	public AudioClip soundStartBlitz;
	private GameReference blitzSendedGameReference;
	
	public static BlitzMatchListener Instance
	{
		get {
			return instance;
		}
	}

	void Awake()
	{
		// The first instance becomes the singleton and persists across scenes; any later copy
		// destroys its own object.
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}
	
	void OnEnable()
	{
		Messenger.AddListener<GameReference> ("OnBlitzMatch", OnBlitzMatch);
		Messenger.AddListener<int>("OnBlitzPingWait", OnBlitzPingWait);
		Messenger.AddListener<GameReference>("OnSetup", OnSetup);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener<GameReference> ("OnBlitzMatch", OnBlitzMatch);
		Messenger.RemoveListener<int>("OnBlitzPingWait", OnBlitzPingWait);
		Messenger.RemoveListener<GameReference>("OnSetup", OnSetup);
	}
	
	public GameReference GetGameReference()
	{
		return this.gameReference;
	}
	
	public void ClearGameReference()
	{
		this.gameReference = null;
	}

	/// <summary>
	/// Method that will exe the callback that receive match notifications from server
	/// </summary>
	private void OnBlitzMatch(GameReference gameReference)
	{
		// A notification is dropped while a blitz challenge or random popup exists and the player
		// already sent a different game id. For example, after sending game A, a notification for
		// game B is ignored.
		if((GUIController.BlitzChallengePopup != null || GUIController.BlitzRandomPopup != null) 
			&& (blitzSendedGameReference != null && blitzSendedGameReference.gameId != gameReference.gameId))
		{
			return;	
		}
		else if(((GameController.IsOnlineGame() && GameController.onlineGameMode == OnlineGameMode.Blitz)) || this.gameReference != null)
		{
			return;
		}
		
		this.gameReference = gameReference;
		// For gameCallback 1, if the random popup is still counting down (Lifetime above 0), the
		// game loads at once with a start sound and the stored match is cleared. Otherwise all
		// popups close and the confirmation opens, flagged as coming from extra cards when that
		// screen has started setup.
		if (this.gameReference.gameCallback == 1)
		{
			//if BlitzRandomPopup exists and it is opened
			if(GUIController.BlitzRandomPopup != null && GUIController.BlitzRandomPopup.GetComponent<ConfirmPopup>().Lifetime>0f)
			{
				SoundManager.instance.Play (new Sound (soundStartBlitz));
				SceneLoader.LoadOnlineGame(this.gameReference);
				this.gameReference = null;
				return;
			}
			PopupStack.Instance.CloseAll();
			ShowBlitzSetUp(GUIController.Instance.GetCurrentView().type == ViewType.ExtraCards && ExtraCardsScreen.IsStartedSetup);
		}
		else if(this.gameReference.waitingGA == 2)
		{
			ShowBlitzSetUp(false);
		}
		else if (PopupStack.CurrentPopupType == PopupIdentifier.PopupType.BlitzSearchOpponent)
		{
			SceneLoader.LoadOnlineGame(this.gameReference);
			this.gameReference = null;
		}
	}

	private void OnSetup(GameReference gameReference)
	{
		this.blitzSendedGameReference = gameReference;
	}
	
	public void ShowBlitzSetUp(bool cameFromExtraCards)
	{
		if(GameController.Instance != null && GameController.IsOnlineGame() && GameController.onlineGameMode != OnlineGameMode.None)
		{
			return;
		}
		
		//Cancelar se a tela for a tela de loja. O popup de blitz nao pode encobrir
		if(GlobalController.Instance.viewPath.Peek().type == ViewType.Shop)
		{
			return;
		}

		// The saved turn timer is dropped. The popup counts down from the deck's TurnTime, or from
		// GameSettings.blitzTurnTime when there is no deck configuration.
		PlayerPrefsExt.DeleteKey("TurnTimerValue");
		PlayerPrefsExt.Save();
		
		int turnTimerValue = (gameReference.DeckConfig != null) ? gameReference.DeckConfig.TurnTime : GameSettings.blitzTurnTime;
			
		confirmPopup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/BlitzConfirmationPopup", typeof(GameObject)) as GameObject);
		confirmPopup.GetComponentInChildren<BlitzConfirmationPopup>().SetObjects(gameReference);
		ConfirmPopup popup = confirmPopup.GetComponent<ConfirmPopup>();
		popup.Lifetime = turnTimerValue;
		
		popup.onChoice1 = new Callback(DissConfirmPopup);
		// For gameCallback 1, cancelling always refuses the match. For other matches, cancelling
		// refuses only while time remains, so a cancel after the countdown leaves the refusal to
		// the timeout path.
		if (gameReference.gameCallback == 1)
		{
			popup.onCancel = delegate() { RecusePopup(); };
		}
		else
		{
			popup.onCancel = delegate() { if (popup.Lifetime > 0f) { RecusePopup(); } };
		}
		popup.onTimeOut = delegate() {
			TimeOutPopup();
			// When the popup came from extra cards, a timeout also cancels the waiting blitz
			// through the network controller.
			if (cameFromExtraCards) {
				NetworkController.Instance.CancelWaitingBlitz();
			}
		};
		popup.stopBubble = true;
		PopupStack.Instance.OpenPopupNoTween(confirmPopup);
	}
	
	private void DissConfirmPopup()
	{
		if (gameReference == null) {
			return;
		}
		
		// When waitingGA is 2, accepting only sets GUIController's accepted flag. Otherwise the
		// game loads in online mode when waitingForOpponentTeam is nonzero and waitingGA is not 1,
		// which is the reverse of BlitzForm.OpenBlitz's waiting-tab test. In all other cases
		// nothing happens.
		if (gameReference.waitingGA == 2) 
		{
			GUIController.acceptedBlitzMatch = true;
		} 
		else if (gameReference.cameraPosition.playerData.waitingForOpponentTeam != 0 && gameReference.waitingGA != 1)
		{
			GameController.gameMode = GameMode.Online;
			SceneLoader.LoadOnlineGame(gameReference);
		}
	}
	
	private void RecusePopup()
	{
		PopupStack.Instance.CloseAll();
		
		// A match with waitingGA 2 cancels the lobby game. Any other match is rejected by id, and
		// if it was refused during extra-cards setup, OnBlitzDeclined is broadcast. Both stored
		// references are cleared afterwards.
		if (gameReference!=null && gameReference.waitingGA == 2) 
		{
			NetworkController.Instance.CancelLobbyBlitzGame (gameReference);
		} 
		else
		{
			NetworkController.Instance.RejectBlitz(gameReference.gameId);
			if (GUIController.Instance.GetCurrentView().type == ViewType.ExtraCards && ExtraCardsScreen.IsStartedSetup) 
			{
				Messenger.Broadcast("OnBlitzDeclined");
			}
		}

		gameReference = null;
		blitzSendedGameReference = null;
	}
	
	private void TimeOutPopup()
	{
		// A timeout rejects only gameCallback 1 matches, but both references are cleared in every
		// case.
		if (gameReference!=null && gameReference.gameCallback == 1)
		{
			NetworkController.Instance.RejectBlitz(gameReference.gameId);
		}
		gameReference = null;
		blitzSendedGameReference = null;
	}
	
	private void OnBlitzPingWait(int wait)
	{
		// A wait of 0 ends a match with waitingGA 2. An open confirmation is cancelled after its
		// cancel callback is detached, so no refusal goes out, and then the opponent-cancelled
		// message shows. With no confirmation open, closing that message closes all popups and
		// broadcasts OnBlitzDeclined.
		if (wait == 0 && gameReference != null && gameReference.waitingGA == 2) 
		{
			if(confirmPopup != null)
			{
				confirmPopup.GetComponent<ConfirmPopup>().onCancel = null;
				confirmPopup.SendMessage("SM_OnCancel");
				PopupStack.Instance.OnShowMessage("error_OpponentCancelTheGame");
			}
			else
			{
				PopupStack.Instance.OnShowMessage("error_OpponentCancelTheGame");
				GameObject popup = PopupStack.CurrentPopup;
				popup.GetComponent<Popup>().onCancel = delegate() {
					PopupStack.Instance.CloseAll();
					Messenger.Broadcast("OnBlitzDeclined");
				};
			}
			gameReference = null;
		}

		// A wait of -1 does the same for any match, and its message always gets the
		// close-all-and-decline handler.
		if (wait == -1) {
			if(confirmPopup != null)
			{
				confirmPopup.GetComponent<ConfirmPopup>().onCancel = null;
				confirmPopup.SendMessage("SM_OnCancel");
			}
			PopupStack.Instance.OnShowMessage("error_OpponentCancelTheGame");
			GameObject popup = PopupStack.CurrentPopup;
			popup.GetComponent<Popup>().onCancel = delegate() {
				PopupStack.Instance.CloseAll();
				Messenger.Broadcast("OnBlitzDeclined");
			};
			gameReference = null;
		}

		// The sent reference is cleared after every ping, whatever the wait value.
		blitzSendedGameReference = null;
	}

	// Back in the menu: a blitz match that arrived meanwhile is offered now.
	public void StartBlitzScreenInterval()
	{
		if (this.gameReference != null)
			ShowBlitzSetUp(false);
	}
}
