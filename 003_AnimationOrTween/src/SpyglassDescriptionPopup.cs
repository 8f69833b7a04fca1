/*
 * Shows buy buttons or owned labels for one or two shop products: an all-games product and an
 * optional one-game product. SetCard stores the product configs and refreshes the buttons at once.
 * Each "OnProducts" message received while the popup is enabled refreshes them again.
 */
using UnityEngine;

/// <summary>
/// 정보 다이얼로그
/// </summary>
/// 현재는 spyglass하나에 대해서만 사용
public class SpyglassDescriptionPopup : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelOwnedAllGames;
	public UILabel labelOwnedOneGameOnly;

	BaseProductConfig productConfigAllGames;
	BaseProductConfig productConfigOneGameOnly;
	public BuyButton buttonBuyAllGames;
	public BuyButton buttonBuyOneGameOnly;

	public void OnEnable() 
	{
		Messenger.AddListener("OnProducts", HandleOnProducts);
	}
	
	public void OnDisable() 
	{
		Messenger.RemoveListener("OnProducts", HandleOnProducts);
	}

	public void HandleOnProducts()
	{
		UpdateBuyButtonStatus ();
	}

	public void SetCard(BaseProductConfig baseProductConfigAllGames, BaseProductConfig baseProductConfigOneGameOnly)
	{
		productConfigAllGames = baseProductConfigAllGames;
		productConfigOneGameOnly = baseProductConfigOneGameOnly;
		UpdateBuyButtonStatus ();
	}

	/// <summary>
	/// Leaves any one-game config from an earlier call in place, so that config is still refreshed.
	/// </summary>
	public void SetCard(BaseProductConfig baseProduct)
	{
		productConfigAllGames = baseProduct;
		UpdateBuyButtonStatus ();
	}
	
	public void UpdateBuyButtonStatus()
	{
		// productConfigAllGames must be set by SetCard before this runs.
		Product product = ShopController.Instance.GetProduct(productConfigAllGames.sku);
		// Owned, or a stockedValue of 1, hides the buy button and its price and shows the owned
		// label; otherwise the button is filled from the product.
		if (ShopController.Instance.AlreadyOwned(productConfigAllGames.sku) || product.stockedValue == 1) 
		{
			buttonBuyAllGames.gameObject.SetActive (false);
			labelOwnedAllGames.gameObject.SetActive(true);
			buttonBuyAllGames.labelPrice.gameObject.SetActive (false);
		} else {
			buttonBuyAllGames.gameObject.SetActive (true);
			buttonBuyAllGames.labelPrice.gameObject.SetActive (true);
			buttonBuyAllGames.InitFromProduct(product, productConfigAllGames);
			labelOwnedAllGames.gameObject.SetActive(false);
		}

		// The second row is updated only when a one-game config was given.
		if (productConfigOneGameOnly != null) {
			product = ShopController.Instance.GetProduct(productConfigOneGameOnly.sku);
			if (ShopController.Instance.AlreadyOwned(productConfigAllGames.sku) || product.stockedValue == 1) {
				buttonBuyOneGameOnly.gameObject.SetActive (false);
				labelOwnedOneGameOnly.gameObject.SetActive (true);
				buttonBuyOneGameOnly.labelPrice.gameObject.SetActive (false);
			} else {
				buttonBuyOneGameOnly.gameObject.SetActive (true);
				buttonBuyOneGameOnly.labelPrice.gameObject.SetActive (true);
				buttonBuyOneGameOnly.InitFromProduct(product, productConfigOneGameOnly);
				labelOwnedOneGameOnly.gameObject.SetActive (false);
			}
		}
	}
}
