/*
 * Plays select or unselect sounds for the card shown by this GameObject when "OnCardClick" is
 * broadcast, and a swap sound on request. Every controller receives each broadcast, so each one
 * checks that the clicked card's view is its own object.
 */
using Audio;
using UnityEngine;

public class CardSoundController : MonoBehaviour
{
		public AudioClip selectSound;
		public AudioClip unSelectSound;
		public AudioClip cardSwapSound;

		private void OnEnable ()
		{
				Messenger.AddListener<Card> ("OnCardClick", new Callback<Card> (this.SoundPlay));
		}

		private void OnDisable ()
		{
				Messenger.RemoveListener<Card> ("OnCardClick", new Callback<Card> (this.SoundPlay));
		}

		private void SoundPlay (Card card)
		{
				// Skips clicks where the current touch clicked less than 0.25 s ago. For example,
				// with clickTime 10.0 and now 10.1, 10.25 > 10.1, so nothing plays.
				if (UICamera.currentTouch != null && UICamera.currentTouch.clickTime + 0.25f > Time.realtimeSinceStartup) {
						return;
				}
				// The selected card gets the select sound; any other card gets the unselect sound.
				if (GameController.Instance.SelectedCard == card) {
						if (card.viewObj != null && card.viewObj == base.gameObject) {
								SoundManager.instance.Play (new global::Audio.Sound (this.selectSound));
						}
				} else if (card.viewObj != null && card.viewObj == base.gameObject) {
						SoundManager.instance.Play (new global::Audio.Sound (this.unSelectSound));
				}
		}

		public void SwitchCardsSound ()
		{
				SoundManager.instance.Play (new global::Audio.Sound (this.cardSwapSound));
		}
}
