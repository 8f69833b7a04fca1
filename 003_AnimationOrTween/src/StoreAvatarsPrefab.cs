/*
 * Fills one avatar-pack store cell from its AvatarPack config and the shop Product with the same
 * sku, and decides which of the price, buy, info, owned and bonus widgets stay visible. Show(cfg)
 * stores the config and sets the localized name and icon, then Show() looks up the product and
 * picks a purchasable, bonus or owned layout. It hides the whole cell when the product is missing,
 * or when the product has status 0 and is not free. Both click handlers log a StoreClick event and
 * broadcast ShowProductInfo with the config.
 */
using UnityEngine;

public class StoreAvatarsPrefab : MonoBehaviour
{
	// config with user data
	public AvatarPack config;
	// skin title
	public UILabel labelName;
	
	public PricingLabel labelPrice;
	// buy button
	public GameObject buttonBuy;
	// help button
	public GameObject buttonInfo;

	// Check product on store for already buyed
	public GameObject labelOwned;

	public GameObject labelBonus;
	
	// icon
	public UISprite icon;
	
	/// <summary>
	/// Set by Show() and read by UpdateUIWithProduct, so the lookup in Show() must run first.
	/// </summary>
	private Product product;
	
	public void Show()
	{
		if(config != null)
		{
			product = ShopController.Instance.GetProduct(config.sku);
			
			if (product != null)
			{
				// A nonzero stockedValue or an owned sku sends the product to the owned-or-hidden
				// branch below.
				if(product.stockedValue == 0 && !ShopController.Instance.AlreadyOwned(config.sku))
				{	
					if( (product.bonesCost != 0 ) || (product.crystals != 0 ) || (product.isFree == 1 ))
					{
						UpdateUIWithProduct();
					}
					else if(product.bonesCost == 0 && product.crystals == 0 && product.isFree == 0)
					{
						showAsBonus();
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
						labelBonus.SetActive(false);
					}
				}
				
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		}
	}
	

	public void Show(AvatarPack cfg)
	{
		config = cfg;
		UpdateUI();
		Show();
	}
	

	// Обновление UI
	private void UpdateUI()
	{
		// The name is set through the UILocalize key, so Localize() must be called to refresh the
		// label text.
		labelName.gameObject.GetComponent<UILocalize>().key = config.localizationKey;
		labelName.gameObject.GetComponent<UILocalize>().Localize();
		
		if(!string.IsNullOrEmpty(config.icon))
		{
			// The icon string is "atlas:sprite", for example "Avatars:pirate" gives atlas Avatars
			// and sprite pirate. A string with no colon makes index 1 throw.
			icon.atlas = AtlasKeeper.Instance.GetAtlas(config.icon.Split(':')[0]);
			icon.spriteName = config.icon.Split(':')[1];
		}
	}
	
	// Нажатие на кнопку покупки
	public void SM_ButtonBuyClicked()
	{
		KontagentEventTracker.Instance.SendEvent("StoreClick", new object[] {"Avatars", config.sku});
		Messenger.Broadcast<BaseProductConfig>("ShowProductInfo", config);
	}
	
	public void SM_ButtonInfoClicked()
	{
		KontagentEventTracker.Instance.SendEvent("StoreClick", new object[] {"Avatars", config.sku});
		Messenger.Broadcast<BaseProductConfig>("ShowProductInfo", config);
	}
	

	// Обновление UI в зависимости от признака покупки
	public void UpdateUIWithProduct ()
	{
		labelPrice.UpdateData(product);
		
		if(ShopController.Instance.AlreadyOwned(config.sku))
		{
			labelPrice.gameObject.SetActive(false);
			buttonBuy.SetActive(false);
			buttonInfo.SetActive(transform.parent.gameObject.activeInHierarchy);
			labelBonus.SetActive(false);
		}
		else
		{
			buttonBuy.SetActive(transform.parent.gameObject.activeInHierarchy);
			labelPrice.gameObject.SetActive(false);
			buttonInfo.SetActive(false);
		}
	}


	// Показ как бонус
	public void showAsBonus()
	{
		buttonBuy.SetActive(false);
		buttonInfo.SetActive(true);
		labelPrice.gameObject.SetActive(false);
		labelOwned.gameObject.SetActive(false);
		labelBonus.SetActive(true);
	}
	
}
