/*
 * Shows a colour pack's name and either its buy button or an owned label. It rebuilds that choice
 * whenever an OnProducts message arrives while the popup is enabled.
 */
using UnityEngine;

public class ColorsPackDescriptionPopup : MonoBehaviour {

	public UILabel labelName;
	public UILabel labelDescription;
	public BuyButton buttonBuy;
	public UILabel labelOwned;
	public UILabel labelBonus;

	private TeamColorsConfig profileColorsConfig;

	public void OnEnable() {
		Messenger.AddListener("OnProducts", OnProducts);
	}

	public void OnDisable() {
		Messenger.RemoveListener("OnProducts", OnProducts);
	}

	public void OnProducts(){
		FillInfo();
	}

	/// <summary>
	/// Reads the pack config stored by the overload below, so it should only run after that
	/// overload.
	/// </summary>
	public void FillInfo () {
		labelBonus.gameObject.SetActive(false);
		
		Product currentProduct = ShopController.Instance.GetProduct(profileColorsConfig.sku);
		
		// A pack counts as owned if the shop reports it owned or its product's stockedValue is 1.
		// In that case the price label is hidden along with the button.
		if (ShopController.Instance.AlreadyOwned(profileColorsConfig.sku) || currentProduct.stockedValue == 1) {
			
			buttonBuy.gameObject.SetActive( false );
			labelOwned.gameObject.SetActive( true );
			
			buttonBuy.labelPrice.gameObject.SetActive(false);
		}
		
		else {
			buttonBuy.gameObject.SetActive( true );
			buttonBuy.InitFromProduct(currentProduct,profileColorsConfig );
			
			labelOwned.gameObject.SetActive( false );		}
	}

	public void FillInfo(TeamColorsConfig profileColorsConfig) {
		this.profileColorsConfig = profileColorsConfig;
		labelName.text = Localization.Localize (profileColorsConfig.localizationKey);
		FillInfo ();
	}
}
