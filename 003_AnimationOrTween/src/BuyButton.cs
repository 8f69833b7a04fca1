/*
 * Drives a purchase button. On enable it listens for "OnProducts" and loads its mode, SKU and both
 * prices from the shop product matching its SKU, then refreshes the optional price label. On
 * click, a logged-off user gets a warning message. Otherwise, if a confirmation prefab is set, it
 * opens a confirmation popup with one callback for the coin price and one for the real-money
 * price. Without a prefab it broadcasts "OnBuyClick" directly. Both callbacks set VIP, close the
 * popup and broadcast "OnBuyClick" with this button, so listeners read Mode, SKU, Qty and VIP from
 * it.
 */
using UnityEngine;

public class BuyButton : MonoBehaviour
{
    public Methods Mode;
    public string SKU;
    public int Price;
    /// <summary>
    /// The price in real money for want to VIP.
    /// </summary>
    public double PriceVIP;
   
    public GameObject confirmationPrefab;
    private GameObject confirmationPopup;
    
    public GameObject popupDeficite;
    
    private bool vip=false;
    public bool VIP
    {
        get { return vip; }
        private set { vip = value; }
    }
    
    private int qty=1;
    public int Qty
    {
        get
        {
            return qty;
        }
        private set
        {
            qty = value;
        }
    }
    
    public PricingLabel labelPrice;

    #region Unity
    void OnEnable()
    {
        Messenger.AddListener("OnProducts", HandleShopLoaded);
        // Runs once right away as well, so a button enabled after products have arrived is still
        // filled in; an unknown SKU leaves the inspector values unchanged.
        HandleShopLoaded();
    }

    void OnDisable()
    {
        Messenger.RemoveListener("OnProducts", HandleShopLoaded);
    }

    private void HandleShopLoaded()
    {
        if (!string.IsNullOrEmpty(SKU))
        {
            Product product = ShopController.Instance.GetProduct(SKU);
            if (product != null)
                InitFromProduct(product);
        }
    }

    void OnClick()
    {
        if (!NetworkController.IsAuthenticated)
        {
            PopupStack.Instance.OnClose();
            PopupStack.Instance.OnShowMessage("const_WarningBuyOfLoggedOffUser");
        }
        else if (confirmationPrefab != null)
        {
            confirmationPopup = (GameObject)Instantiate(confirmationPrefab);
            // productConfigSource is only assigned by the two-argument InitFromProduct.
            confirmationPopup.GetComponent<PurchaseConfirmation>().InitWithProduct(productConfigSource, sourceProduct, Qty);
            // A zero price passes a null callback for that option; for example, Price 0 and
            // PriceVIP 1.99 supply only the VIP callback.
            Callback clbck = Price==0?null:new Callback(HandleCheckingBalanceForBuy), vipCallback = PriceVIP == 0 ? null : new Callback(HandleCheckingBalanceVIP);
            PopupStack.Instance.OpenPopup(confirmationPopup,null,clbck, vipCallback);
        }
        else
        {
            Messenger.Broadcast("OnBuyClick", this);
        }
    }

    void HandleCheckingBalanceForBuy()
    {
        // Compares the total cost against the balance: Price 50 with qty 3 needs 150, and a
        // balance of exactly 150 passes. On a shortfall the confirmation popup stays open.
        if (Price * qty > ShopController.Instance.currentInventory.balance)
        {
            //show deficite popup
            Messenger.Broadcast("OnCoinsDeficite", this);
        }
        else
        {
            VIP = false;
            confirmationPopup.SendMessage("SM_ClosePopup", null, SendMessageOptions.DontRequireReceiver);
            Messenger.Broadcast("OnBuyClick", this);
        }
    }

    void HandleCheckingBalanceVIP()
    {
       
        // The real-money path does no balance check; VIP true tells "OnBuyClick" listeners which
        // price was chosen.
        VIP = true;
        
        confirmationPopup.SendMessage("SM_ClosePopup", null, SendMessageOptions.DontRequireReceiver);
        Messenger.Broadcast("OnBuyClick", this);

        

    }



    public void InitFromProduct(Product product,BaseProductConfig productData)
    {
        productConfigSource = productData;
        InitFromProduct(product);
    }

    public void InitFromProduct(Product product)
    {
        sourceProduct = product;
        // The cast depends on the numeric enum values below, not on their declaration order.
        Mode = (Methods)product.mode;
        SKU = product.sku;
        Price = product.bonesCost;
        PriceVIP = product.priceDollars;
        HandlePricingLabel();
    }

    public void SM_SetQty(int qty)      // SendMessage from variouss
    {
        // A zero or negative quantity is ignored, but the label is still refreshed.
        if (qty > 0)
            Qty = qty;
        HandlePricingLabel();
    }

    private Product sourceProduct;
    private BaseProductConfig productConfigSource;
    private void HandlePricingLabel()
    {
        if (labelPrice != null)
            labelPrice.UpdateData(sourceProduct, Qty);
    }
    #endregion

    #region Objects
    public enum Methods
    {
        Internal = 0,
        AppStore = 1,  
        Google = 3,
        Facebook = 2,
        Kongregate = 4,
        Steam = 5
    }

    #endregion
}
