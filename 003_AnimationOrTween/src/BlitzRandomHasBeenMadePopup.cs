/*
 * Drives the popup shown while a random blitz opponent is being searched. SetObjects fills
 * avatars, nicknames and search texts. It also shows the timer with a centred Cancel button, hides
 * the queue button and versus icons, and wires the sibling ConfirmPopup: onCancel switches to the
 * expired state and onChoice2 cancels the game. ChangeButtons then lays out two buttons and uses
 * MaxAchivedRank to choose between "queue" and "try again" texts and actions. It also shows a
 * mentor tip guarded by a stored flag.
 */
using System;
using UnityEngine;

public class BlitzRandomHasBeenMadePopup : MonoBehaviour
{
		/// <summary>
		/// Set by SetObjects; ChangeButtons and OnBlitzCancelEvent read it, so SetObjects must run
		/// first.
		/// </summary>
		private GameReference gameReference;
		public UITexture avatarMy;
		public UITexture avatarOpponent;
		public UILabel nicknameMy;
		public UILabel nicknameOpponent;
		public UILabel title;
		public UILabel description;
		public GameObject buttonQueue;
		public GameObject buttonCancel;
		public UIGrid buttonsGrid;
		public GameObject timer;
		public VersusIconsSwitcher versusIconsSwitcher;
		public UISprite timerBackground;
		public UILabel statusBlitzTestLabel;
		private string RANDOM_OPPONENT = "const_RandomOpponent";
		private string RANDOM_OPPONENT_SEARCH_TITLE_KEY = "lbl_BlitzRandomOpponentSearchTitle";
		private string RANDOM_OPPONENT_SEARCH_DESC_KEY = "lbl_BlitzRandomOpponentSearchDescription";
		private string RANDOM_EXPIRED_TITLE_KEY = "lbl_BlitzRandomExpiredTitle";
		private string RANDOM_EXPIRED_DESC_KEY = "lbl_BlitzRandomExpiredDescription";
		private string RANDOM_TRY_AGAIN_EXPIRED_TITLE_KEY = "lbl_BlitzRandomTryAgainExpiredTitle";
		private string RANDOM_TRY_AGAIN_EXPIRED_DESC_KEY = "lbl_BlitzRandomTryAgainExpiredDescription";
		private string BUTTON_QUEUE = "btn_Queue";
		private string BUTTON_TRYAGAIN = "btn_TryAgain";

		public void SetObjects (GameReference gr)
		{
				this.gameReference = gr;
				this.avatarMy.mainTexture = AvatarsConfig.instance.GetCurrentAvatar ().SpriteLoader;
				if (this.avatarMy.material == null) {
						Material material = new Material (this.avatarMy.shader);
						material.mainTexture = this.avatarMy.mainTexture;
						this.avatarMy.material = material;
				}
				// Here the own avatar and the timer background both take the TEAM_1 colour.
				this.avatarMy.material.SetColor ("_TeamColor", TeamHelper.GetTeamColor (Team.TEAM_1));
				this.timerBackground.color = TeamHelper.GetTeamColor (Team.TEAM_1);
				if (this.gameReference.userId == 0) {
						this.avatarOpponent.mainTexture = AvatarsConfig.instance.GetAvatarByUID (-1).SpriteLoader;
						if (this.avatarOpponent.material == null) {
								Material material2 = new Material (this.avatarOpponent.shader);
								material2.mainTexture = this.avatarOpponent.mainTexture;
								this.avatarOpponent.material = material2;
						}
				} else {
						this.avatarOpponent.mainTexture = AvatarsConfig.instance.GetAvatarByUID (this.gameReference.toPlayer.avatarId).SpriteLoader;
						if (this.avatarOpponent.material == null) {
								Material material3 = new Material (this.avatarOpponent.shader);
								material3.mainTexture = this.avatarOpponent.mainTexture;
								this.avatarOpponent.material = material3;
						}
						if (this.gameReference.userId != 0) {
								Color teamColorByUID = TeamColorsConfig.Instance.GetTeamColorByUID (this.gameReference.toPlayer.colorHost);
								if (teamColorByUID != Color.white) {
										this.avatarOpponent.material.SetColor ("_TeamColor", teamColorByUID);
								} else {
										// When the opponent's colorHost gives white, the opponent
										// tint falls back to the TEAM_2 bottom gradient.
										this.avatarOpponent.material.SetColor ("_TeamColor", TeamColorsConfig.Instance.GetTeamColor (Team.TEAM_2).BottomGradientTeam);
								}
						}
				}
				this.nicknameOpponent.text = (this.gameReference.userId != 0) ? this.gameReference.name : Localization.Localize (this.RANDOM_OPPONENT);
				this.nicknameMy.text = PlayerPrefsExt.GetString ("username");
				this.title.text = Localization.Localize (this.RANDOM_OPPONENT_SEARCH_TITLE_KEY);
				this.description.text = string.Format (Localization.Localize (this.RANDOM_OPPONENT_SEARCH_DESC_KEY), this.gameReference.name);
				this.buttonQueue.SetActive (false);
				this.versusIconsSwitcher.gameObject.SetActive (false);
				this.buttonCancel.SetActive (true);
				// Cancel is the only button in the search state, so it sits at the centre.
				this.buttonCancel.transform.localPosition = Vector3.zero;
				this.timer.SetActive (true);
				// Requires a ConfirmPopup on this GameObject. Its onCancel and onChoice2 are
				// replaced on every SetObjects call.
				global::ConfirmPopup component = base.gameObject.GetComponent<global::ConfirmPopup> ();
				component.onCancel = new Callback (this.ChangeButtons);
				component.onChoice2 = new Callback (this.OnBlitzCancelEvent);
				// Only DeckUID 61000 shows the raw status in the status label.
				if (this.gameReference.DeckUID == 61000) {
						this.statusBlitzTestLabel.gameObject.SetActive (true);
						this.statusBlitzTestLabel.text = this.gameReference.status.ToString();
				}
		}

