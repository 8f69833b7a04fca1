/*
 * Drives a popup shown after the player sends a blitz challenge, mostly through messenger events.
 * UpdateInfo fills both avatars and names and offers only withdraw. OnGameSetup then gives the
 * ConfirmPopup its cancel and ping actions and a lifetime. OnBlitzPingWait moves the popup through
 * the waiting, expired and declined states, and FinalPopupSetup switches between the timer layout
 * and the final layout. TryAgain broadcasts TryAgainBlitz, which this same popup also handles by
 * showing the spinner and locking the retry button.
 */
using UnityEngine;

/// <summary>
/// Здесь всё пописано на самопальных константах.
/// </summary>
public class BlitzChallengeHasBeenMadePopup : MonoBehaviour
{
	GameReference gameBlitzRef;
	public UITexture avatarMy;
	public UITexture avatarOpponent;
	public UILabel nicknameMy;
	public UILabel nicknameOpponent;
	public UILabel title;
	public UILabel description;
	public GameObject buttonWidthdraw;
	public GameObject burronTryAgain;
	public GameObject buttonClose;
	public GameObject timer;
	public VersusIconsSwitcher versusIconsSwitcher;
	public GameObject spinner;
	public UISprite timerBackground;

	string EnemyRandom = "const_RandomOpponent";
	string EnemyTitleStringID = "lbl_BlitzChallengeHasBeenMadeTitle";
	string EnemyDescriptionStringIDHasBeenMade = "lbl_BlitzChallengeHasBeenMadeDescription";
	string EnemyTitleStringIDExpired = "lbl_BlitzChallengeExpiredTitle";
	string EnemyDescriptionStringIDExpired = "lbl_BlitzChallengeExpiredDescription";
	string EnemyTitleStringIDDeclined = "lbl_BlitzChallengeDeclinedTitle";
	string EnemyDescriptionStringIDDeclined = "lbl_BlitzChallengeDeclinedDescription";
	
	public void OnEnable()
	{
		// Each listener is removed in OnDisable with the same generic type, so the popup handles
		// these events only while enabled.
		Messenger.AddListener< int >( "OnBlitzPingWait", OnBlitzPingWait );
		Messenger.AddListener< GameReference >( "OnSetup", OnGameSetup );
		Messenger.AddListener< PreferencesResponse >( "TryAgainBlitz", TryAgainBlitz);
	}
	
	public void OnDisable()
	{
		Messenger.RemoveListener< int >( "OnBlitzPingWait", OnBlitzPingWait );
		Messenger.RemoveListener< GameReference >( "OnSetup", OnGameSetup );
		Messenger.RemoveListener< PreferencesResponse >( "TryAgainBlitz", TryAgainBlitz);
	}
	
