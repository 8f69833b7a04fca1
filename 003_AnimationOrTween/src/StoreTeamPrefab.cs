/*
 * Shows one team as a store tile. Init(TeamConfig) stores the team and fills the localized name,
 * description and icon. The parameterless Init then looks up the shop product by team id and picks
 * the tile state. Status 0 goes to DoButtonBuy. Any other status with stockedValue 0 hides the
 * tile, and anything else shows the tile as owned. Both buttons log a click and broadcast
 * ShowProductInfo with the team.
 */
using UnityEngine;

public class StoreTeamPrefab : MonoBehaviour
{

    public TeamConfig team;
    public UILabel labelName;
	public UILabel labelDescription;
    public GameObject buttonBuy;
    public GameObject buttonInfo;
    public PricingLabel labelPrice;
    public GameObject lableOwned;
    public UITexture icon;

    /// <summary>
    /// Set by Init; DoButtonBuy reads it, so DoButtonBuy needs a non-null product looked up first.
    /// </summary>
    Product product;

    public void Init()
    {  

        if(team != null)
        {
            // The team Id is cast straight to the ProductIDs enum, so config ids must match enum
            // values.
            product = ShopController.Instance.GetProduct((ShopController.ProductIDs)team.Id);

            if (product != null)
            {
                if (product.status == 0)
                {
                    DoButtonBuy();
                }
                else if(product.stockedValue == 0)
                {
                    this.gameObject.SetActive(false);
                }
                else
                {
                    labelPrice.UpdatePriceIcon_CALL_ON_ENABLE();
                
                    buttonBuy.SetActive(false);
                    // The info button is shown only while the grid parent is active in the
                    // hierarchy.
                    buttonInfo.SetActive(transform.parent.gameObject.activeInHierarchy);

                    
                    lableOwned.GetComponent<UILocalize>().key = "lbl_Owned";
                    lableOwned.GetComponent<UILocalize>().Localize();
                }
            }
            else
            {
                // A team with no matching shop product is hidden.
                this.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The team is assigned before SetLocalizedStrings, which reads its keys and icon path.
    /// </summary>
    public void Init(TeamConfig team)
    {

        this.team = team;

        SetLocalizedStrings();
        Init();

    }

    private void SetLocalizedStrings()
    {
        labelName.gameObject.GetComponent<UILocalize>().key = team.localizationKey;
        labelName.gameObject.GetComponent<UILocalize>().Localize();

        labelDescription.gameObject.GetComponent<UILocalize>().key = team.Description;
        labelDescription.gameObject.GetComponent<UILocalize>().Localize();

        // The texture is loaded from the path in team.Icon; if the resource is not a Texture2D,
        // the cast yields null.
        icon.mainTexture = ResourcesHelper.Load(this.team.Icon, typeof(Texture2D)) as Texture2D;
    }

    public void SM_ButtonBuyClicked()
    {

        KontagentEventTracker.Instance.SendEvent("StoreClick", new object[] { "Teams", team.Id });

        Messenger.Broadcast<BaseProductConfig>("ShowProductInfo", this.team);
    }

    public void SM_ButtonInfoClicked()
    {

        KontagentEventTracker.Instance.SendEvent("StoreClick", new object[] { "Teams", team.Id });

        Messenger.Broadcast<BaseProductConfig>("ShowProductInfo", this.team);
    }

    /// <summary>
    /// Ownership is checked by sku. An owned product shows only the info button, otherwise only the
    /// buy button, and each one follows the parent's active state.
    /// </summary>
    public void DoButtonBuy()
    {
        labelPrice.UpdateData(product);
        if (ShopController.Instance.AlreadyOwned(product.sku))
        {
            labelPrice.UpdatePriceIcon_CALL_ON_ENABLE();
            buttonBuy.SetActive(false);           
            buttonInfo.SetActive(transform.parent.gameObject.activeInHierarchy);
        }
        else
        {
            buttonBuy.SetActive(transform.parent.gameObject.activeInHierarchy);
            labelPrice.UpdatePriceIcon_CALL_ON_ENABLE();

            buttonInfo.SetActive(false);
        }
       
    }
}
