using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
#pragma warning disable 162

/// <summary>
/// Базовый объект конфигурации продуктов.
/// </summary>
public class BaseProductConfig
{
    [XmlElement("SKU")]
    public string sku = string.Empty;

    [XmlElement("Name")]
    public string localizationKey = string.Empty;

    [XmlElement("Price")]
    public int price;

    public static System.Collections.Generic.Dictionary<string, string> _localizationKeyPool = new System.Collections.Generic.Dictionary<string, string>();

    /// <summary>
    /// Name (localization key) of every product, by SKU; each config adds itself when loaded
    /// (the other names are what different callers call this one table).
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, string> configs { get { return _localizationKeyPool; } }
    public static System.Collections.Generic.Dictionary<string, string> KeysDictionary { get { return _localizationKeyPool; } }
    public static System.Collections.Generic.Dictionary<string, string> NameByIdTable { get { return _localizationKeyPool; } }
    public static System.Collections.Generic.Dictionary<string, string> productIcons { get { return _localizationKeyPool; } }
    public static System.Collections.Generic.Dictionary<string, string> PlatformIdToIdMapping { get { return _localizationKeyPool; } }

    /// <summary>Shop titles by SKU (not localization keys), and prices by SKU.</summary>
    public static System.Collections.Generic.Dictionary<string, string> productWebSKUToNonLocalizedTitle = new System.Collections.Generic.Dictionary<string, string>();
    public static System.Collections.Generic.Dictionary<string, int> productsPrices = new System.Collections.Generic.Dictionary<string, int>();

    /// <summary>The name key of the product with this SKU (what a purchase message names), null if unknown.</summary>
    public static string GetTypeByID(string productId)
    {
        return GetlocalizationKeyForKey(productId);
    }

    // The names callers use for the SKU and the name key.
    [XmlIgnore] public string ProductID { get { return sku; } set { sku = value; } }
    [XmlIgnore] public string productId { get { return sku; } set { sku = value; } }
    [XmlIgnore] public string ProductId { get { return sku; } set { sku = value; } }
    [XmlIgnore] public string groupID { get { return sku; } set { sku = value; } }
    [XmlIgnore] public string LocalizationKey { get { return localizationKey; } set { localizationKey = value; } }
    [XmlIgnore] public string nameTextKey { get { return localizationKey; } set { localizationKey = value; } }
    [XmlIgnore] public string title { get { return localizationKey; } set { localizationKey = value; } }
    [XmlIgnore] public string tag { get { return localizationKey; } set { localizationKey = value; } }

    /// <summary>
    /// Returns null, not empty, for a missing key, since TryGetValue overwrites result. A null key
    /// throws.
    /// </summary>
    public static string GetlocalizationKeyForKey(string key)
    {
        string result = string.Empty;
        _localizationKeyPool.TryGetValue(key, out result);
        return result;
    }
}


/// <summary>
/// Продукт.
/// </summary>
public class Product : JsonInterface
{
    [XmlElement("ProductID")]
    public ShopController.ProductIDs productID;

    /// <summary>
    /// The cost is stored through Utils.FromInt and read back through Utils.ToInt.
    /// </summary>
    [XmlElement(DataType = "int", ElementName = "Price")]
    public int bonesCost
    {
        get { return _bonesCost.UndoStaticRandomMod(); }
        set { _bonesCost = value.GetStaticRandomMod(); }
    }

    private double priceEarlyPurchase;
    private int _bonesCost;
    public double cardsCost;

    [XmlElement("SKU")]
    public string sku;

    [XmlElement(DataType = "int", ElementName = "Status")]
    public int status;

    public int stockedValue;
    [XmlElement(DataType = "int", ElementName = "IsFree")]
    public int isFree;

    public double priceDollars;
    public string priceText;
    public int mode;
    public int bundleUID;
    public bool freeAfterPlatform;

    public string reward = string.Empty;
    public string type = string.Empty;
    public string title = string.Empty;
    public string subtitle = string.Empty;
    public string image = string.Empty;
    public string description = string.Empty;

