/*
 * Shows a store cell for a feature product whose config must be a TeamColorsConfig or a
 * SpyglassConfig. Show(cfg) sets the localized name and the icon, then Show() looks up the
 * Product. An unstocked, unowned product with a coin or crystal cost, or with isFree 1, gets the
 * purchase layout. An owned or stocked product is hidden if its status is 0 and it is not free;
 * otherwise it shows the owned label and the info button. Both click handlers log StoreClick under
 * Features and broadcast ShowProductInfo with the config.
 */
using UnityEngine;

public class StoreFeaturePrefab : MonoBehaviour
{
	// config with user data
	public BaseProductConfig config;
	// skin title
	public UILabel labelName;
	
	public PricingLabel labelPrice;
	// buy button
	public GameObject buttonBuy;
	// help button
	public GameObject buttonInfo;
	
	// Check product on store for already buyed
	public GameObject labelOwned;
	
	// icon
	public UISprite icon;
	
	private Product product;
	
	public void Show()
	{
		if(config != null)
		{
			product = ShopController.Instance.GetProduct(config.sku);
			
			if (product != null)
			{
				if(product.stockedValue == 0 && !ShopController.Instance.AlreadyOwned(config.sku))
				{	
					// Unlike the avatar cell, a zero-cost product that is not free gets no bonus
					// layout here and keeps its current widgets.
					if( (product.bonesCost != 0 ) || (product.crystals != 0 ) || (product.isFree == 1 ))
					{
						UpdateUIWithProduct();
					}
				}
				else
				{
					if (product.status == 0 && product.isFree != 1)
					{
						this.gameObject.SetActive(false);
					}
					else
					{
						labelPrice.gameObject.SetActive(false);
						buttonBuy.SetActive(false);
						buttonInfo.SetActive(transform.parent.gameObject.activeInHierarchy);
						labelOwned.SetActive(true);
					}
				}
				
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		}
	}
	
	public void Show(BaseProductConfig cfg)
	{
		config = cfg;
		UpdateUI();
		Show();
	}
	
	// Обновление UI
	private void UpdateUI()
	{
		labelName.gameObject.GetComponent<UILocalize>().key = config.localizationKey;
		labelName.gameObject.GetComponent<UILocalize>().Localize();
		
		// Both supported types store the icon as "atlas:sprite". Only spyglass icons are made
		// pixel-perfect.
		if(config is TeamColorsConfig)
		{
			TeamColorsConfig tmpTeamColorConfig = config as TeamColorsConfig;
			
			icon.atlas = AtlasKeeper.Instance.GetAtlas(tmpTeamColorConfig.Icon.Split(':')[0]);
			icon.spriteName = tmpTeamColorConfig.Icon.Split(':')[1];
		}
		else if(config is SpyglassConfig)
		{
			SpyglassConfig tmpScopeConfig = config as SpyglassConfig;
			
			icon.atlas = AtlasKeeper.Instance.GetAtlas(tmpScopeConfig.icon.Split(':')[0]);
			icon.spriteName = tmpScopeConfig.icon.Split(':')[1];
			icon.MakePixelPerfect();
		}
		else
		{
			// For any other config type the icon keeps its previous atlas and sprite.
			DebugUtils.LogError("Unsupported Product Config type");
		}
	}
	
	// Нажатие на кнопку покупки
	public void SM_ButtonBuyClicked()
	{
		KontagentEventTracker.Instance.SendEvent("StoreClick", new object[] {"Features", config.sku});
		Messenger.Broadcast<BaseProductConfig>("ShowProductInfo", config);
	}
	
	public void SM_ButtonInfoClicked()
	{
		KontagentEventTracker.Instance.SendEvent("StoreClick", new object[] {"Features", config.sku});
		Messenger.Broadcast<BaseProductConfig>("ShowProductInfo", config);
	}
	
	public void UpdateUIWithProduct ()
	{
		labelPrice.UpdateData(product);
		
		// Show() only calls this when AlreadyOwned is false, so the owned branch is reached only
		// through other callers.
		if(ShopController.Instance.AlreadyOwned(config.sku))
		{
			labelPrice.gameObject.SetActive(false);
			buttonBuy.SetActive(false);
			buttonInfo.SetActive(transform.parent.gameObject.activeInHierarchy);
		}
		else
		{
			buttonBuy.SetActive(transform.parent.gameObject.activeInHierarchy);
			labelPrice.gameObject.SetActive(false);
			buttonInfo.SetActive(false);
		}
	}
}
