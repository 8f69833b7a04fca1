/*
 * Defines the shop's data objects and how their fields map to XML elements and to short JSON keys.
 * BaseProductConfig holds fields common to store configs, plus static lookup tables shared by
 * every instance. Product, ProductsData and CardProfile each read a Hashtable in FromJson and
 * write one back in ToJsonObject. In FromJson every key is optional, and a missing key leaves the
 * field's current value. Product.bonesCost and ProductsData.version keep their backing fields in a
 * modified form that only the properties undo.
 */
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

    /// <summary>
    /// Static, so a single pool is shared by every config and read through
    /// GetlocalizationKeyForKey.
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, string> _localizationKeyPool = new System.Collections.Generic.Dictionary<string, string>();

    /// <summary>Shop titles by SKU (not localization keys), and prices by SKU.</summary>
    public static System.Collections.Generic.Dictionary<string, string> productWebSKUToNonLocalizedTitle = new System.Collections.Generic.Dictionary<string, string>();
    public static System.Collections.Generic.Dictionary<string, int> productsPrices = new System.Collections.Generic.Dictionary<string, int>();

    public static string GetlocalizationKeyForKey(string key)
    {
        string result = string.Empty;
        // When the key is absent, TryGetValue sets result to null, so the method returns null
        // rather than the empty string it started with. A null key throws ArgumentNullException.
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

    [XmlElement(DataType = "int", ElementName = "Price")]
    public int bonesCost
    {
        // The backing field holds the value passed through GetStaticRandomMod, and the getter
        // undoes that, so read and write through the property, never _bonesCost directly.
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

    /// <summary>Price in crystals (the premium currency), and card slots the product takes.</summary>
    public int crystals;
    public int cardSlots;
    /// <summary>1 when the product is sold for real money.</summary>
    public int cash_price { get { return priceDollars > 0 ? 1 : 0; } }
    /// <summary>A consumable can be held many times; anything else once.</summary>
    public bool isConsumable { get { return type == "consumable"; } }
    /// <summary>
    /// Non-consumables are capped at one; consumables use int.MaxValue.
    /// </summary>
    public int cntMax { get { return isConsumable ? int.MaxValue : 1; } }
    /// <summary>
    /// The invariant culture keeps a dot as the decimal separator, so 4.99 gives "4.99" even under
    /// a locale that uses a comma.
    /// </summary>
    public string priceInRealmoney { get { return priceDollars.ToString(System.Globalization.CultureInfo.InvariantCulture); } }

    public override void FromJson(Hashtable json)
    {
        // The direct casts need the boxed value to be exactly int or string (the enum goes through
        // int); any other boxed type throws InvalidCastException.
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
            // The "ep" key feeds both cardsCost here and priceDollars further down.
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
            // Only exactly 1 sets the flag; any other number clears it, matching the 1 or 0
            // written back in ToJsonObject.
            freeAfterPlatform = (int)json["uq"] == 1;
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
        // Every mapped field is written except cardsCost and priceText. After a round trip,
        // cardsCost comes back from "ep" equal to priceDollars.
        json["i"] = productID;
        json["crystals"] = crystals;
        json["cardSlots"] = cardSlots;
        // This is written through the property, so the JSON holds the plain value rather than the
        // modified backing field.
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
            // The whole array is replaced; products held before are not merged with the new ones.
            products = ((ArrayList)json["p"]).toArray<Product>();
        }
        if (json.Contains("balance"))
        {
            balance = (int)json["balance"];
        }

        if (json.Contains("b"))
        {
            // This goes through the same modification as Product.bonesCost, so use the property
            // rather than _version.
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

    /// <summary>
    /// Same optional-key pattern as Product. ToJsonObject writes exactly the keys read here, so a
    /// round trip keeps all nine fields.
    /// </summary>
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