    // The names the shop screens use for the fields above: the price in the game's currency, whether
    // the product is free, how many the player holds, its shop state and its texts.
    /// <summary>Price in crystals (the premium currency), and card slots the product takes.</summary>
    public int crystals;
    public int cardSlots;
    public int rating_price { get { return crystals; } }
    /// <summary>The real-money price (a VIP purchase goes to the store).</summary>
    public double priceVIP { get { return priceDollars; } }
    /// <summary>1 when the product is sold for real money.</summary>
    public int cash_price { get { return priceDollars > 0 ? 1 : 0; } }
    public int price { get { return bonesCost; } }
    public int coins { get { return bonesCost; } }
    public int coin_price { get { return bonesCost; } }
    public int cost { get { return bonesCost; } }
    public int amount { get { return bonesCost; } }
    public int CreditPrice { get { return bonesCost; } }
    public int free { get { return isFree; } }
    public int cntDefault { get { return isFree; } }
    public int item_price { get { return isFree; } }
    public int lockAmount { get { return isFree; } }
    public int cntAvailable { get { return stockedValue; } }
    public int cntOwned { get { return stockedValue; } }
    public int Owned { get { return stockedValue; } }
    public int owned { get { return stockedValue; } }
    public int quantity { get { return stockedValue; } }
    public int balance { get { return stockedValue; } }
    public int purchased { get { return stockedValue; } }
    public int gotFromStore { get { return stockedValue; } }
    public int stock { get { return stockedValue; } }
    /// <summary>A consumable can be held many times; anything else once.</summary>
    public bool isConsumable { get { return type == "consumable"; } }
    public int cntMax { get { return isConsumable ? int.MaxValue : 1; } }
    public int ProductStatus { get { return status; } }
    public int visible { get { return status; } }
    public int isEnabled { get { return status; } }
    public int Available { get { return status; } }
    public int modalityPlayment { get { return mode; } }
    public double val { get { return priceDollars; } }
    public string priceInRealmoney { get { return priceDollars.ToString(System.Globalization.CultureInfo.InvariantCulture); } }
    public string localizedMoneyPrice { get { return priceText; } }
    public string productUID { get { return sku; } }
    [XmlIgnore] public string priceString { get { return priceText; } set { priceText = value; } }
    [XmlIgnore] public string buy { get { return priceText; } set { priceText = value; } }
    public string localizedPrice { get { return priceText; } }
    public string id { get { return sku; } }
    public string ID { get { return sku; } }
    public string ProductId { get { return sku; } }
    public string productIdentifier { get { return sku; } }
    public string m_cardName { get { return sku; } }
    public string CardName { get { return sku; } }
    public string productType { get { return sku; } }
    public string ProductType { get { return sku; } }
    public string m_titleKey { get { return title; } }
    [XmlIgnore] public string Image { get { return image; } set { image = value; } }
    public string ModuleDescription { get { return description; } }

    /// <summary>
    /// Only keys present in the JSON are read; other fields keep their values. A number stored
    /// under a key in another type makes the cast throw.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        if (json.Contains("i"))
        {
            productID = (ShopController.ProductIDs)(int)json["i"];
        }

        if (json.Contains("pc"))
        {
            bonesCost = (int)json["pc"];
        }

        if (json.Contains("ep"))
        {
            // "ep" fills both cardsCost and priceDollars, so they always hold the same value after
            // parsing.
            cardsCost = MiniJsonExtensions.GetDouble(json, "ep");
        }

        if (json.Contains("k"))
        {
            sku = (string)json["k"];
        }

        if (json.Contains("ss"))
        {
            status = (int)json["ss"];
        }

        if (json.Contains("q"))
        {
            stockedValue = (int)json["q"];
        }

        if (json.Contains("fr"))
        {
            isFree = (int)json["fr"];
        }

        if (json.Contains("ep"))
        {
            priceDollars = MiniJsonExtensions.GetDouble(json, "ep");
        }

        if (json.Contains("md"))
        {
            mode = (int)json["md"];
        }

        if (json.Contains("rt"))
        {
            reward = (string)json["rt"];
        }

        if (json.Contains("ty"))
        {
            type = (string)json["ty"];
        }

        if (json.Contains("tl"))
        {
            title = (string)json["tl"];
        }

        if (json.Contains("sb"))
        {
            subtitle = (string)json["sb"];
        }

        if (json.Contains("im"))
        {
            image = (string)json["im"];
        }

        if (json.Contains("ds"))
        {
            description = (string)json["ds"];
        }

        if (json.Contains("crystals"))
        {
            crystals = (int)json["crystals"];
        }

        if (json.Contains("cardSlots"))
        {
            cardSlots = (int)json["cardSlots"];
        }

        if (json.Contains("bd"))
        {
            bundleUID = MiniJsonExtensions.GetInt32(json, "bd");
        }