		/// <summary>
		/// Runs through ConfirmPopup.onCancel. It moves the popup from the searching layout to the
		/// expired layout with versus icons and no timer.
		/// </summary>
		private void ChangeButtons ()
		{
				global::ConfirmPopup popup = base.gameObject.GetComponent<global::ConfirmPopup> ();
				this.buttonQueue.SetActive (true);
				UILabel componentInChildren = this.buttonQueue.GetComponentInChildren<UILabel> ();
				// The same MaxAchivedRank flag picks the button label here and the title,
				// description and onChoice1 handler below.
				componentInChildren.text = ((!this.gameReference.MaxAchivedRank) ? Localization.Localize (this.BUTTON_QUEUE) : Localization.Localize (this.BUTTON_TRYAGAIN));
				this.versusIconsSwitcher.gameObject.SetActive (true);
				this.versusIconsSwitcher.IsRanked = this.gameReference.isRanked;
				this.timer.SetActive (false);
				this.buttonCancel.SetActive (true);
				// The offsets of -200 and 200 place Cancel and the queue button side by side
				// around the centre.
				this.buttonCancel.transform.localPosition = new Vector3 (-200f, 0f, 0f);
				this.buttonQueue.transform.localPosition = new Vector3 (200f, 0f, 0f);
				if (this.gameReference.MaxAchivedRank) {
						this.title.text = Localization.Localize (this.RANDOM_TRY_AGAIN_EXPIRED_TITLE_KEY);
						this.description.text = Localization.Localize (this.RANDOM_TRY_AGAIN_EXPIRED_DESC_KEY);
						popup.onChoice1 = new Callback (this.TryAgainRandomBlitz);
				} else {
						this.title.text = Localization.Localize (this.RANDOM_EXPIRED_TITLE_KEY);
						this.description.text = Localization.Localize (this.RANDOM_EXPIRED_DESC_KEY);
						popup.onChoice1 = new Callback (this.QueueRandomBlitz);
				}
				this.ShowGameIsQueueMentorTip ();
		}

		public void ShowGameIsQueueMentorTip ()
		{
				// The flag is set to 1 and saved before the tip is built, so later calls skip it
				// while the stored value stays 1.
				if (PlayerPrefsExt.GetInt ("ShowGameIsQueuedMentor") == 0) {
						PlayerPrefsExt.SetInt ("ShowGameIsQueuedMentor", 1);
						PlayerPrefsExt.Save ();
						GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate (ResourcesHelper.Load ("HUD/InfoMessageMentor", typeof(GameObject)) as GameObject);
						gameObject.GetComponent<InfoMessageMentor> ().Init ("lbl_NoOpponentFoundMentorTitle", "lbl_NoOpponentFoundMentorDescription", "btn_ToMissions", new Callback (this.StateChangeCallback));
						// Cancelling the mentor popup sends SM_Continue to the mentor object
						// itself.
						gameObject.GetComponent<Popup> ().onCancel = delegate {
								gameObject.SendMessage ("SM_Continue");
						};
						// PopupStack decides whether the tip is shown, based on other popups on
						// display.
						PopupStack.Instance.ShowPopupIfOthersNotDisplayed (gameObject);
				}
		}

		/// <summary>
		/// Runs from the mentor's button. It clears stopBubble on this ConfirmPopup, then opens the
		/// order challenges screen.
		/// </summary>
		private void StateChangeCallback ()
		{
				global::ConfirmPopup component = base.gameObject.GetComponent<global::ConfirmPopup> ();
				component.stopBubble = false;
				GUIController.Instance.SM_ShowOrderChallenges ();
		}

		/// <summary>
		/// Used as onChoice1 when MaxAchivedRank is false.
		/// </summary>
		public void QueueRandomBlitz ()
		{
				NetworkController.Instance.CancelWaitingBlitz ();
		}

		public void TryAgainRandomBlitz ()
		{
				// Used as onChoice1 when MaxAchivedRank is true. Listeners of
				// "TryAgainRandomBlitz" handle the retry.
				Messenger.Broadcast ("TryAgainRandomBlitz");
		}

		public void OnBlitzCancelEvent ()
		{
				// The popup stack is closed first. The network cancel then gets SM_ShowBlitz as
				// its callback.
				PopupStack.Instance.OnClose();
				NetworkController.Instance.CancelLobbyBlitzGame (this.gameReference, new Callback (GUIController.Instance.SM_ShowBlitz));
		}
}
