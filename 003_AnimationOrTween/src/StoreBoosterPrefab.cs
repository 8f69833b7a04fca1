/*
 * Shows one booster-pack store cell. Show(cfg) writes the name and description, then Show() looks
 * up the Product and hides the cell if the product is missing or has stockedValue 1. Otherwise it
 * starts an async icon load from an asset bundle and fills in the price and buy button straight
 * away. The load callback runs later, so it first checks that the icon and spinner still exist. On
 * success it shows the icon at full alpha and hides the spinner. On failure it enables both fade
 * tweens and hides the spinner once its tween finishes.
 */
using UnityEngine;

public class StoreBoosterPrefab : MonoBehaviour
{
	// config with user data
	public BoosterPackConfig booster;

	// booster title
	public UILabel labelName;

	// booster description
	public UILabel labelDescription;
	
	// price label
	public PricingLabel labelPrice;
	
	// buy button
	public GameObject buttonBuy;
	
	// icon
	public UITexture icon;

	public GameObject spin;

	
	private Product product;
	
	public void Show()
	{
		if(booster != null)
		{
			product = ShopController.Instance.GetProduct(booster.sku);
			
			//if booster's sku available
			if (product != null && product.stockedValue != 1)
			{
				BundleManager.Instance.LoadObjectAsync(booster.bundleUID, booster.Icon, typeof(Texture2D), delegate(Object asset, bool success) { 
					// The cell may have been destroyed before the load finishes, and Unity's
					// overloaded null check catches destroyed objects.
					if (this.icon == null || this.icon.gameObject == null || this.spin.gameObject == null) return;
					
					Texture2D texture = asset as Texture2D;
					if (texture != null)
					{
						this.icon.mainTexture = texture;
					}
					
					if (success)
					{
						TweenAlpha iconTween = this.icon.gameObject.GetComponent<TweenAlpha>();
						if (iconTween != null)
						{
							iconTween.alpha = 1.0f;
							iconTween.enabled = false;
							this.icon.gameObject.SetActive(true);	
							this.spin.SetActive(false);
						}
					}
					else
					{
						TweenAlpha iconTween = this.icon.gameObject.GetComponent<TweenAlpha>();
						if (iconTween != null)
						{
							iconTween.enabled = true;
						}
						
						icon.gameObject.SetActive(true);
						
						TweenAlpha spinTween = this.spin.GetComponent<TweenAlpha>();
						if (spinTween != null)
						{
							spinTween.enabled = true;
							// The final true registers the handler as one-shot, so repeated
							// failures do not stack finish handlers.
							EventDelegate.Add(spinTween.onFinished, delegate() { 
								spinTween.enabled = false;
								this.spin.SetActive(false);
							}, true);
						}
					}
							   
				});
				
				//Display pricing
				UpdateUIWithProduct();
			}
			else
			{
				this.gameObject.SetActive(false);
				return;
			}	
		}
	}

	public void Show(BoosterPackConfig cfg)
	{
		booster = cfg;
		UpdateUI();
		Show();
	}
	
	// update displayed information
	private void UpdateUI()
	{
		// The key is written as plain text, without any localization lookup.
		labelName.text = booster.localizationKey;
		labelDescription.text = booster.description;
	}
	
	// handling buy button events
	public void SM_ButtonBuyClicked()
	{
		KontagentEventTracker.Instance.SendEvent("StoreClick", new object[] {"Boosters", booster.sku});
		Messenger.Broadcast<BaseProductConfig>("ShowProductInfo", booster);
	}
	
	// update displayed price and buy button
	public void UpdateUIWithProduct ()
	{
		labelPrice.UpdateData(product);

		buttonBuy.SetActive(transform.parent.gameObject.activeInHierarchy);
	}

}
