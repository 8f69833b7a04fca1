/*
 * Shows a shop feature's name and its buy, owned or bonus state. SetConfig stores the config, sets
 * the localized name and refreshes; while enabled, each "OnProducts" message refreshes again from
 * ShopController.
 */
using UnityEngine;

public class FeatureDescriptionPopup : MonoBehaviour
{

    public UILabel labelName;
    public UILabel labelDescription;
    public BuyButton buttonBuy;
    public UILabel labelOwned;
	public UILabel labelBonus;
    private BaseProductConfig _config;
    #region MonoBehaviour

    public void OnEnable()
    {
        // SetConfig must have run before an "OnProducts" message reaches this popup, because the
        // handler reads _config.sku.
        Messenger.AddListener("OnProducts", OnProductUpdate);
    }


    public void OnDisable()
    {
        Messenger.RemoveListener("OnProducts", OnProductUpdate);
    }
    #endregion

    #region Event Handlers
    public void OnProductUpdate()
    {
        OnProductUpdate_Old();
    }
    #endregion

	public void OnProductUpdate_Old()
    {
        //EDIT: hides Bonus label
        labelBonus.gameObject.SetActive(false);
        
        // With no product for this id, the buy and owned state waits for the next "OnProducts".
        Product p = ShopController.Instance.GetProduct(_config.sku);
        if (p == null) return;
				
        // Owned in the shop, or product status 1, shows the owned label and hides the buy button
        // and price.
        if (ShopController.Instance.AlreadyOwned(_config.sku) || p.status == 1)
        {
            buttonBuy.gameObject.SetActive(false);
            labelOwned.gameObject.SetActive(true);
            buttonBuy.labelPrice.gameObject.SetActive(false);
        }
        else if (p.crystals != 0 || p.bonesCost != 0 || p.isFree == 1)
        {
            buttonBuy.gameObject.SetActive(true);
            buttonBuy.labelPrice.gameObject.SetActive(true);
            buttonBuy.InitFromProduct(p, _config);
            labelOwned.gameObject.SetActive(false);
        }
        else if (p.crystals == 0 && p.bonesCost == 0 && p.isFree == 0)
        {
            buttonBuy.gameObject.SetActive(false);
            labelOwned.gameObject.SetActive(false);
			labelBonus.gameObject.SetActive(true);
			buttonBuy.labelPrice.gameObject.SetActive(false);
        }
    }

    public void SetConfig(BaseProductConfig cfg)
    {
        _config = cfg;

        if (cfg is TeamColorsConfig)
        {
            TeamColorsConfig tcc = cfg as TeamColorsConfig;
        }
        else if (cfg is SpyglassConfig)
        {
            SpyglassConfig scc = cfg as SpyglassConfig;
        }
        else
        {
            DebugUtils.Log("Unsupported Product Config type");
        }
        labelName.text = Localization.Get(cfg.localizationKey);
        var gameObj = new GameObject();
        OnProductUpdate();
    }
}
