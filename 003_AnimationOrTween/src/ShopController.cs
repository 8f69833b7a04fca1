/*
 * Runs the in-game shop as a singleton that survives scene loads. It holds the product inventory
 * and the player's extra-card profiles, loads them from a bundled XML asset and a PlayerPrefs
 * cache at start, and replaces them with server responses. Purchases arrive through the OnBuyClick
 * message and take one of three routes: in-game currency through shop/purchase, Steam through a
 * server init and a later finalize call, or the Google billing plugin for the AppStore, Facebook,
 * Google and Kongregate modes. Every finalize path ends in RequestInventory(ShopResponse), which
 * rewrites the cache, rebroadcasts balance and products, and re-queries store prices. Other
 * components learn of changes only through Messenger broadcasts such as OnProducts, OnBalance and
 * OnSummary.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System;


public class ShopController : MonoBehaviour {
    /// <summary>
    /// Explicit values, not contiguous and not in numeric order; GetProduct(ProductIDs) compares
    /// them with Product.productID, so each value must equal the productID in the product data for
    /// that lookup to succeed.
    /// </summary>
    public enum ProductIDs
    {
        None                        = 0,
        BalanceRefill100            = 1,
        TeamChaos                   = 2,
        CardTeleporter              = 3,
        TeamOrder                   = 4,
        CardThunderbolt             = 8,
        CardBarricade               = 9,
        AvatarPack1                 = 10,
        AvatarPack2                 = 11,
        BalanceRefill200            = 12,
        BalanceRefill500            = 13,
        ColorPack                   = 14,
        BalanceVip1                 = 15,
        BalanceVip2                 = 16,
        BalanceVip5                 = 17,
        BalanceCrystals1            = 18,
        BalanceCrystals2            = 19,
        BalanceCrystals3            = 20,
        BalanceCrystals4            = 21,
        BalanceCrystals5            = 22,
        BalanceCrystals6            = 23,
        BalanceCoins1               = 24,
        BalanceCoins2               = 25,
        BalanceCoins3               = 26,
        BalanceCoins4               = 27,
        BalanceCoins5               = 28,
        BalanceCoins6               = 29,
        BalanceOneCoin              = 97,
        BalanceOneCrystal           = 98,
        CardResurrection            = 32,
        CardRegeneration            = 38,
        MiscSpyglass                = 37,
        TeamPirates                 = 52,
        CardLightingRod             = 57,
        CardHealingStation          = 75,
        CardMine                    = 70,
        CardProximityMine           = 76,
        CardArtifactCrasher         = 77,
        CardSpirit                  = 78,
        CardPowerShield             = 79,
        CardSuperPowerShield        = 80,
        CardPotion                  = 81,
        CardMagicalPotion           = 82, 
        CardPhysicalPotion          = 83, 
        CardBigMagicalPotion        = 84, 
        CardBigPhysicalPotion       = 85, 
        CardAttackBoostTile         = 86,
        CardMagicDefenceBoostTile   = 87,
        CardPhysicalDefenceBoostTile= 88,
        CardAdditionalDeployingTile = 89,
        CardAssaultBoostTile        = 90,
        AvatarPack3                 = 72,
        BoosterGold                 = 94
    }
    
    /// <summary>
    /// The lower-case names matter: Product.type is compared with ProductType.card.ToString(), the
    /// string "card", so renaming a member changes which products count as cards.
    /// </summary>
    public enum ProductType
    {
        balance,
        pack,
        deck,
        card,
        avatars,
        colors,
        misc,
        booster,
    }
    
    /// <summary>
    /// Backing flag for AllowPurchaseCurrencyStandard; it starts false, which makes OnCoinsDeficite
    /// show the no-purchase message instead of the bank popup.
    /// </summary>
    private static bool _allowPurchaseCurrencyStandard = false;
    
    /// <summary>
    /// Fixed switches: free coins are off and free crystals on, as constants rather than values
    /// read from data.
    /// </summary>
    public static bool AllowFreeCoins     { get { return false; } }
    public static bool AllowFreeCrystals  { get { return true; } }
    
    #region USU shop requests
    /// <summary>
    /// Paths appended to NetworkController.BASE_URL; the shop/index handler reads both inventory
    /// and card summary from one response, and shop/ping sends the cached lastUpdate stamp.
    /// </summary>
    public const string METHOD_SHOP             = "shop/index";
    public const string METHOD_PING             = "shop/ping";
    public const string METHOD_PURCHASE         = "shop/purchase";
    public const string METHOD_CARDS            = "shop/cards";
    /// <summary>
    /// The Steam pair splits one purchase: init goes out when the buy button is pressed, finalize
    /// when DoSteamPurchaseCompleted receives the order id.
    /// </summary>
    public const string METHOD_STEAM_INIT       = "shop/steam/init";
    public const string METHOD_STEAM_FINALIZE   = "shop/steam/finalize";
    #endregion
    
    #region Google requests
    public const string METHOD_GOOGLE           = "shop/google";          //request to check if Google Play purchase legit
    public const string METHOD_GOOGLEVERIFY     = "shop/googleverify";    //request to finalize Google Play purchase
    public const string METHOD_GOOGLEORDER      = "shop/googleorder";     //request to order item purchase
    public const string METHOD_GOOGLECONSUME    = "shop/googleconsume";   //request to consume non-persistent item purchase
    #endregion
    
    /// <summary>
    /// Created lazily: the first Instance read instantiates the Singletons/ShopController prefab,
    /// whose Awake also assigns mInstance, so a component already placed in a scene becomes the
    /// instance without the prefab.
    /// </summary>
    private static ShopController mInstance = null;
    public static ShopController Instance { 
        get {
            if (mInstance == null)
            {
                GameObject shop = (GameObject)GameObject.Instantiate((ResourcesHelper.Load("Singletons/ShopController", typeof(GameObject)) as GameObject));
                mInstance = shop.GetComponent<ShopController>();
            }
            return mInstance;
        }
    }
    
    /// <summary>
    /// InitProducts sends only SKUs ending in ".gp" to the Google inventory query; a SKU without
    /// the suffix is never priced by the store.
    /// </summary>
    public static string skuSuffix
    {
        get{ 
            return ".gp";
        }
    }

    /// <summary>
    /// Order matters: xmlInit must be loaded before RequestInventory deserializes it, and the
    /// profile request goes out after the XML and cache have filled currentInventory, so the
    /// response handler has an inventory to update.
    /// </summary>
    private void Awake()
    {
        mInstance = this;
        name = GetType().ToString();
        DontDestroyOnLoad(this);

        xmlInit = ResourcesHelper.Load("Products") as TextAsset;//init data from xml file
        
        RequestInventory();
        
        RequestUSUProfile();
    }

    /// <summary>
    /// Default product data, deserialized by RequestInventory(); the cached JSON read in
    /// InitProducts replaces it when present.
    /// </summary>
    public TextAsset xmlInit = null;

    /// <summary>
    /// Products, balance and lastUpdate. Every lookup here reads currentInventory.products, so it
    /// must be non-null before GetProduct or InitProducts(int,bool) runs.
    /// </summary>
    public ProductsData currentInventory = null;
    
    /// <summary>
    /// Starts as an empty array so GetCardStats and CheckAndRemember have something to compare
    /// before the first summary; it only ever holds profiles whose sku ExtraCardsConfig knows.
    /// </summary>
    public CardProfile[] currentCards = new CardProfile[0];
    /// <summary>
    /// Products whose type is "card"; null until an inventory comes from the cache or the server.
    /// </summary>
    public List<Product> cards = null; // for shop
    
    /// <summary>
    /// Runs after Awake. The Messenger listeners connect buy clicks, authentication, balance and
    /// Facebook results; the GoogleIABManager events drive the billing flow. The manager component
    /// gets its own GameObject before GoogleIAB.init is called.
    /// </summary>
    private void OnEnable()
    {
        Messenger.AddListener<BuyButton>("OnBuyClick"           , OnBuyClick);
        Messenger.AddListener<bool>("OnAuthentication"      , OnAuthentication);
        Messenger.AddListener<bool>("OnCompletion"  , OnCompletion);
        Messenger.AddListener<BuyButton>("OnCoinsDeficite" , OnCoinsDeficite);
        Messenger.AddListener<int, bool>("OnBalance", OnBalance);
        Messenger.AddListener<ShopResponse>("OnFacebookPurchaseFinished", OnFBPurchasedFinishedHandler);

        GoogleIABManager.billingSupportedEvent += OnBillingSupported;
        GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += OnPurchaseCompleteAwaitingVerification;
        GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
        GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
        GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;

        var go = new GameObject("GoogleIABManager");
        go.AddComponent<GoogleIABManager>();

        var key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

        GoogleIAB.init(key);
    }

    /// <summary>
    /// Removes the same delegates OnEnable added, so no handler stays on the static
    /// GoogleIABManager events after the shop is disabled, then unbinds the billing service.
    /// </summary>
    public void OnDisable()
    {
        Messenger.RemoveListener<BuyButton>("OnBuyClick", OnBuyClick);
        Messenger.RemoveListener<bool>("OnAuthentication", OnAuthentication);
        Messenger.RemoveListener<bool>("OnCompletion", OnCompletion);
        Messenger.RemoveListener<BuyButton>("OnCoinsDeficite", OnCoinsDeficite);
        Messenger.RemoveListener<int, bool>("OnBalance", OnBalance);
        Messenger.RemoveListener<ShopResponse>("OnFacebookPurchaseFinished", OnFBPurchasedFinishedHandler);

        GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
        GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= OnPurchaseCompleteAwaitingVerification;
        GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
        GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
        GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;

        GoogleIAB.unbindService();
    }
    
    /// <summary>
    /// A failed authentication deletes both cached blobs, so the next InitProducts starts from the
    /// XML data instead of stale cached inventory and cards; a success refetches the profile.
    /// </summary>
    private void OnAuthentication(bool success)
    {
        if (!success)
        {
            PlayerPrefsExt.DeleteKey("inventory_cached");
            PlayerPrefsExt.DeleteKey("summary_cached");
            PlayerPrefsExt.Save();
        }
        else
        {
            RequestUSUProfile();
        }
    }

    private void OnCompletion(bool success)
    {
        if (success)
        {
            RequestUSUProfile();
        }
    }

    #region Payment gateway
    
    /// <summary>
    /// Read by OnCoinsDeficite to choose between the bank popup and error_NoCoinsPurchase.
    /// </summary>
    public static bool AllowPurchaseCurrencyStandard
    {
        get
        {
            return _allowPurchaseCurrencyStandard;
        }
        private set{}
    }
    
    /// <summary>
    /// The static flag gates every Google inventory query: InitProducts and RestorePurchases call
    /// queryInventory only once this event has set it.
    /// </summary>
    private void OnBillingSupported() {
        _isBillingSupported = true;
        DebugUtils.Log("Android In-App Billing supported");
    }
    
    /// <summary>
    /// Clearing the flag stops later queryInventory calls; OnBuyClick does not check it.
    /// </summary>
    private void OnBillingNotSupported(string error) {
        _isBillingSupported = false;
        DebugUtils.LogError("Billing NOT supported! We should shut down all shop functionality.");
    }
    
    
    private void OnPurchaseCompleteAwaitingVerification(string signedData, string signature) {
        DebugUtils.Log("purchaseSignatureVerifiedEvent. signedData: " + signedData + ", signature: " + signature);
        
    }

    private void OnPurchaseSignatureVerificationFailed(System.Collections.Hashtable errorHash) {
        DebugUtils.LogError("purchaseSignatureVerificationFailedEvent");
    }
    
    /// <summary>
    /// First step of the Google route. The purchase is kept in _googlePurchases so
    /// OnRequestSendPurchaseFinished can find it by productId, then its original JSON and signature
    /// go to shop/googleorder. Restore replays unowned purchases through here as well.
    /// </summary>
    public void OnPurchaseSucceeded(GooglePurchase purchaseInfo)
    {
        //player successfully purchased purchaseInfo.productId
        _googlePurchases.Add(purchaseInfo);
        
        DebugUtils.Log("purchaseSucceededEvent: " + purchaseInfo);

        KontagentEventTracker.Instance.SendEvent("OrderPlaced", Platform.GetPlatform(), purchaseInfo.productId);
        
        // The blocker message keeps a blocking popup up until a handler passes this request to
        // CloseBlockerForRequest.
        Request request = NetworkController.Instance.CreateRequest();
        request.blockerMessage = "const_ConnectingToServer";
        request.MarkJSONAsFormData();
        request.SetField ("signedData", purchaseInfo.originalJson);
        request.SetField ("signature", purchaseInfo.signature);
        NetworkController.Instance.SendRequest <ShopResponse>(request, NetworkController.BASE_URL + METHOD_GOOGLEORDER, OnRequestSendPurchaseFinished);
    }
    
    /// <summary>
    /// Response 7 opens a confirmation whose accept action runs RestorePurchases; every other
    /// failure is only tracked as an OrderError event.
    /// </summary>
    private void OnPurchaseFailed(string error, int response) {
        DebugUtils.Log("purchaseFailedEvent: " + error);
        
        if (response == 7)
        {
            PopupStack.Instance.OnConfirmMessage("const_ProductAlreadyBought", "btn_Cancel", "const_Yes", null, RestorePurchases);
        }
        else
        {
            KontagentEventTracker.Instance.SendEvent("OrderError", Platform.GetPlatform());
        }
    }
    
    /// <summary>
    /// After the plugin consumes a purchase, or OnRequestSendPurchaseFinished replays one, the same
    /// signed data goes to shop/googleconsume and the reply reaches OnPurchaseFinalized, which
    /// refreshes inventory and shows the reward.
    /// </summary>
    private void OnConsumePurchaseSucceeded(GooglePurchase purchaseInfo)
    {
        DebugUtils.Log("consumptionSucceededEvent: " + purchaseInfo);
        Request request = NetworkController.Instance.CreateRequest();
        request.blockerMessage = "const_ConnectingToServer";
        request.MarkJSONAsFormData();
        request.SetField ("signedData", purchaseInfo.originalJson);
        request.SetField ("signature", purchaseInfo.signature);
        NetworkController.Instance.SendRequest <ShopResponse>(request, NetworkController.BASE_URL + METHOD_GOOGLECONSUME, OnPurchaseFinalized);
    }
    
    private void OnConsumePurchaseFailed(string error) {
        DebugUtils.Log("consumptionFailedEvent: " + error);
    }
    
    /// <summary>
    /// Restore mode flag: only RestorePurchases sets it, and either query result clears it, so
    /// purchases returned by an ordinary price query are not replayed.
    /// </summary>
    private bool _shouldHandlePurchases = false;

    /// <summary>
    /// Serves both price refresh and restore. In restore mode each purchase that AlreadyOwned
    /// reports as not owned is replayed through OnPurchaseSucceeded; e.g. two purchases with one
    /// already stocked give count 1 and no message, while zero replays show const_RestorePurchases.
    /// </summary>
    private void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {

        if (_shouldHandlePurchases)
        {
            int count = 0;
            purchases.ForEach((purchase) => {
                DebugUtils.Log("queryInventory - Purchase: " + purchase);
                if (!Instance.AlreadyOwned(purchase.productId))
                {
                    OnPurchaseSucceeded(purchase);
                    count ++;
                }
            });
            
            if (count == 0)
            {
                PopupStack.Instance.OnShowMessage("const_RestorePurchases");
            }
        }

        // Reset before the price loop so the next query, from InitProducts, counts as a plain
        // price refresh.
        _shouldHandlePurchases = false;
        skus.ForEach((value) => {
            DebugUtils.Log("queryInventory - Catalogue: " + value);
            // Writes the store's price string into the matching product; OnProducts then tells
            // listeners to redraw prices.
            Product prod = GetProduct(value.productId);
            prod.priceText = value.price;
        });

        Messenger.Broadcast("OnProducts");
    }
        
    /// <summary>
    /// A failed restore is reported to the player only in restore mode; a failed price refresh is
    /// just logged.
    /// </summary>
    private void OnQueryInventoryFailed(string error) {
        if (_shouldHandlePurchases)
        {
            PopupStack.Instance.OnShowMessage("const_RestorePurchasesFailed");
        }
        _shouldHandlePurchases = false;
        
        DebugUtils.LogWarning("queryInventoryFailedEvent: " + error);
    }

    #endregion
    
    public void RequestInventory()
    {
        RequestInventory(xmlInit);
    }
    /// <summary>
    /// init data from xml file for testing 
    /// </summary>
    public void RequestInventory(TextAsset ta)
    {
        // With a null asset currentInventory keeps its previous value, and InitProducts then
        // relies on the cache or that value.
        if (ta != null)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(ProductsData));
            TextReader reader = new StringReader(ta.text);
            currentInventory = deserializer.Deserialize(reader) as ProductsData;
            reader.Close();
        }
        
        InitProducts();
    }

    /// <summary>
    /// Applies a server response: lastUpdate and products are replaced, the cards list is rebuilt,
    /// OnBalance writes the cache, and InitProducts(int,bool) rebroadcasts and re-queries prices.
    /// currentInventory must already exist, since only its fields are assigned.
    /// </summary>
    private void RequestInventory (ShopResponse response)
    {
        currentInventory.lastUpdate  = response.updatedAt;
        currentInventory.products   = response.shopInfos;
        
        // e.g. a product of type "card" is kept, one of type "pack" is not.
        cards = new List<Product>(currentInventory.products).FindAll(delegate(Product obj) { return obj.type == ShopController.ProductType.card.ToString(); });
        
        OnBalance(response.balance, false);
        
        InitProducts (response.balance,true);
    }

    /// <summary>
    /// Also the OnBalance Messenger handler, so the balance broadcast from InitProducts(int,bool)
    /// lands here too and rewrites the whole inventory cache.
    /// </summary>
    void OnBalance(int balance,bool playAnim)
    {
        currentInventory.balance = balance;
        // The full inventory, products included, is stored as MiniJSON text under
        // inventory_cached, which InitProducts reads back on the next start.
        PlayerPrefsExt.SetString("inventory_cached", MiniJSON.jsonEncode(currentInventory));
        PlayerPrefsExt.SetInt("balance", balance);
        PlayerPrefsExt.Save();
    }
    
    #region Player summary
    /// <summary>
    /// Keeps only cards ExtraCardsConfig knows, then stores, caches and broadcasts them only when
    /// CheckAndRemember reports a difference.
    /// </summary>
    private void ParseSummary (ShopResponse response)
    {
        CardProfile[] profiles = Array.FindAll<CardProfile>(response.summary, delegate(CardProfile obj) { return ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(obj.sku) != null; });
        
        // Updated and broadcast before the change check, so a new limit reaches listeners even
        // when the cards are unchanged.
        allowedExtraCardsQuantity = response.allowedExtraCardsQuantity;
        Messenger.Broadcast<int>("OnUpdateAllowedCardsCount", allowedExtraCardsQuantity);

        if (!CheckAndRemember(profiles))
            return;

        currentCards = profiles;
        PlayerPrefsExt.SetString("summary_cached", MiniJSON.jsonEncode(currentCards));
        PlayerPrefsExt.Save();
            
        Messenger.Broadcast("OnSummary");
    }
    
    /// <summary>
    /// Same path for crafting results, without the extra-card limit.
    /// </summary>
    public void ParseSummary (CraftResponse response)
    {
        CardProfile[] profiles = Array.FindAll<CardProfile>(response.cardProfiles, delegate(CardProfile obj) { return ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(obj.sku) != null; });

        // Return if there are no changes
        if (!CheckAndRemember(profiles))
            return;

        currentCards = profiles;
        PlayerPrefsExt.SetString("summary_cached", MiniJSON.jsonEncode(currentCards));
        PlayerPrefsExt.Save();
            
        Messenger.Broadcast("OnSummary");
    }

    /// <summary>
    /// Compares card, copies held, wins, recovery and enhancement levels; any other field change is ignored.
    /// </summary>
    bool CheckAndRemember(CardProfile[] ProfilesToCheck)
    {
        // && binds tighter than ||, so this is true when both arrays exist with different lengths,
        // e.g. 3 cached against 4 new, or when nothing is cached and new data exists. A null
        // ProfilesToCheck never counts as a change.
        if (ProfilesToCheck != null && currentCards != null &&
            ProfilesToCheck.Length != currentCards.Length ||
            currentCards == null && ProfilesToCheck != null)
            return true;

        // Lengths are equal here, so indexing ProfilesToCheck up to currentCards.Length stays in
        // range; the comparison is positional, so the same cards in another order count as a
        // change.
        if (ProfilesToCheck != null && currentCards != null)
        {
            var iLenthProperty = currentCards.Length;
            for (int index = 0; index < iLenthProperty; index++)
            {
                if (ProfilesToCheck[index].sku != currentCards[index].sku ||
                    ProfilesToCheck[index].amountValue != currentCards[index].amountValue ||
                    ProfilesToCheck[index].winsCount != currentCards[index].winsCount ||
                    ProfilesToCheck[index].recoveryLevel != currentCards[index].recoveryLevel ||
                    ProfilesToCheck[index].enhancementLevel != currentCards[index].enhancementLevel)
                    return true;
            }

            return false;
        }

        // Reached when ProfilesToCheck is null, so callers keep their current cards.
        return false;
    }
    #endregion

    /// <summary>
    /// Startup load: a cached inventory replaces what the XML produced, balance and products are
    /// broadcast, and the cached card summary is restored. OnSummary goes out even without a cached
    /// summary, so listeners draw from the empty array.
    /// </summary>
    void InitProducts()
    {
        var cached = PlayerPrefsExt.GetString("inventory_cached");
        if(!string.IsNullOrEmpty(cached))
        {
            currentInventory = MiniJsonExtensions.toObject<ProductsData>(cached);
            // A cached inventory without products gives an empty cards list instead of passing
            // null to the List constructor, which would throw.
            List<Product> prod = currentInventory.products != null ? new List<Product>(currentInventory.products) : new List<Product>();
            cards = prod.FindAll(delegate(Product obj) { return obj.type == ShopController.ProductType.card.ToString(); });
        }

        // currentInventory must be non-null here, from the XML asset or the cache.
        InitProducts(currentInventory.balance, false);
        
        // Retrieve summary
        var summary = PlayerPrefsExt.GetString("summary_cached");
        if(!string.IsNullOrEmpty(summary))
        {
            currentCards = MiniJsonExtensions.toArray<CardProfile>(MiniJsonExtensions.arrayListFromJson(summary));
            // The same ExtraCardsConfig filter as ParseSummary, so cached entries for cards no
            // longer configured are dropped.
            currentCards = Array.FindAll<CardProfile>(currentCards, delegate(CardProfile obj) { return ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(obj.sku) != null; });
        }
        Messenger.Broadcast("OnSummary");
    }
    
    /// <summary>
    /// Broadcasts products and balance, then rebuilds _existingSkus from products with the store
    /// suffix. Once billing support has been reported it asks Google for those SKUs, and the answer
    /// arrives in OnQueryInventorySucceeded.
    /// </summary>
    void InitProducts (int balance,bool playAnim)
    {
        Messenger.Broadcast ("OnProducts");
        Messenger.Broadcast<int, bool>("OnBalance", balance, playAnim);

        Product[] inventory = Array.FindAll<Product>(currentInventory.products, delegate(Product obj) { return obj.sku.EndsWith(skuSuffix); }); 
        // Kept in a field because RestorePurchases queries the same SKU list later.
        _existingSkus = Array.ConvertAll<Product, string>(inventory, delegate(Product obj) { return obj.sku;});
        
        if (_isBillingSupported) {
            GoogleIAB.queryInventory(_existingSkus);
        }
    }
    
    // quicker access searching for the product based on the ID
    public Product GetProduct(ProductIDs id)
    {
        // Linear scan that returns the first match or null.
        foreach(Product prod in currentInventory.products)
        {
            if(prod.productID == id)
                return prod;
        }
        return null;
    }
    
    // quicker access searching for the product by SKU
    public Product GetProduct(string sku)
    {
        // Exact, case-sensitive SKU match; AlreadyOwned, the card count helpers and OnBuyClick
        // treat null as an unknown product.
        foreach(Product prod in currentInventory.products)
        {
            if(prod.sku == sku)
                return prod;
        }
        return null;
    }
    
    /// <summary>
    /// The first profile with that SKU, or null; a null currentCards also gives null.
    /// </summary>
    public CardProfile GetCardStats(string sku)
    {
        if (currentCards == null)
            return null;

        foreach(CardProfile card in currentCards)
        {
            if(card.sku == sku)
                return card;
        }
        return null;            
    }

    public List<Product> GetInventoryCards()
    {
        var prod      = new List<Product>(currentInventory.products);
        // e.g. a card with stockedValue 2 is returned and one with 0 is not.
        return prod.FindAll(x => (x.type == ShopController.ProductType.card.ToString()) && (x.stockedValue > 0));
    }

    #region USU server interaction
    /// <summary>
    /// Requests Profile.
    /// </summary>
    public void RequestUSUProfile()
    {
        // No blocker message is set, so this refresh runs without a blocking popup.
        Request request = NetworkController.Instance.CreateRequest();
        request.MarkJSONAsFormData();
        NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_SHOP, OnRequestUSUProfileFinished);
    }
    
    /// <summary>
    /// On success one response serves as inventory update, through OnPurchaseFinalized(ref), and as
    /// card summary, through ParseSummary. A reward in it becomes a message shown after the switch
    /// with the response errorCode; failures broadcast OnError.
    /// </summary>
    void OnRequestUSUProfileFinished (ShopResponse response)
    {
        string messsage = string.Empty;
        switch (response.Code)
        {
            case CommonResponse.CODE_OK:
            {
                OnPurchaseFinalized (response, ref messsage);
                // The profile (asked for at sign-in) carries the player's cards too.
                ParseSummary (response);
                break;
            }
            default:
            {
                DebugUtils.LogWarning (response.Message);
                Messenger.Broadcast<string>("OnError", response.Message);
                break;
            }
        }
        if (!string.IsNullOrEmpty(messsage))
            Messenger.Broadcast<string, int>("ShowMessage", messsage, response.errorCode);
    }
    
    /// <summary>
    /// Requests the summary.
    /// </summary>
    public void RequestSummary()
    {
        // Card summary only; ParseSummary leaves the inventory untouched.
        Request request = NetworkController.Instance.CreateRequest();
        request.MarkJSONAsFormData ();
        NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_CARDS, OnRequestSummaryFinished);
    }

    /// <summary>
    /// ranked and quick are sent as given, and is_blitz=1 is added only for Blitz.
    /// </summary>
    public void RequestSummary(OnlineGameMode gameMode, int instant, int rank)
    {
        Request request = NetworkController.Instance.CreateRequest();
        request.MarkJSONAsFormData ();
        request.SetField ("ranked", rank);
        request.SetField ("quick", instant);
        if (gameMode == OnlineGameMode.Blitz)
            request.SetField("is_blitz", 1);
        NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_CARDS, OnRequestSummaryFinished);
    }
    
    void OnRequestSummaryFinished (ShopResponse response)
    {
        switch (response.Code)
        {
            case CommonResponse.CODE_OK:
            {
                ParseSummary (response);
                break;
            }
            default:
            {
                DebugUtils.LogWarning (response.Message);
                Messenger.Broadcast<string>("OnError", response.Message);
                break;
            }
        }
    }

    /// <summary>
    /// The cached lastUpdate lets the server answer not-modified; the handler closes the blocker in
    /// every branch.
    /// </summary>
    public void RequestPing()
    {
        Request request = NetworkController.Instance.CreateRequest();
        request.blockerMessage = "const_ConnectingToServer";
        request.MarkJSONAsFormData ();
        request.SetField("updatedAt", currentInventory.lastUpdate);
        NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_PING, OnRequestPingFinished);
    }
    
    void OnRequestPingFinished (ShopResponse response)
    {
        switch (response.Code)
        {
            case CommonResponse.CODE_OK:
            {
                // A changed shop triggers separate profile and summary requests whose results
                // arrive later.
                RequestUSUProfile();
                RequestSummary();
                Messenger.Broadcast("OnPingShopResponse");
                break;
            }
            case CommonResponse.CODE_NOTMODIFIED:
            {
                Messenger.Broadcast("OnPingShopResponse");
                break;
            }
            default:
            {
                DebugUtils.LogWarning (response.Message);
                Messenger.Broadcast<string>("OnError", response.Message);
                break;
            }
        }
        PopupStack.Instance.CloseBlockerForRequest(response.request);
    }
    
    /// <summary>
    /// Counts teams whose default card product is stocked; justBoughtTeam ends as the last stocked
    /// team, or teams[0] if none. With exactly one owned team and the default avatar, that team's
    /// Id becomes avatar_id: teams A, B, C with only B stocked set B.Id, while two stocked teams
    /// change nothing.
    /// </summary>
    private void CheckParties()
    {
        int newTeamsOwned = 0;
        TeamConfig justBoughtTeam = TeamsConfig.Instance.teams[0];
        for (int i=0; i<TeamsConfig.Instance.Count(); i++)
        {
            TeamConfig team = TeamsConfig.Instance.teams[i];
            Product teamProd = GetProduct(team.defaultCard);
            if (teamProd != null && teamProd.stockedValue > 0)
            {
                ++newTeamsOwned;
                justBoughtTeam = team;
            }
        }
        
        // no need to check change of my avatar, if I'm not going to change it
        if ((newTeamsOwned == 1) && (AvatarsConfig.instance.GetCurrentAvatar().uid == AvatarsConfig.instance.GetDefaultAvatarUID()))
        {
            PlayerPrefsExt.SetInt("avatar_id", justBoughtTeam.Id);
            PlayerPrefsExt.Save();
            // IsProfileDirty marks the profile as changed on the network side; UpdateMyAvatar
            // tells listeners to redraw.
            NetworkController.IsProfileDirty = true;
            
            Messenger.Broadcast("UpdateMyAvatar");
        }
    }
    
    /// <summary>
    /// VIP buttons are real-money purchases: the AppStore, Facebook, Google and Kongregate modes
    /// all use the Google billing plugin with the stored user_id as payload, Steam goes to the
    /// server, and any other mode does nothing. Non-VIP buttons spend in-game currency through
    /// RequestPurchase.
    /// </summary>
    private void OnBuyClick(BuyButton button)
    {
        Product product = GetProduct(button.SKU);
        if (product == null)
        {
            DebugUtils.LogError("undefined product");
            return;
        }
        
        if (button.VIP)
        {
            switch (button.Mode)
            {
                case BuyButton.Methods.AppStore:
                case BuyButton.Methods.Facebook: 
                case BuyButton.Methods.Google:
                case BuyButton.Methods.Kongregate:
                GoogleIAB.purchaseProduct(product.sku, PlayerPrefsExt.GetInt("user_id").ToString());
                KontagentEventTracker.Instance.SendEvent("PackageSelected", Platform.GetPlatform(), product.sku);
                break;

                case BuyButton.Methods.Steam:
                    DoSteamPurchase(product);
                break;
            }
        }
        else 
        {
            RequestPurchase (button);
        }
    }

    //---------- Steam Integration Start ----------
    
    private void DoSteamPurchase(Product product)
    {
        // First Steam step; the reply only closes the blocker and reports errors, and
        // DoSteamPurchaseCompleted completes the purchase later.
        Request request = NetworkController.Instance.CreateRequest();
        request.blockerMessage = "const_ConnectingToServer";
        request.MarkJSONAsFormData();
        request.SetField ("sku", product.sku);
        NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_STEAM_INIT, OnDoSteamPurchaseCompleted);
    }

    //---------- Steam Integration End ----------


    void OnDoSteamPurchaseCompleted (ShopResponse response)
    {
        PopupStack.Instance.CloseBlockerForRequest(response.request);

        // Only CODE_SERVERERROR shows a message; every other code, success included, ends
        // silently.
        if (response.Code == CommonResponse.CODE_SERVERERROR)
        {
            Messenger.Broadcast<string, int>("ShowMessage", response.Message, response.errorCode);
        }
    }
    
    /// <summary>
    /// Second Steam step; OnPurchaseFinalized applies the reply as for the other routes.
    /// </summary>
    public void DoSteamPurchaseCompleted(uint id, string orderID)
    {
        Request request = NetworkController.Instance.CreateRequest();
        request.blockerMessage = "const_ConnectingToServer";
        request.MarkJSONAsFormData();
        request.SetField ("id", (int)id);
        request.SetField ("orderId", orderID);
        NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_STEAM_FINALIZE, OnPurchaseFinalized);
    }
    
    private string GenerateTransactionNumber()
    {
        // A new GUID per call, so each purchase request carries a distinct txnId.
        return Guid.NewGuid().ToString();
    }
    
    /// <summary>
    /// Amount is price times quantity, zero for VIP buttons; e.g. price 50 and qty 3 send 150.
    /// txnType is the numeric value of button.Mode. In a game the details carry the current game
    /// id, and OnPurchaseFinalized writes any returned context into that game.
    /// </summary>
    private void RequestPurchase(BuyButton button)
    {
        Request request = NetworkController.Instance.CreateRequest();
        request.blockerMessage = "const_ConnectingToServer";
        request.MarkJSONAsFormData();
        request.SetField ("txnId", GenerateTransactionNumber());
        request.SetField ("txnType", (int)button.Mode);
        request.SetField ("amount", (button.VIP ? 0 : button.Price) * button.Qty);
        request.SetField ("qty", button.Qty);
        request.SetField ("sku", button.SKU);
        if (GameController.IsGame())
        {
            request.SetField ("details", 
                "{\"gameId\":" + NetworkController.Instance.currentID.ToString() + "}");
        }   
        else
        {
            request.SetField ("details", "{}");
        }
        NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_PURCHASE, OnPurchaseFinalized);
    }
    
    /// <summary>
    /// Result handler for currency, Steam and Google consume requests. OK applies reward effects,
    /// game context, inventory and the team check; partial content only refreshes; conflict shows
    /// const_YouAlreadyOwnThis and applies the server inventory. The blocker closes in every branch
    /// before any message is shown.
    /// </summary>
    void OnPurchaseFinalized(ShopResponse response)
    {
        string messsage = string.Empty;
        switch (response.Code)
        {
            case CommonResponse.CODE_OK:
            {
                Messenger.Broadcast<string>("OnTestLabel", "On Purchase -" + response.rewardProduct + "   " + response.updatedAt.ToString());
                // The reward broadcast needs both a nonzero amount and a product key.
                if(response.rewardAmount != 0 && !string.IsNullOrEmpty(response.rewardProduct))
                {
                    Messenger.Broadcast<float, string>("OnPurchaseProduct", response.rewardAmount, response.rewardProduct);
                }   
                
                // just update game context is exist
                if (GameController.IsGame() && (response.context != null))
                    NetworkController.Instance.currentGame.context = response.context;

                OnPurchaseFinalized (response, ref messsage);
                // Runs after the inventory refresh so stockedValue already includes the new
                // purchase when teams are counted.
                CheckParties();
                break;
            }
            case CommonResponse.CODE_PARTIALCONTENT:
            {
                OnPurchaseFinalized (response, ref messsage);
                break;
            }
            case CommonResponse.CODE_CONFLICT:
            {
                messsage = "const_YouAlreadyOwnThis";
                RequestInventory(response);
                break;
            }
            default:
            {
                // activeBlockRequest only selects the log line; the message shown is the server's.
                if (response.activeBlockRequest > 0) {
                    DebugUtils.LogWarning("shop got negative server response while trying to finalize Google purchase");
                }
                DebugUtils.LogWarning (response.Message);
                messsage = response.Message;
                break;
            }
        }
        PopupStack.Instance.CloseBlockerForRequest(response.request);
        if (!string.IsNullOrEmpty(messsage))
            Messenger.Broadcast<string, int>("ShowMessage", messsage, response.errorCode);
    }

    //------------ Platform-specific Events ------------
    #region FacebookEvents
    public void SM_fbPurchaseComplete(string json)
    {
        // The server profile carries the purchase result, so the JSON is only logged.
        DebugUtils.Log(json);
        RequestUSUProfile();
    }

    /// <summary>
    /// Shows the message or booster screen directly instead of returning it. CODE_OK without a
    /// reward product returns before the profile refetch; any other outcome, errors included, ends
    /// in RequestUSUProfile.
    /// </summary>
    public void OnFBPurchasedFinishedHandler(ShopResponse response)
    {
        int msgNumber = response.Code;
        switch (msgNumber)
        {
            case CommonResponse.CODE_OK: {
                if(!String.IsNullOrEmpty(response.rewardProduct))
                {
                    string product = BaseProductConfig.GetlocalizationKeyForKey(response.rewardProduct);
                    if (!string.IsNullOrEmpty(product) && response.awardBoosters == null)
                    {
                        string message = String.Format(Localization.Get("const_YouHavePurchased"), Localization.Get(product));
                        if (!String.IsNullOrEmpty(message))
                        {
                            Messenger.Broadcast<string, int>("ShowMessage", message, response.errorCode);
                        }
                    }
                    else if (response.awardBoosters != null && response.awardBoosters.Length > 0)
                    {
                        BoosterPackConfig m_totalPack = BoosterPacksConfig.Instance.GetProductWithIdentifier(response.rewardProduct);
                        m_totalPack.extraCards = response.awardBoosters;
                        Messenger.Broadcast<BoosterPackConfig>("ShowBoosterPurchasedScreen", m_totalPack);
                    }
                }

                if (String.IsNullOrEmpty(response.rewardProduct))
                    return;
                break;
            }
            default:
            {
                DebugUtils.LogWarning (response.Message);
                break;
            }
        }

        RequestUSUProfile();
    }
    #endregion

    #region KongregateEvents

    /// <summary>
    /// Same handling as the Facebook callback.
    /// </summary>
    public void SM_kgPurchaseComplete(string json)
    {
        DebugUtils.Log(json);
        RequestUSUProfile();
    }       
    #endregion

    /// <summary>
    /// Shared tail of the finalize paths: inventory is refreshed first, then a reward yields a
    /// localized message in message when it has a localization key and no boosters, or the booster
    /// screen when boosters are present. A key with an empty boosters array produces neither.
    /// </summary>
    public void OnPurchaseFinalized(ShopResponse response, ref string message)
    {
        if (response.activeBlockRequest > 0) {
            DebugUtils.Log("shop finalized Google purchase on positive server response");
        }

        RequestInventory (response);

        if (string.IsNullOrEmpty(response.rewardProduct))
            return;

        string product = BaseProductConfig.GetlocalizationKeyForKey(response.rewardProduct);
        if (!string.IsNullOrEmpty(product) && response.awardBoosters == null)
        {
            message = String.Format( Localization.Get ("const_YouHavePurchased"), Localization.Get(product) );
        }
        else if (response.awardBoosters != null && response.awardBoosters.Length > 0)
        {
            // GetProductWithIdentifier may return null for an unknown id; the assignment below assumes the reward
            // id is a booster pack.
            BoosterPackConfig m_totalPack = BoosterPacksConfig.Instance.GetProductWithIdentifier(response.rewardProduct);
            m_totalPack.extraCards = response.awardBoosters;
            Messenger.Broadcast<BoosterPackConfig>("ShowBoosterPurchasedScreen", m_totalPack);
        }
    }
    
    /// <summary>
    /// Reply to shop/googleorder. On OK or partial content with activeBlockRequest above 0, a
    /// product whose isConsumable is false goes to the plugin's consumeProduct, whose success event
    /// reaches OnConsumePurchaseSucceeded; otherwise the stored purchase goes to that handler
    /// directly and leaves _googlePurchases.
    /// </summary>
    private void OnRequestSendPurchaseFinished (ShopResponse response)
    {
        string messsage = string.Empty;
        switch (response.Code)
        {
            case CommonResponse.CODE_OK:
            case CommonResponse.CODE_PARTIALCONTENT:
            {
                if (response.activeBlockRequest > 0) {
                    DebugUtils.Log("shop calling Google on positive server response");
                    if(GetProduct(response.rewardProduct).isConsumable == false)
                    {
                        GoogleIAB.consumeProduct(response.rewardProduct);
                    }
                    else
                    {
                        // First stored purchase with the reward id; if none is stored, nothing is
                        // finalized here.
                        GooglePurchase purchase = _googlePurchases.Find(obj => (obj.productId == response.rewardProduct));
                        if (purchase != null)
                        {
                            OnConsumePurchaseSucceeded(purchase);
                            _googlePurchases.Remove(purchase);
                        }
                    }
                }
                break;
            }
            default:
            {
                if (response.activeBlockRequest > 0) {
                    DebugUtils.Log("shop calling Google on negative server response");
                }
                DebugUtils.LogWarning (response.Message);
                messsage = response.Message;
                break;
            }
        }
        PopupStack.Instance.CloseBlockerForRequest(response.request);
        if (!string.IsNullOrEmpty(messsage))
            Messenger.Broadcast<string, int>("ShowMessage", messsage, response.errorCode);
    }
    
    /// <summary>
    /// Test for owning some product
    /// </summary>
    /// <returns><c>true</c>, if product owned, <c>false</c> otherwise.</returns>
    /// <param name="prodID">Product identifier.</param>
    public bool AlreadyOwned(string prodID)
    {
        // Unknown SKUs count as not owned, so restore replays them; a product with isFree 1 always
        // counts as owned.
        Product prod = GetProduct(prodID);
        if(prod == null)
            return false;
        
        return (prod.isFree == 1 || prod.stockedValue > 0);
    }

    /// <summary>
    /// Test for count owned
    /// </summary>
    /// <returns><c>true</c>, if count stats, <c>false</c> otherwise.</returns>
    /// <param name="prodID">Product identifier.</param>
    public bool NeedCardStats(string prodID)
    {
        // e.g. cntMax 1 with stockedValue 0 gives false, cntMax 3 with stockedValue 0 gives true;
        // an unknown SKU gives false.
        Product prod = GetProduct(prodID);
        if(prod == null)
            return false;
        
        return (prod.stockedValue != 0) || (prod.cntMax != 1);
    }

    /// <summary>
    /// Gets the count owned.
    /// </summary>
    /// <param name="prodID">Product identifier.</param>
    public int CardCountOwned(string prodID)
    {
        // The stocked count, or 0 for an unknown SKU.
        Product prod = GetProduct(prodID);
        if(prod == null)
            return 0;
        
        return prod.stockedValue;
    }

    /// <summary>
    /// Gets the count available.
    /// </summary>
    /// <param name="prodID">Product identifier.</param>
    public int CardCountAvailaible(string prodID)
    {
        // Returns stockedValue as well, or 0 for an unknown SKU.
        Product prod = GetProduct(prodID);
        if(prod == null)
            return 0;
        
        return prod.stockedValue;
    }
    #endregion
    

    #region Restore production

    /// <summary>
    /// Opens the bank prefab as a popup when standard currency purchase is allowed, otherwise shows
    /// the no-coins message.
    /// </summary>
    void OnCoinsDeficite(BuyButton obj)
    {
        if (AllowPurchaseCurrencyStandard)
        {
            GameObject go = (GameObject)GameObject.Instantiate(bankContentPrefab);
            PopupStack.Instance.OpenPopup(go);
        }
        else
        {
            PopupStack.Instance.OnShowMessage(Localization.Get("error_NoCoinsPurchase"));
        }
    }
    /// <summary>
    /// Sends restore transactions to the store, which will result in successful purchases.
    /// </summary>
    public void RestorePurchases()
    {
        // Returns before any broadcast when offline. Otherwise listeners receive Clear, and with
        // billing support the restore flag is set before queryInventory so the result handler
        // replays unowned purchases; without it nothing more happens.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupStack.Instance.OnShowMessage(Localization.Get("error_Communication"));
            return;
        }
        Messenger.Broadcast("Clear");

        Messenger.Broadcast<string>("OnTestLabel", " restoreCompletedTransactions ");
        if (_isBillingSupported) {
            _shouldHandlePurchases = true;
            GoogleIAB.queryInventory(_existingSkus);
        }
    }
				
    #endregion
    
    /// <summary>
    /// SKUs with the store suffix from the last InitProducts; null before the first call.
    /// </summary>
    private string[] _existingSkus                              = null;
    
    /// <summary>
    /// Static, so it outlives any one instance; only the billing events set it.
    /// </summary>
    private static bool _isBillingSupported = false;
    /// <summary>
    /// Added in OnPurchaseSucceeded and removed only when OnRequestSendPurchaseFinished replays the
    /// purchase.
    /// </summary>
    private List<GooglePurchase> _googlePurchases = new List<GooglePurchase>();
    /// <summary>
    /// Not assigned in this class; OnCoinsDeficite instantiates it.
    /// </summary>
    public GameObject bankContentPrefab;

    /// <summary>
    /// Default of 5 until a shop response passes through ParseSummary.
    /// </summary>
    public int allowedExtraCardsQuantity = 5;
}
