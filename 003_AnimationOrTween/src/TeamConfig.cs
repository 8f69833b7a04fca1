using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Team definition read from XML; asset fields hold resource names or paths, and the ring girl
/// prefab is loaded lazily and cached.
/// </summary>
public class TeamConfig : BaseProductConfig
{
    [XmlElement("Id")]
    public int Id;
    /// <summary>
    /// Defaults to 25 when the XML element is absent; a present element overrides it.
    /// </summary>
    [XmlElement("IsFullDeck")]
    public int IsFullDeck = 25;
    [XmlElement("ShortId")]
    public int ShortId;

    /// <summary>
    /// 翻译代码
    /// </summary>
    [XmlElement("ShortName")]
    public string ShortName;

    /// <summary>
    /// 翻译代码描述
    /// </summary>
    [XmlElement("Description")]
    public string Description;

    /// <summary>
    /// 翻译代码长描述
    /// </summary>
    [XmlElement("LongDescription")]
    public string LongDescription;

    /// <summary>
    /// TeamBonus描述
    /// </summary>
    [XmlElement("TeamBonus")]
    public string TeamBonus;

    /// <summary>
    /// 小Icon图片名字
    /// </summary>
    [XmlElement("Icon")]
    public string Icon;

    /// <summary>
    /// 大Icon图片名字
    /// </summary>
    [XmlElement("LargeIcon")]
    public string LargeIcon;

    /// <summary>
    /// SetupIcon名字
    /// </summary>
    [XmlElement("SetupIcon")]
    public string SetupIcon;

    /// <summary>
    /// StoreIcon名字
    /// </summary>
    [XmlElement("StoreIcon")]
    public string StoreIcon;

    /// <summary>
    /// HUDIcon名字
    /// </summary>
    [XmlElement("HUDIcon")]
    public string HUDIcon;

    /// <summary>
    /// Store里显示的图片
    /// </summary>
    [XmlElement("StorePicture")]
    public string StorePicture;

    /// <summary>
    /// 地图包路径
    /// </summary>
    [XmlElement("Path")]
    public string Path;

    /// <summary>
    /// 地图环境
    /// </summary>
    [XmlArray("Environments"), XmlArrayItem("Environment")]
    public int[] EnvironmentIds;

    /// <summary>
    /// 擂台女郎
    /// </summary>
    [XmlElement("RingGirl")]
    public string RingGirl;

    [XmlElement("DefaultAvatarID")]
    public int DefaultAvatarID;

    /// <summary>Localization key shown in code-built labels; resource folder of the team.</summary>
    [XmlElement("ULocalizeCodeReference")]
    public string ULocalizeCodeReference;
    [XmlElement("ResourceLocation")]
    public string ResourceLocation;

    /// <summary>SKU of the leader card, sent last in a team setup.</summary>
    [XmlElement("LeaderSlot")]
    public string leader_slot;

    /// <summary>For a quick-duel team: the Id of the team it is built from.</summary>
    [XmlElement("SrcTeamId")]
    public int srcTeamID;

    [XmlElement("AvatarURL")]
    public string AvatarURL;

    /// <summary>Sprites and textures of the team in the match and the menus, and its default card SKU.</summary>
    [XmlElement("CardBack")]
    public string TeamCardBackName;
    [XmlElement("CardType")]
    public string cardTypeSprite;
    [XmlElement("CardsButton")]
    public string cardsButton;
    [XmlElement("CardText")]
    public string cardTextPath;
    [XmlElement("Logo")]
    public string TeamLogoSprite;
    [XmlElement("GameAreaLabel")]
    public string gameAreaLabelPath;
    [XmlElement("DefaultCard")]
    public string defaultCard;
    /// <summary>0: this config stands for its product; TeamsConfig.GetConfig(ProductId) gives the full one.</summary>
    [XmlElement("BaseProduct")]
    public int BaseProduct;

    /// <summary>The banner prefab shown over the game area on the team's turn.</summary>
    public GameObject gameAreaLabelPrefab
    {
        get { return ResourcesHelper.Load(gameAreaLabelPath, typeof(GameObject)) as GameObject; }
    }

    /// <summary>
    /// 单位信息列表
    /// </summary>
    [XmlArray("Units"), XmlArrayItem("Unit")]
    public List<StoreUnitInfo> Units = new List<StoreUnitInfo>(0);

    /// <summary>
    /// 擂台女郎资源
    /// </summary>
    [XmlIgnore]
    private GameObject mRingGirlRes;

    /// <summary>
    /// 擂台女郎资源
    /// </summary>
    [XmlIgnore]
    public GameObject RingGirlRes
    {
        get
        {
            // Loads only on first access or after DeleteRingGirl; a failed load stays null and is
            // retried on the next access.
            if (mRingGirlRes == null)
            {
                mRingGirlRes = ResourcesHelper.Load(RingGirl, typeof(GameObject)) as GameObject;
            }
            return mRingGirlRes;
        }
    }

    /// <summary>
    /// 从场景中移除资源
    /// </summary>
    public void DeleteRingGirl()
    {
        if (mRingGirlRes != null)
        {
            // Clearing the field after unloading makes the next RingGirlRes access load the prefab
            // again.
            ResourcesHelper.Unload(mRingGirlRes);
            mRingGirlRes = null;
        }
    }

    /// <summary>
    /// 获取环境
    /// </summary>
    public MapEnvironment GetEnvironment()
    {
        // A null or empty Environments list falls back to the default environment.
        int envId = MapEnvironment.DEFAULT_ENVIRONMENT_UID;
        if (EnvironmentIds != null && EnvironmentIds.Length > 0)
        {
            // Integer Random.Range excludes the upper bound, so with three ids the index is 0, 1
            // or 2.
            envId = EnvironmentIds[UnityEngine.Random.Range(0, EnvironmentIds.Length)];
        }

        return GameMapCacheManager.Instance.getMapEnvById(envId);
    }


    /// <summary>
    /// 拷贝成员
    /// </summary>
    public void CopyMembers(TeamConfig target)
    {
        Id = target.Id;
        IsFullDeck = target.IsFullDeck;
        ShortId = target.ShortId;
        ULocalizeCodeReference = target.ULocalizeCodeReference;
        Description = target.Description;
        LongDescription = target.LongDescription;
        ShortName = target.ShortName;
        Icon = target.Icon;
        StoreIcon = target.StoreIcon;
        HUDIcon = target.HUDIcon;
        StorePicture = target.StorePicture;
        Path = target.Path;
        ResourceLocation = target.ResourceLocation;
    }
}
