/*
 * Fills a shop popup for one extra card and keeps its owned or buy state current. SetItem stores
 * the config, reads the card's localized texts and sets the icon, then calls Refresh. While the
 * popup is enabled, each "OnProducts" message reruns Refresh. Refresh reads the stored item, so
 * SetItem must run before it.
 */
using UnityEngine;

/// <summary>
/// Описание предмета в попапе в магазине
/// </summary>
public class ExtraCardDescriptionPopup : MonoBehaviour 
{
	public UILabel    labelName;
	public UILabel 	  labelType;
	public UILabel 	  labelDescription;
	public UITexture  icon;
	public Indicator  indicator;
	public UILabel labelOwned;
	public GameObject shopControls;
	
    private ExtraCardConfig item;

    public BuyButton buttonBuy;

    public void OnEnable()
    {
        Messenger.AddListener("OnProducts", OnProductsReplyCallback);
    }


    public void OnDisable()
    {
        Messenger.RemoveListener("OnProducts", OnProductsReplyCallback);
    }


    public void OnProductsReplyCallback()
    {
        Refresh();
    }

    #region API

    public void SetItem(ExtraCardConfig item)
    {
        this.item = item;

        // The card is instantiated only so its Card info can be read, and it is destroyed once the
        // labels are filled.
        GameObject card = Instantiate(ResourcesHelper.Load(item.path, typeof(GameObject)) as GameObject) as GameObject;
        card.transform.parent = transform;

        Card co = card.GetComponent<Card>();

        icon.material.mainTexture = ResourcesHelper.Load(item.icon) as Texture;
        // The icon is always tinted with the team 1 colour through the material's "_TeamColor"
        // property.
        icon.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1)); 

        labelDescription.text = Localization.Localize(co.info.localizedDescription);
        labelType.text = Localization.Localize(co.info.localizedClass);
        labelName.text = Localization.Localize(co.info.name);
        Destroy(card);

        Refresh();

    }

    public void Refresh()
    {
		Product product = ShopController.Instance.GetProduct(item.sku);

        // A stockedValue of exactly 1 hides the shop controls and marks the card unavailable. Any
        // other value shows the buy button, set up from the product and this item.
        if (product.stockedValue == 1)
        {
            labelOwned.gameObject.SetActive(true);
            shopControls.SetActive(false);

            labelOwned.GetComponent<UILocalize>().key = "lbl_Unavailable";
            // The key is changed at runtime, so Localize is called to update the label text now.
            labelOwned.GetComponent<UILocalize>().Localize();
        }
        else
        {
            labelOwned.gameObject.SetActive(false);
            shopControls.SetActive(true);

            buttonBuy.InitFromProduct(product, item);
        }

		// The indicator count is updated in both branches.
		int count = ShopController.Instance.CardCountAvailaible(item.sku);
		indicator.LablelValue =  count;
    }

    #endregion
}
