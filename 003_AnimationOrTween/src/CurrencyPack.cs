/*
 * Describes purchasable currency packs loaded from XML. On first access, Instance parses
 * "Store/CurrencyPacks" into separate lists of coin and crystal packs. It then registers every
 * pack's localization key by sku and marks whether the pack shows an external price. The lookup
 * methods search one list each by sku.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class CurrencyPack : BaseProductConfig
{
    [XmlElement("Icon")]
    public string icon;

    [XmlElement("ExternalPrice")]
    public double externalPrice;

    /// <summary>
    /// Vector3 is read from XML as nested x, y and z elements.
    /// </summary>
    [XmlElement("IconOffset")]
    public Vector3 iconOffset;

    [XmlElement("IsVideoOffer")]
    public int isVideoOffer;

    [XmlElement("FreeTitle")]
    public string freeTitle;

    [XmlElement("FreeDescription")]
    public string freeDescription;

    /// <summary>
    /// Carries no XML attribute, but Instance overwrites any value read from the file right after
    /// loading.
    /// </summary>
    public bool UseExternalPrice;

    /// <summary>A pack of coins (gold) rather than of crystals.</summary>
    [XmlIgnore] public bool isGold { get { return CurrencyPacksConfig.Instance.CoinPacks.Contains(this); } }
}

public class CurrencyPacksConfig
{
    private static CurrencyPacksConfig instance;

    [XmlArray("CoinPacks")]
    [XmlArrayItem("CurrencyPack")]
    public List<CurrencyPack> CoinPacks = new List<CurrencyPack>();

    [XmlArray("CrystalPacks")]
    [XmlArrayItem("CurrencyPack")]
    public List<CurrencyPack> CrystalPacks = new List<CurrencyPack>();
    
    public static CurrencyPacksConfig Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CurrencyPacksConfig();
                // The resource must exist and hold a "Config" root element; the parsed object
                // replaces the empty one created above.
                TextAsset textAsset = ResourcesHelper.Load("Store/CurrencyPacks", typeof(TextAsset)) as TextAsset;
                XmlSerializer serializer = new XmlSerializer(typeof(CurrencyPacksConfig), new XmlRootAttribute("Config"));
                using (TextReader reader = new StringReader(textAsset.text))
                {
                    instance = serializer.Deserialize(reader) as CurrencyPacksConfig;
                }

                // Coin packs are marked to show their external price and crystal packs not; both
                // register their localizationKey under sku, and a later pack with the same id
                // overwrites an earlier one.
                instance.CoinPacks.ForEach(x => { BaseProductConfig._localizationKeyPool[x.sku] = x.localizationKey; x.UseExternalPrice = true;});
                instance.CrystalPacks.ForEach(x => { BaseProductConfig._localizationKeyPool[x.sku] = x.localizationKey; x.UseExternalPrice = false; });
            }
            return instance;
        }
    }

    /// <summary>
    /// Searches coin packs only and returns the first pack whose sku matches, or null when none
    /// does.
    /// </summary>
    public CurrencyPack GetCurrencyPackById(string id)
    {
        for (int i = 0; i < CoinPacks.Count; i++)
        {
            if (CoinPacks[i].sku == id)
                return CoinPacks[i];
        }

        return null;
    }

    /// <summary>
    /// The crystal-pack counterpart, with the same first-match-or-null behavior.
    /// </summary>
    public CurrencyPack GetCrystalPackById(string id)
    {
        for (int i = 0; i < CrystalPacks.Count; i++)
        {
            if (CrystalPacks[i].sku == id)
                return CrystalPacks[i];
        }

        return null;
    }
}
