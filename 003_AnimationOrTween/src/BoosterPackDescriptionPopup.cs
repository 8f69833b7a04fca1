/*
 * Shows a booster pack's name, type, description and icon, plus a buy button built from the shop
 * product for the pack. The icon loads asynchronously from a bundle, and the cache flag decides
 * between an instant reveal and a fade with a spinner. While enabled, every "OnProducts" message
 * rebuilds the buy button. SetObjects must run before UpdateButton, which reads the stored config.
 */
using System;
using UnityEngine;

public class BoosterPackDescriptionPopup : MonoBehaviour
{
		public UILabel labelName;
		public UILabel labelType;
		public UILabel labelDescription;
		public UITexture icon;
		public GameObject spin;
		private BoosterPackConfig boosterPackConfig;
		public BuyButton buttonBuy;

		public void OnEnable ()
		{
				Messenger.AddListener ("OnProducts", new Callback (this.OnProducts));
		}

		public void OnDisable ()
		{
				Messenger.RemoveListener ("OnProducts", new Callback (this.OnProducts));
		}

		public void OnProducts ()
		{
				this.UpdateButton ();
		}

		public void SetObjects (BoosterPackConfig _boosterPackConfig)
		{
				this.boosterPackConfig = _boosterPackConfig;
				// When the loaded asset isn't a Texture2D, the icon keeps its current texture but
				// is still revealed.
				BundleManager.Instance.LoadObjectAsync (this.boosterPackConfig.bundleUID, this.boosterPackConfig.Icon, typeof(Texture2D), delegate (UnityEngine.Object loadedAsset, bool isCache) {
						Texture2D texture2D = loadedAsset as Texture2D;
						if (texture2D != null) {
								this.icon.mainTexture = texture2D;
						}
						// A cached asset appears at once, with its fade disabled and the spinner
						// hidden.
						if (isCache) {
								this.icon.gameObject.GetComponent<TweenAlpha> ().enabled = false;
								this.icon.gameObject.SetActive (true);
								this.spin.SetActive (false);
						} else {
								this.icon.gameObject.GetComponent<TweenAlpha> ().enabled = true;
								this.icon.gameObject.SetActive (true);
								TweenAlpha component = this.spin.GetComponent<TweenAlpha> ();
								if (component != null) {
										component.enabled = true;
										// The final true argument makes the handler run once. It
										// stops the spinner fade and hides the spinner when the
										// fade ends.
										EventDelegate.Add (component.onFinished, delegate {
												component.enabled = false;
												this.spin.SetActive (false);
										}, true);
								}
						}
				});
				this.labelDescription.text = this.boosterPackConfig.description;
				this.labelType.text = this.boosterPackConfig.type;
				// The name label gets localizationKey as stored, without a Localize call.
				this.labelName.text = this.boosterPackConfig.localizationKey;
				this.UpdateButton ();
		}

		public void UpdateButton ()
		{
				// The product is looked up again on each call, so the button reflects shop data
				// current at that moment.
				Product loadedProduct = ShopController.Instance.GetProduct(this.boosterPackConfig.productUID);
				this.buttonBuy.InitFromProduct(loadedProduct, this.boosterPackConfig);
		}
}
