/*
 * Loads the extra-card catalogue lazily from an XML text resource and offers lookups by uid, path
 * and SKU. The first read of Instance deserializes ExtraCards/ExtraCards and records each card's
 * price in BaseProductConfig.productsPrices keyed by SKU. Later reads return the cached object.
 * Each lookup scans the list in order and returns the first match or null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("ExtraCard")]
public class ExtraCardConfig : BaseProductConfig
{
    [XmlElement("UID")]
    public int uid;

    [XmlElement("Path")]
    public string path;

    [XmlElement("Description")]
    public string description;

    [XmlElement("Icon")]
    public string icon;

    [XmlElement("LargeIcon")]
    public string largeIcon;
}

public class ExtraCardsConfig
{
    /// <summary>
    /// Serialized as an ExtraCards element holding one ExtraCard element per entry.
    /// </summary>
    [XmlArray("ExtraCards")]
    [XmlArrayItem("ExtraCard")]
    public List<ExtraCardConfig> extraCardsList = new List<ExtraCardConfig>();

    private static ExtraCardsConfig instance;

    public static ExtraCardsConfig Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ExtraCardsConfig();

                UnityEngine.TextAsset xmlAsset = ResourcesHelper.Load("ExtraCards/ExtraCards", typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;

                // The root name is overridden here, so the resource's root element must be Config
                // rather than the class name.
                XmlSerializer serializer = new XmlSerializer(typeof(ExtraCardsConfig), new XmlRootAttribute("Config"));

                using (System.IO.TextReader reader = new System.IO.StringReader(xmlAsset.text))
                {
                    instance = serializer.Deserialize(reader) as ExtraCardsConfig;
                }

                instance.extraCardsList.ForEach(
                    card =>
                    {
                        card.sku = card.sku;
                        // When two cards share a SKU, the later card's price overwrites the
                        // earlier one's.
                        BaseProductConfig.productsPrices[card.sku] = card.price;
                    }
                    );
            }
            return instance;
        }
    }

    public int GetExtraCardsCount()
    {
        return extraCardsList.Count;
    }

    public List<ExtraCardConfig> GetExtraCardsList()
    {
        return extraCardsList;
    }

    public Card GetCardByUID(int uid)
    {
        ExtraCardConfig cardConfig = extraCardsList.Find(conf => conf.uid == uid);

        if (cardConfig != null)
        {
            // The prefab is loaded from the configured path on each call, and a uid that is not in
            // the list returns null without loading anything.
            UnityEngine.GameObject prefab = ResourcesHelper.Load(cardConfig.path, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
            return prefab.GetComponent<Card>();
        }

        return null;
    }

    public string GetSKUByUID(int uid)
    {
        ExtraCardConfig cardConfig = extraCardsList.Find(conf => conf.uid == uid);

        if (cardConfig != null)
        {
            return cardConfig.sku;
        }

        return null;
    }

    public ExtraCardConfig GetExtraCardsCardByPath(string path)
    {
        // Matching uses exact string equality, and the first card with that path wins.
        for (int i = 0; i < extraCardsList.Count; i++)
        {
            if (extraCardsList[i].path == path)
            {
                return extraCardsList[i];
            }
        }
        return null;
    }

    public ExtraCardConfig GetExtraCardsCardBySKU(string pSKU)
    {
        for (int i = 0; i < extraCardsList.Count; i++)
        {
            if (extraCardsList[i].sku == pSKU)
            {
                return extraCardsList[i];
            }
        }
        return null;
    }
}
