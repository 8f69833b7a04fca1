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

    [XmlElement("IconOffset")]
    public Vector3 iconOffset;

    [XmlElement("IsVideoOffer")]
    public int isVideoOffer;

    [XmlElement("FreeTitle")]
    public string freeTitle;

    [XmlElement("FreeDescription")]
    public string freeDescription;

    public bool UseExternalPrice;

    // The names the store screens use for the fields above.
    [XmlIgnore] public string NameKey { get { return localizationKey; } }
    [XmlIgnore] public string imageName { get { return icon; } }
    [XmlIgnore] public string normalText { get { return freeTitle; } }
    [XmlIgnore] public string freeIntroText { get { return freeDescription; } }
    /// <summary>1 for a video offer, 0 for a simple one.</summary>
    [XmlIgnore] public int modelId { get { return isVideoOffer; } }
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
                TextAsset textAsset = ResourcesHelper.GetResources("Store/CurrencyPacks", typeof(TextAsset)) as TextAsset;
                XmlSerializer serializer = new XmlSerializer(typeof(CurrencyPacksConfig), new XmlRootAttribute("Config"));
                using (TextReader reader = new StringReader(textAsset.text))
                {
                    instance = serializer.Deserialize(reader) as CurrencyPacksConfig;
                }

                // Coin packs are marked to show their external price and crystal packs not; both
                // register their NameKey under ProductId, and a later pack with the same id
                // overwrites an earlier one.
                instance.CoinPacks.ForEach(x => { BaseProductConfig.productIcons[x.ProductId] = x.NameKey; x.UseExternalPrice = true;});
                instance.CrystalPacks.ForEach(x => { BaseProductConfig.productIcons[x.ProductId] = x.NameKey; x.UseExternalPrice = false; });
            }
            return instance;
        }
    }

    /// <summary>A coin pack by its store id, and a crystal pack by its SKU (BankCurrency's two tabs).</summary>
    public CurrencyPack GetConfigByStoreId(string id) { return GetCurrencyPackById(id); }
    public CurrencyPack GetConfigBySKU(string sku) { return GetCrystalPackById(sku); }

    public CurrencyPack GetCurrencyPackById(string id)
    {
        for (int i = 0; i < CoinPacks.Count; i++)
        {
            if (CoinPacks[i].ProductId == id)
                return CoinPacks[i];
        }

        return null;
    }

    public CurrencyPack GetCrystalPackById(string id)
    {
        for (int i = 0; i < CrystalPacks.Count; i++)
        {
            if (CrystalPacks[i].ProductId == id)
                return CrystalPacks[i];
        }

        return null;
    }
}
