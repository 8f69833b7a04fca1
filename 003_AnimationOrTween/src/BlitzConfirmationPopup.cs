/*
 * Fills a versus-style confirmation popup for a blitz game from a GameReference. SetObjects sets
 * both avatars with team tints, the nicknames, localized title and description, and the ranked and
 * quickmatch indicators. A userId of 0 takes the random-opponent branch throughout. While the
 * object is enabled it listens for "OnBlitzRemoved" and closes the sibling ConfirmPopup when that
 * message arrives. A battle sound plays once when the component starts.
 */
using Audio;
using UnityEngine;

public class BlitzConfirmationPopup : MonoBehaviour
{
		/// <summary>
		/// Set by SetObjects and null before that call.
		/// </summary>
		private GameReference gameReference;
		public UITexture avatarMy;
		public UITexture avatarOpponent;
		public UILabel nicknameMy;
		public UILabel nicknameOpponent;
		public UILabel title;
		public UILabel description;
		public AudioClip soundBattle;
		public GameObject timer;
		public VersusIconsSwitcher versusIconsSwitcher;
		public GameTypeIndicator gameTypeIndicator;
		private string RANDOM_OPPONENT = "const_RandomOpponent";
		private string TITLE_KEY = "lbl_BlitzConfirmTitle";
		private string BLITZ_CHALLENGE_CONFIRM_TITLE_KEY = "lbl_BlitzChallengeConfirmTitle";
		private string DESCRIPTION_KEY = "lbl_BlitzConfirmDescription";
		private string BLITZ_CHALLENGE_CONFIRM_DESC_KEY = "lbl_BlitzChallengeConfirmDescription";

		/// <summary>
		/// Unity calls Start once per component, so the battle sound plays once per popup instance,
		/// not on every re-enable.
		/// </summary>
		private void Start ()
		{
				SoundManager.instance.Play (new global::Audio.Sound (this.soundBattle));
		}

		/// <summary>
		/// Paired with OnDisable so the popup reacts to blitz removal only while it is active.
		/// </summary>
		private void OnEnable ()
		{
				Messenger.AddListener ("OnBlitzRemoved", new Callback (this.OnBlitzRemoved));
		}

		private void OnDisable ()
		{
				Messenger.RemoveListener ("OnBlitzRemoved", new Callback (this.OnBlitzRemoved));
		}

		private void OnBlitzRemoved ()
		{
				// Needs a ConfirmPopup on the same GameObject; GetComponent returns null otherwise
				// and this call would throw.
				base.GetComponent<ConfirmPopup> ().SM_ClosePopup ();
		}

		public void MakeTimerInvisible ()
		{
				this.timer.SetActive (false);
		}

		public void SetObjects (GameReference gr)
		{
				this.gameReference = gr;
				this.avatarMy.mainTexture = AvatarsConfig.instance.GetCurrentAvatar ().SpriteLoader;
				// A material is created only when the widget has none, so a later call reuses it
				// and only updates its _TeamColor.
				if (this.avatarMy.material == null) {
						Material material = new Material (this.avatarMy.shader);
						material.mainTexture = this.avatarMy.mainTexture;
						this.avatarMy.material = material;
				}
				// The own avatar here is always tinted with the TEAM_2 colour.
				this.avatarMy.material.SetColor ("_TeamColor", TeamHelper.GetTeamColor (Team.TEAM_2));
				// userId 0 means no chosen opponent: the placeholder avatar UID -1 is used and no
				// tint is set on it.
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
								// The tint comes from the opponent's colorHost. A white result
								// falls back to the TEAM_1 bottom gradient colour.
								Color teamColorByUID = TeamColorsConfig.Instance.GetTeamColorByUID (this.gameReference.toPlayer.colorHost);
								if (teamColorByUID != Color.white) {
										this.avatarOpponent.material.SetColor ("_TeamColor", teamColorByUID);
								} else {
										this.avatarOpponent.material.SetColor ("_TeamColor", TeamColorsConfig.Instance.GetTeamColor (Team.TEAM_1).BottomGradientTeam);
								}
						}
				}
				this.nicknameOpponent.text = (this.gameReference.userId != 0) ? this.gameReference.name : Localization.Localize (this.RANDOM_OPPONENT);
				this.nicknameMy.text = PlayerPrefsExt.GetString ("username");
				// Title and description are null-checked, so prefabs without these labels still
				// work.
				if (this.gameReference.userId == 0) {
						if (this.title != null) {
								this.title.text = Localization.Localize (this.TITLE_KEY);
						}
						if (this.description != null) {
								this.description.text = Localization.Localize (this.DESCRIPTION_KEY);
						}
				} else {
						if (this.title != null) {
								this.title.text = Localization.Localize (this.BLITZ_CHALLENGE_CONFIRM_TITLE_KEY);
						}
						if (this.description != null) {
								// The opponent's name is passed as the first format argument of
								// the localized text.
								this.description.text = string.Format (Localization.Localize (this.BLITZ_CHALLENGE_CONFIRM_DESC_KEY), this.gameReference.name);
						}
				}
				// Both indicators take the ranked flag, and the game-type indicator also takes the
				// quickmatch flag.
				this.versusIconsSwitcher.IsRanked = this.gameReference.isRanked;
				this.gameTypeIndicator.Configure(this.gameReference.isQuickmatch, this.gameReference.isRanked);
		}
}