        if (json.Contains("uq"))
        {
            // Only the value 1 counts as true.
            freeAfterPlatform = (int)json["uq"] == 1;
        }
    }

    /// <summary>
    /// cardsCost is not written; it is rebuilt from "ep" on reading.
    /// </summary>
    public override void ToJsonObject(Hashtable json)
    {
        json["i"] = productID;
        json["crystals"] = crystals;
        json["cardSlots"] = cardSlots;
        json["pc"] = bonesCost;
        json["k"] = sku;
        json["ss"] = status;
        json["q"] = stockedValue;
        json["fr"] = isFree;
        json["ep"] = priceDollars;
        json["md"] = mode;
        json["rt"] = reward;
        json["ty"] = type;
        json["tl"] = title;
        json["sb"] = subtitle;
        json["im"] = image;
        json["ds"] = description;
        json["bd"] = bundleUID;
        json["uq"] = freeAfterPlatform ? 1 : 0;
    }
}


/// <summary>
/// Конфигурация для работы с товарами.
/// </summary>
[XmlRoot("ProductDefaults")]
public class ProductsData : JsonInterface
{
    [XmlElement(DataType = "int", ElementName = "LastUpdate")]
    public int lastUpdate;

    [XmlArray("Products")]
    [XmlArrayItem("Product")]
    public Product[] products;

    /// <summary>The player's coins when the inventory was sent.</summary>
    public int balance;

    [XmlIgnore] public int updatedAt { get { return lastUpdate; } set { lastUpdate = value; } }
    public int pocketCoins { get { return balance; } }
    public int currentCoins { get { return balance; } }

    public int version
    {
        get { return _version.UndoStaticRandomMod(); }
        set { _version = value.GetStaticRandomMod(); }
    }

    private int _version;

    public override void FromJson(Hashtable json)
    {
        if (json.Contains("lu"))
        {
            lastUpdate = (int)json["lu"];
        }

        if (json.Contains("p"))
        {
            // Each array element becomes a Product through the toArray extension.
            products = ((ArrayList)json["p"]).toArray<Product>();
        }
        if (json.Contains("balance"))
        {
            balance = (int)json["balance"];
        }

        if (json.Contains("b"))
        {
            version = (int)json["b"];
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["lu"] = lastUpdate;
        json["p"] = products;
        json["b"] = version;
        json["balance"] = balance;
    }
}


public class CardProfile : JsonInterface
{
    public string sku;
    public int amountValue;
    public int rateValue;
    public string reward;
    /// <summary>Copies in use (in decks), rarity ("common", ...) and the card's progress.</summary>
    public int inUse;
    public string rarity = string.Empty;
    public int winsCount;
    public int recoveryLevel;
    public int enhancementLevel;

    // The names callers use: the card's SKU, and the copies held that are not in use.
    public string card { get { return sku; } }
    public string card_id { get { return sku; } }
    public string id { get { return sku; } }
    public string type { get { return sku; } }
    public string cardType { get { return sku; } }
    public string powerCardId { get { return sku; } }
    public string m_cardName { get { return sku; } }
    public int count { get { return amountValue; } }
    public int countOwn { get { return amountValue; } }
    public int amount { get { return amountValue; } }
    public int left { get { return amountValue; } }
    public int numAvailable { get { return amountValue; } }
    public int availableCardsCount { get { return amountValue; } }
    public int in_use { get { return inUse; } }
    public int countEquiped { get { return inUse; } }
    public int numUsingNow { get { return inUse; } }

    public override void FromJson(Hashtable json)
    {
        if (json.Contains("k"))
        {
            sku = (string)json["k"];
        }

        if (json.Contains("av"))
        {
            amountValue = (int)json["av"];
        }

        if (json.Contains("rv"))
        {
            rateValue = (int)json["rv"];
        }

        if (json.Contains("rt"))
        {
            reward = (string)json["rt"];
        }
        if (json.Contains("in_use")) inUse = (int)json["in_use"];
        if (json.Contains("rarity")) rarity = (string)json["rarity"];
        if (json.Contains("winsCount")) winsCount = (int)json["winsCount"];
        if (json.Contains("recoveryLevel")) recoveryLevel = (int)json["recoveryLevel"];
        if (json.Contains("enhancementLevel")) enhancementLevel = (int)json["enhancementLevel"];
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["k"] = sku;
        json["av"] = amountValue;
        json["rv"] = rateValue;
        json["rt"] = reward;
        json["in_use"] = inUse;
        json["rarity"] = rarity;
        json["winsCount"] = winsCount;
        json["recoveryLevel"] = recoveryLevel;
        json["enhancementLevel"] = enhancementLevel;
    }
}
