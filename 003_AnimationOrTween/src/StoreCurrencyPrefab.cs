/*
 * Shows one coin or crystal pack store cell. Show() picks the product sku. For crystals.free or
 * coins.free, when the shop allows that free currency, it uses the sku as is; otherwise it appends
 * ShopController.skuSuffix. A missing or stocked product hides the cell. UpdateUIWithProduct
 * builds the title from a localized format and the absolute currency amount, then switches to a
 * free layout or a priced layout. It records the title in
 * BaseProductConfig.productWebSKUToNonLocalizedTitle and writes it to the name label.
 */
using UnityEngine;
using System;

public class StoreCurrencyPrefab : MonoBehaviour
{
	private const string CRYSTALS_FREE_SKU = "crystals.free";
	private const string COINS_FREE_SKU = "coins.free";
	
	// config with user data
	public CurrencyPack config;
	
	// label of price
	public UILabel labelPrice;
	
	// label	
	public UILabel labelName;
	
	// call of the buy interface
	public GameObject buttonBuy;
	
	public GameObject buttonBuyObj;
	
	// icon
	public UISprite icon;

	public UILabel freeLabel;
	
	private Product product;
	
	public void Show()
	{
		if (config != null)
		{
			if ((CRYSTALS_FREE_SKU == config.sku && ShopController.AllowFreeCrystals) || (COINS_FREE_SKU == config.sku && ShopController.AllowFreeCoins))
				product = ShopController.Instance.GetProduct(config.sku);
			else
				product = ShopController.Instance.GetProduct(config.sku + ShopController.skuSuffix);
			
			if(product != null && product.stockedValue == 0)
			{
				UpdateUIWithProduct();
				
				// The BuyButton on buttonBuy is initialized only when this object itself also
				// carries a BuyButton.
				if(GetComponent<BuyButton>() != null)
				{
					BuyButton buyButton = buttonBuy.GetComponent<BuyButton>();
					
					buyButton.InitFromProduct(product, config);
				}
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		}
	}
	
	public void Show(CurrencyPack cfg)
	{
		config = cfg;
		UpdateUI();
		Show();
	}
	
	// refresh view
	private void UpdateUI()
	{
		icon.spriteName = config.icon;
		// The offset is added rather than assigned, so calling Show(cfg) again on the same cell
		// moves the icon further.
		icon.transform.localPosition += config.iconOffset;
		icon.MakePixelPerfect();

	}

	
	/// <summary>
	/// Updates UI with product
	/// </summary>
	public void UpdateUIWithProduct()
	{ 
		if (config.isGold)
		{
			// Costs may be stored negative. For example, bonesCost -500 fills the format with 500.
			config.localizationKey = string.Format(Localization.Localize("const_Coins"), Math.Abs(product.bonesCost));
		}
		else
		{
			config.localizationKey = string.Format(Localization.Localize("const_Crystals"), Math.Abs(product.crystals));
		}
		
		if (product.isFree != 0)
		{		
			freeLabel.gameObject.SetActive(true);
			labelPrice.gameObject.SetActive(false);
			// Free gold uses the fixed const_FreeCoins key, while free crystals use the config's
			// own freeTitle key.
			config.localizationKey = Localization.Localize(config.isGold ? "const_FreeCoins" : config.freeTitle);
			
			if (!config.isGold)
			{				
				if(GetComponent<BuyButton>() != null)
				{
					Destroy(this.GetComponent<BuyButton>());
				}

				buttonBuyObj.SetActive(false);
				freeLabel.text = Localization.Localize(config.freeDescription);
				
				// The check keeps repeated calls from adding a second FreeCoinsController.
				if (this.GetComponent<FreeCoinsController>() == null)
				{
					FreeCoinsController controller = this.gameObject.AddComponent<FreeCoinsController>();
					// Any isVideoOffer other than 1 is treated as a simple offer.
					controller.isSimpleOffer = config.isVideoOffer != 1;
				}
			}
		}
		else
		{
			labelPrice.gameObject.SetActive(true);
			
			if(Platform.mobile())
			{
				// On mobile the shown price comes from bonesCost formatted with "K", replacing any
				// store price text.
				product.priceText = StringFormatter.FormatDouble("K", product.bonesCost, 0);
			}
			
			if(product.bonesCost == 0.0)
			{
				labelPrice.text = String.Empty;
			}
			else if (!string.IsNullOrEmpty(product.priceText))
			{
				labelPrice.rtlMode = NGUIText.RTLMode.OFF;
				labelPrice.text = product.priceText;
			}
			else
			{
				labelPrice.text = String.Empty;
			}
			
			if (freeLabel != null)
			{
				freeLabel.gameObject.SetActive(false);
			}
		}
		
		// The entry is keyed by the suffixed sku even when the unsuffixed free sku was looked up.
		BaseProductConfig.productWebSKUToNonLocalizedTitle[config.sku + ShopController.skuSuffix] = config.localizationKey;
		
		labelName.text = config.localizationKey;
	}
}