	public void UpdateInfo(GameReference gb)
	{
		gameBlitzRef = gb;
		avatarMy.mainTexture = AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader;
		if (avatarMy.material == null)
		{
			Material newMaterial = new Material(avatarMy.shader);
			newMaterial.mainTexture = avatarMy.mainTexture;
			avatarMy.material = newMaterial;
		}
		avatarMy.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));

		timerBackground.color = TeamHelper.GetTeamColor(Team.TEAM_1);

		// A userId of 0 marks a random opponent: it gets avatar uid -1, a localized placeholder
		// name and no tint.
		if(gameBlitzRef.userId == 0){
			avatarOpponent.mainTexture = AvatarsConfig.instance.GetAvatarByUID(-1).SpriteLoader;
		}else{
			avatarOpponent.mainTexture = AvatarsConfig.instance.GetAvatarByUID(gameBlitzRef.toPlayer.avatarId).SpriteLoader;
		}
		if (avatarOpponent.material == null)
		{
			Material newMaterial = new Material(avatarOpponent.shader);
			newMaterial.mainTexture = avatarOpponent.mainTexture;
			avatarOpponent.material = newMaterial;
		}
		if(gameBlitzRef.userId != 0){
			Color teamColor = TeamColorsConfig.Instance.GetTeamColorByUID(gameBlitzRef.toPlayer.colorHost);
			if(teamColor != Color.white){
				avatarOpponent.material.SetColor("_TeamColor", teamColor);
			}else{
				avatarOpponent.material.SetColor("_TeamColor", TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_2).team2Color);
			}
		}

		nicknameOpponent.text = gameBlitzRef.userId == 0 ? Localization.Localize(EnemyRandom) : gameBlitzRef.name; 
		nicknameMy.text = PlayerPrefsExt.GetString("username");

		title.text = Localization.Localize (EnemyTitleStringID);
		
		description.text = string.Format (Localization.Localize (EnemyDescriptionStringIDHasBeenMade), gameBlitzRef.name);

		// Starts in the waiting layout, where only withdraw is offered and the versus icons stay
		// hidden.
		buttonWidthdraw.SetActive(true);
		burronTryAgain.SetActive(false);
		buttonClose.SetActive(false);
		versusIconsSwitcher.gameObject.SetActive(false);
		
	}
	
	//CallBacks

	void OnBlitzPingWait(int blitzstatus){
		// A positive status becomes the ConfirmPopup lifetime, and cancel then withdraws from the
		// game. A status of 0 means expired and -1 means declined; any other negative value
		// matches no branch.
		if (blitzstatus > 0) {

			description.text = Localization.Localize("lbl_BlitzStatusWaitingForOpponent");
			ConfirmPopup confirmPopup = this.gameObject.GetComponent<ConfirmPopup>();
			confirmPopup.onCancel = WidthdrawFromBlitz;
			confirmPopup.Lifetime = blitzstatus;

		} else if (blitzstatus == 0) {

			ConfirmPopup confirmPopup = this.gameObject.GetComponent<ConfirmPopup>();
			// On expiry, other listeners are told through OnBlitzIndexNotModified, and the final
			// layout offers a retry through TryAgain.
			Messenger.Broadcast< GameReference >("OnBlitzIndexNotModified", gameBlitzRef);
			confirmPopup.onCancel = null; //умолчальная кнопка истекшего таймера
			confirmPopup.onChoice1 = TryAgain;

			title.text = Localization.Localize(EnemyTitleStringIDExpired);
			description.text = string.Format (Localization.Localize (EnemyDescriptionStringIDExpired), gameBlitzRef.name);
			FinalPopupSetup(false);

		} else if (blitzstatus == -1) {

			ConfirmPopup confirmPopup = this.gameObject.GetComponent<ConfirmPopup>();
			confirmPopup.onCancel = null; //умолчальная кнопка отклонившего вызов
			confirmPopup.onChoice1 = null;

			title.text = Localization.Localize(EnemyTitleStringIDDeclined);
			description.text = string.Format (Localization.Localize (EnemyDescriptionStringIDDeclined), gameBlitzRef.name);
			FinalPopupSetup(false);

			// This must follow FinalPopupSetup(false), which turns try again on, so a declined
			// challenge ends up offering only close.
			burronTryAgain.SetActive(false);

		}
	}

	void OnGameSetup(GameReference agameBlitzRef){

		ConfirmPopup confirmPopup = this.gameObject.GetComponent<ConfirmPopup>();
		// With no challengeState, the wait falls back to GameSettings.defaultBlitzWaitTimer.
		int defTime = (agameBlitzRef.challengeState == null) ? GameSettings.defaultBlitzWaitTimer : agameBlitzRef.challengeState.lifetime;

		// These actions capture the event's reference, while the description below uses the name
		// stored by UpdateInfo.
		confirmPopup.onCancel = () => NetworkController.Instance.CancelLobbyBlitzGame(agameBlitzRef);
		confirmPopup.onChoice1 = () => NetworkController.Instance.PingBlitzGame(agameBlitzRef); 
		title.text = Localization.Localize(EnemyTitleStringID);
		description.text = string.Format (Localization.Localize (EnemyDescriptionStringIDHasBeenMade), gameBlitzRef.name);
		FinalPopupSetup(true);

		// Set last, after FinalPopupSetup has activated the timer object.
		confirmPopup.Lifetime = defTime;
	}

	/// <summary>
	/// Passing true gives the waiting layout, with withdraw and the timer shown. Passing false
	/// gives the final layout, with try again, close and the versus icons shown. The retry button's
	/// collider and UIButton are switched back on here, undoing TryAgainBlitz.
	/// </summary>
	void FinalPopupSetup(bool showsTrigger){
		spinner.SetActive(false);
		buttonWidthdraw.SetActive(showsTrigger);
		burronTryAgain.SetActive(!showsTrigger);
		buttonClose.SetActive(!showsTrigger);
		versusIconsSwitcher.gameObject.SetActive(!showsTrigger);
		versusIconsSwitcher.IsRanked = gameBlitzRef.isRanked;
		timer.SetActive(showsTrigger);
		burronTryAgain.GetComponent<BoxCollider>().enabled = true;
		burronTryAgain.GetComponent<UIButton>().enabled = true;
	}

	void WidthdrawFromBlitz(){
		NetworkController.Instance.CancelLobbyBlitzGame(gameBlitzRef);
	}

	void TryAgainBlitz(PreferencesResponse pr){

		spinner.SetActive(true);
		versusIconsSwitcher.gameObject.SetActive(false);
		// Both the UIButton and its collider are turned off, so the retry can't be pressed again
		// until FinalPopupSetup runs.
		burronTryAgain.GetComponent<UIButton>().enabled = false;
		burronTryAgain.GetComponent<BoxCollider>().enabled = false;
	}

	private void TryAgain(){
		// Passes the preferences from the last ping response, and this popup's own TryAgainBlitz
		// receives it while the popup is enabled.
		Messenger.Broadcast< PreferencesResponse >("TryAgainBlitz", this.gameBlitzRef.pingResponce.preferencesResponse);
	}

}
