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

    // The names other parts of the game use for the fields above (icon reads "atlas:sprite").
    [XmlIgnore] public string cardSKU { get { return sku; } set { sku = value; } }
    [XmlIgnore] public string id { get { return sku; } }
    [XmlIgnore] public string collection { get { return sku; } }
    [XmlIgnore] public int cardUID { get { return uid; } }
    [XmlIgnore] public string locTitle { get { return localizationKey; } }
    [XmlIgnore] public string iconName { get { return icon; } }
    [XmlIgnore] public string iconTexture { get { return icon; } }
    [XmlIgnore] public string atlasName { get { return icon; } }
    [XmlIgnore] public string imageName { get { return icon; } }
    [XmlIgnore] public string prefab { get { return path; } }
    [XmlIgnore] public string CardPrefabName { get { return path; } }
    [XmlIgnore] public string CardImageFile { get { return largeIcon; } }
    [XmlIgnore] public string BgImageNew { get { return largeIcon; } }
}

public class ExtraCardsConfig
{
    [XmlArray("ExtraCards")]
    [XmlArrayItem("ExtraCard")]
    public List<ExtraCardConfig> extraCardsList = new List<ExtraCardConfig>();

    /// <summary>
    /// This is loaded lazily on first access to Instance and is never reloaded.
    /// </summary>
    private static ExtraCardsConfig instance;

    public static ExtraCardsConfig Instance
    {
        get
        {
            if (instance == null)
            {
                // If loading or deserialization throws, this empty instance stays, and later calls
                // return it without prices.
                instance = new ExtraCardsConfig();

                // The asset must exist; a null load throws when its text is read.
                UnityEngine.TextAsset xmlAsset = ResourcesHelper.Load("ExtraCards/ExtraCards", typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;

                // The root element is Config, holding an ExtraCards list of ExtraCard elements.
                XmlSerializer serializer = new XmlSerializer(typeof(ExtraCardsConfig), new XmlRootAttribute("Config"));

                using (System.IO.TextReader reader = new System.IO.StringReader(xmlAsset.text))
                {
                    instance = serializer.Deserialize(reader) as ExtraCardsConfig;
                }

                instance.extraCardsList.ForEach(
                    card =>
                    {
                        card.cardSKU = card.cardSKU;
                        // Prices are registered in the shared table by SKU; with duplicate SKUs,
                        // the last card in the file wins.
                        BaseProductConfig.productsPrices[card.cardSKU] = card.price;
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
        // This returns the live list, so changes to it affect the singleton.
        return extraCardsList;
    }

    public Card GetCardByUID(int uid)
    {
        // If UIDs repeat, the first match is used; an unknown UID gives null.
        ExtraCardConfig cardConfig = extraCardsList.Find(conf => conf.uid == uid);

        if (cardConfig != null)
        {
            UnityEngine.GameObject prefab = ResourcesHelper.Load(cardConfig.path, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
            // The prefab path must load; a prefab without a Card component gives null.
            return prefab.GetComponent<Card>();
        }

        return null;
    }

    public string GetSKUByUID(int uid)
    {
        ExtraCardConfig cardConfig = extraCardsList.Find(conf => conf.uid == uid);

        if (cardConfig != null)
        {
            return cardConfig.cardSKU;
        }

        return null;
    }

    public ExtraCardConfig GetExtraCardsCardByPath(string path)
    {
        for (int i = 0; i < extraCardsList.Count; i++)
        {
            // Exact, case-sensitive match; the first match wins.
            if (extraCardsList[i].path == path)
            {
                return extraCardsList[i];
            }
        }
        return null;
    }

    // The names other parts of the game use for the lookup by SKU below.
    public ExtraCardConfig GetByID(string sku) { return GetExtraCardsCardBySKU(sku); }
    public ExtraCardConfig GetConfig(string sku) { return GetExtraCardsCardBySKU(sku); }
    public ExtraCardConfig GetConfigById(string sku) { return GetExtraCardsCardBySKU(sku); }
    public ExtraCardConfig GetConfigByType(string sku) { return GetExtraCardsCardBySKU(sku); }
    public ExtraCardConfig GetCardConfigByType(string sku) { return GetExtraCardsCardBySKU(sku); }
    public ExtraCardConfig GetExtraCardConfigByName(string sku) { return GetExtraCardsCardBySKU(sku); }
    public ExtraCardConfig GetExtraCard(string sku) { return GetExtraCardsCardBySKU(sku); }
    public ExtraCardConfig GetCardBySKU(string sku) { return GetExtraCardsCardBySKU(sku); }
    public ExtraCardConfig GetCardByName(string sku) { return GetExtraCardsCardBySKU(sku); }
    public ExtraCardConfig GetCardById(string sku) { return GetExtraCardsCardBySKU(sku); }

    public ExtraCardConfig GetExtraCardsCardBySKU(string pSKU)
    {
        for (int i = 0; i < extraCardsList.Count; i++)
        {
            if (extraCardsList[i].cardSKU == pSKU)
            {
                return extraCardsList[i];
            }
        }
        return null;
    }
}
