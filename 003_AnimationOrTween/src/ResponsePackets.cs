using System;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Specialized Packet Class for Parsing Responses returned from the server for Preferences
/// </summary>
public class PreferencesResponse : CommonResponse 
{
    public int Id = 0;
    public string Name = null;
    public string ProfileName = null;
    public int balance = 0;
    public int avatarId = 0;
    public int credits = 0;
    public int colorHost = 0;
    public int colorGuest = 0;
    public int rank = 0;
    public int wins = 0;
    public int updateAt = 0;
    public PreferencesResponse[] Users = null;
    public int losses = 0;
    public int lemcount = 0;
    public string DeviceToken = null;
    public string ClientPlatform = null;
    public long LastActiveTime = 0;
    /// <summary>
    /// Higher number means more ads.
    /// </summary>
    public int AdAggressiveness = 0;
    /// <summary>
    /// The player's rating points.
    /// </summary>
    public int elo;
    /// <summary>
    /// Whether Expansions are containing cards.
    /// </summary>
    public int ex = 0;
    /// <summary>
    /// Starts at 1, not 0, so a reply without "nl" still yields level 1.
    /// </summary>
    public int NerfLevel = 1;
    public int betalevel = 0;
    public int level = 0;
    public string CrimeRank = null;
    public bool CanGiftPacks = false;
    public int upgradegain = 0;
    public int ProductsState = 0;
	public int IAPConfig = 0;
    /// <summary>
    /// Represents the flat dt on songs being tested on this user. ex: -25, -1
    /// -1 will mean component should be disabled.
    /// </summary>
    public int SongSpeedTest = -1;
    public int gsDecile;
    public int UpgradeDecile;

    // Read by their long names: the campaign ({"<challengeId>":"<stars>"}) and the passed tutorials
    // ([ids]) as JSON strings, a friend row's accept (1: friends) and requested (2: asks this player).
    public string compaign;
    public string tutorialProgress;
    public int accept;
    public int requested;
    public int adFree;
    public int currentLevel;
    public int nextLevel;
    public int cl2;
    public int cardsPerGame;
    public int iap;
    public int gamesStarted;
    public int userDeck;
    public int isFriendly = -1;
    public int koth;
    public bool blitz;
    public string facebookId;

    public PreferencesResponse[] list { get { return Users ?? new PreferencesResponse[0]; } }

    public PreferencesResponse() { }
    public PreferencesResponse(Hashtable json) : base(json) { }
    /// <summary>
    /// Each key is read only when present, so a missing key leaves the field at its initializer or
    /// at the value from an earlier parse. A direct cast throws InvalidCastException if the boxed
    /// value is not exactly that type.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
        if(json.Contains("ui"))
        {
            Id = (int)json["ui"];
        }
        if(json.Contains("n"))
        {
            Name = (string)json["n"];
        }
        if(json.Contains("pn"))
        {
            ProfileName = (string)json["pn"];
        }
        if(json.Contains("bc"))
        {
            balance = (int)json["bc"];
        }
        if(json.Contains("ai"))
        {
            avatarId = (int)json["ai"];
        }
        if(json.Contains("ci"))
        {
            credits = (int)json["ci"];
        }
        if(json.Contains("ch"))
        {
            colorHost = (int)json["ch"];
        }
        if(json.Contains("cg"))
        {
            colorGuest = (int)json["cg"];
        }
        if(json.Contains("rk"))
        {
            rank = (int)json["rk"];
        }
        if(json.Contains("z"))
        {
            updateAt = (int)json["z"];
        }
        if(json.Contains("us"))
        {
            // Each entry is parsed as a full PreferencesResponse, so nested users follow these
            // same key rules.
            Users = ((ArrayList)json["us"]).toArray<PreferencesResponse>();
        }
        if(json.Contains("w"))
        {
            wins = (int)json["w"];
        }
        if(json.Contains("l"))
        {
            losses = (int)json["l"];
        }
        if(json.Contains("f"))
        {
            // Read through GetLong rather than a direct int cast, and stays 0 when "f" is missing.
            LastActiveTime = json.GetLong("f");
        }
        if(json.Contains("tp"))
        {
            DeviceToken = (string)json["tp"];
        }
        if (json.Contains("cp"))
        {
            ClientPlatform = (string)json["cp"];
        }
        if (json.Contains("ad"))
        {
            AdAggressiveness = (int)json["ad"];
        }
        if (json.Contains("eo")) 
        {
            elo = (int)json["eo"];
        }
        if (json.Contains("ex"))
        {
            ex = (int)json["ex"];
        }
        if (json.Contains("nl"))
        {
            NerfLevel = (int)json["nl"];
        }
        if (json.Contains("b"))
        {
            betalevel = (int)json["b"];
        }
        if (json.Contains("ul"))
        {
            level = (int)json["ul"];
        }
        if (json.Contains("cm"))
        {
            CrimeRank = (string)json["cm"];
        }
        if (json.Contains("ba"))
        {
            // Only the exact value 1 grants gifting; 0, 2 or any other number gives false.
            CanGiftPacks = (int)json["ba"] == 1;
        }
        if (json.Contains("ug"))
        {
            upgradegain = (int)json["ug"];
        }
        if (json.Contains("fd"))
        {
            lemcount = (int)json["fd"];
        }
        if (json.Contains("st"))
        {
            ProductsState = (int)json["st"];
        }
        if (json.Contains("ss"))
        {
            SongSpeedTest = (int)json["ss"];
        }
		if (json.Contains("ia"))
        {
            IAPConfig = (int)json["ia"];
        }
        if (json.Contains("gs"))
        {
            gsDecile = (int)json["gs"];
        }
        if (json.Contains("ud"))
        {
            UpgradeDecile = (int)json["ud"];
        }
        if (json.Contains("compaign"))
        {
            compaign = (string)json["compaign"];
        }
        if (json.Contains("tutorialProgress"))
        {
            tutorialProgress = (string)json["tutorialProgress"];
        }
        accept = ReadInt(json, "accept", accept);
        requested = ReadInt(json, "requested", requested);
        adFree = ReadInt(json, "adFree", adFree);
        currentLevel = ReadInt(json, "currentLevel", currentLevel);
        nextLevel = ReadInt(json, "nextLevel", nextLevel);
        cl2 = ReadInt(json, "cl2", cl2);
        cardsPerGame = ReadInt(json, "cardsPerGame", cardsPerGame);
        iap = ReadInt(json, "iap", iap);
        gamesStarted = ReadInt(json, "gamesStarted", gamesStarted);
        userDeck = ReadInt(json, "userDeck", userDeck);
        isFriendly = ReadInt(json, "isFriendly", isFriendly);
        koth = ReadInt(json, "koth", koth);
        if (json.Contains("blitz"))
        {
            blitz = (bool)json["blitz"];
        }
        if (json.Contains("facebookId"))
        {
            facebookId = (string)json["facebookId"];
        }
    }

    static int ReadInt(Hashtable json, string key, int current)
    {
        return json.Contains(key) ? (int)json[key] : current;
    }
}

/// <summary>
/// Specialized Packet Class for Parsing Responses returned from the server for Ranks per level
/// </summary>
public class RanksResponse : CommonResponse
{
    public int[] levelRanks = null;
    public int updatedAt = 0;
    // The ranks' version ("z"), sent back as updatedAt.
    public RanksResponse() : base() { }
    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
        if(json.Contains("ls"))
        {
            // Every list element must unbox as int, or the conversion fails.
            levelRanks = ((ArrayList)json["ls"]).asArray<int>();
        }
        if(json.Contains("z"))
        {
            updatedAt = (int)json["z"];
        }
    }
}

/// <summary>
/// Specialized Packet Class is parsing responses related to Scoreboard data
/// </summary>
public class UserScoreboard : JsonInterface
{
    public int elo;
    /// <summary>
    /// true if has cards from expansion
    /// </summary>
    public int hasCards;
    /// <summary>
    /// Username
    /// </summary>
    public string Name = null;
    public int Rank = 0;
    public int levels = 0;
    public int id = 0;
    // Read by its long name: the player's rank class (the rank's name and badge).
    public int score_ranked_rank;

    public PreferencesResponse src_prefs { get { return new PreferencesResponse { Id = id }; } }
    public UserScoreboard() { }
    public UserScoreboard(Hashtable json) : base(json) { }
    public override void FromJson(Hashtable json)
    {
        if(json.Contains("eo"))
        {
            elo = (int)json["eo"];
        }
        if (json.Contains("p"))
        {
            hasCards = (int)json["p"];
        }
        if(json.Contains("n"))
        {
            Name = (string)json["n"];
        }
        if(json.Contains("rk"))
        {
            Rank = (int)json["rk"];
        }
        if(json.Contains("ul"))
        {
            levels = (int)json["ul"];
        }
        if(json.Contains("u"))
        {
            id = (int)json["u"];
        }
        if(json.Contains("rank"))
        {
            score_ranked_rank = (int)json["rank"];
        }   
    }
    /// <summary>
    /// Writes back under the same short keys FromJson reads, so a round trip keeps every field.
    /// </summary>
    public override void ToJsonObject(Hashtable json)
    {
        json["eo"] = elo;
        json["p"] = hasCards;
        json["n"] = Name;
        json["rk"] = Rank;
        json["ul"] = levels;
        json["u"] = id;
    }
}

/// <summary>
/// Specialized Packet Class is parsing responses related to Scoreboard data
/// </summary>
public class ScoreboardResponse : CommonResponse
{
    public UserScoreboard userdata;
    public UserScoreboard[] playerlist;
    public UserScoreboard[] Scores { get { return playerlist ?? new UserScoreboard[0]; } }
    public ScoreboardResponse() : base() { }
    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
        if(json.Contains("ur"))
        {
            // The caller's own entry comes separately from the list under "ls" and may also appear
            // inside it.
            userdata = ((Hashtable)json["ur"]).toObject<UserScoreboard>();
        }
        if(json.Contains("ls"))
        {
            playerlist = ((ArrayList)json["ls"]).toArray<UserScoreboard>();
        }
    }
}

/// <summary>
/// Specialized Packet Class is parsing users Rankings
/// </summary>
public class UserRankings : JsonInterface
{
    /// <summary>
    /// Username
    /// </summary>
    public string Name = null;
    public int userStarRating;
    /// <summary>
    /// 1 if has AR cards
    /// </summary>
    public int hasCards;
    public UserRankings() { }
    public UserRankings(Hashtable json) : base(json) { }
    public override void FromJson(Hashtable json)
    {
        if(json.Contains("n"))
        {
            Name = (string)json["n"];
        }
        if(json.Contains("sr"))
        {
            userStarRating = (int)json["sr"];
        }
        if (json.Contains("p"))
        {
            hasCards = (int)json["p"];
        }
    }
    public override void ToJsonObject(Hashtable json)
    {
        json["n"] = Name;
        json["sr"] = userStarRating;
        json["p"] = hasCards;
    }
}

/// <summary>
/// Specialized Packet Class is parsing responses related to Rankings for Scores
/// </summary>
public class ScoresResponse : CommonResponse
{
    public UserRankings userdata;
    public UserRankings[] playerlist;
    public ScoresResponse() : base() { }
    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
        if(json.Contains("ur"))
        {
            userdata = ((Hashtable)json["ur"]).toObject<UserRankings>();
        }
        if(json.Contains("ls"))
        {
            playerlist = ((ArrayList)json["ls"]).toArray<UserRankings>();
        }
    }
}

/// <summary>
/// Specialized Packet Class is parsing responses related to the Player's shop
/// </summary>
public class ShopResponse : CommonResponse
{
    public int BoostersCount = 0;
    /// <summary>
    /// Stays 5 unless the reply carries "ug".
    /// </summary>
    public int allowedExtraCardsQuantity = 5;
    public Product[] shopInfos = null;
    public int balance = 0;
    public int credits = 0;
    public string Expiration = null;
    public string ExpirationISO8601 = null;
    public float DiscountMinutes = 0.0f;
    public string[] NewItems = null;
    public PlayerToken[] playerTokens;
    public CardProfile[] cards = null;
    // Read by their long names: the shop's version, the purchase's reward, the game context a
    // purchase in a match changes, and the blocker state.
    public int updatedAt;
    public string rewardProduct;
    public int rewardAmount;
    public string[] awardBoosters;
    public Hashtable context;
    public int activeBlockRequest;
    public bool clearBlocker;

    public CardProfile[] summary { get { return cards ?? new CardProfile[0]; } }

    public ShopResponse() : base() { }
    public ShopResponse(Hashtable json) : base(json) { }
    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
        if(json.Contains("bc"))
        {
            BoostersCount = (int)json["bc"];
        }
        if(json.Contains("pd"))
        {
            shopInfos = ((ArrayList)json["pd"]).toArray<Product>();
        }
        if(json.Contains("t"))
        {
            balance = (int)json["t"];
        }
        if(json.Contains("xt"))
        {
            credits = (int)json["xt"];
        }
        if(json.Contains("xp"))
        {
            Expiration = (string)json["xp"];
        }
        if(json.Contains("xi"))
        {
            ExpirationISO8601 = (string)json["xi"];
        }
        if(json.Contains("sm"))
        {
            cards = ((ArrayList)json["sm"]).toArray<CardProfile>();
        }
        if(json.Contains("ep"))
        {
            DiscountMinutes = json.GetFloat("ep");
        }
        if(json.Contains("d"))
        {
            NewItems = ((ArrayList)json["d"]).asArray<string>();
        }
        if(json.Contains("pk"))
        {
            playerTokens = ((ArrayList)json["pk"]).toArray<PlayerToken>();
        }
        // The image prefix and the price suffix are local to this parse, and each applies only
        // when its key is present and non-empty.
        string playertokenimagepath = string.Empty;
        if(json.Contains("if"))
        {
            playertokenimagepath = (string)json["if"];
        }
        string suffix = string.Empty;
        if(json.Contains("cr"))
        {
            suffix = (string)json["cr"];
        }
        if(json.Contains("ug"))
        {
            allowedExtraCardsQuantity = (int)json["ug"];
        }
        if(json.Contains("updatedAt"))
        {
            updatedAt = (int)json["updatedAt"];
        }
        if(json.Contains("rewardProduct"))
        {
            rewardProduct = (string)json["rewardProduct"];
        }
        if(json.Contains("rewardAmount"))
        {
            rewardAmount = (int)json["rewardAmount"];
        }
        if(json.Contains("awardBoosters"))
        {
            awardBoosters = ((ArrayList)json["awardBoosters"]).asArray<string>();
        }
        if(json.Contains("context"))
        {
            context = json["context"] as Hashtable;
        }
        if(json.Contains("activeBlockRequest"))
        {
            activeBlockRequest = (int)json["activeBlockRequest"];
        }
        if(json.Contains("clearBlocker"))
        {
            clearBlocker = (bool)json["clearBlocker"];
        }
        // The image prefix is added before the booster subset goes to BoosterPacksConfig, so that
        // config receives the prefixed paths. For example, prefix "tokens/" and Image "a.png" give
        // "tokens/a.png".
        if(shopInfos != null)
        {
            if(!string.IsNullOrEmpty(playertokenimagepath))
            {
                foreach(Product si in shopInfos)
                {
                    si.image = playertokenimagepath + si.image;
                }
            }
            // This runs on every parse that has "pd", even with no prefix. Only entries whose
            // description is exactly "booster" (case-sensitive) pass, and null entries are
            // dropped.
            BoosterPacksConfig.Instance.SetProducts(Array.FindAll(shopInfos,(info) => info != null && info.description == "booster"));
            if(!string.IsNullOrEmpty(suffix) && shopInfos != null)
            {
                foreach(Product el in shopInfos)
                {
                    // Products with a bonesCost of 0 keep the price they were parsed with.
                    // Otherwise, for example, bonesCost 250 and suffix "cr" give "250 cr".
                    if(el.bonesCost != 0)
                    {
                        el.priceText = el.bonesCost.ToString() + " " + suffix;
                    }
                }
            }
        }
    }
}

/// <summary>
/// Specialized Packet Class is parsing responses for socket configuration
/// </summary>
public class SocketConfigResponse : CommonResponse
{
    public string SocketVersion;
    public string Host;
    public int port;
    public int secure_port = 0;
    public SocketConfigResponse() : base() { }
    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
        if(json.Contains("sv"))
        {
            SocketVersion = (string)json["sv"];
        }
        if(json.Contains("host"))
        {
            Host = (string)json["host"];
        }
        if(json.Contains("it"))
        {
            port = (int)json["it"];
        }
        if(json.Contains("policy"))
        {
            secure_port = (int)json["policy"];
        }
    }
}


/// <summary>
/// Specialized json object for Trophy list
/// </summary>
public class Reward : JsonInterface
{
    /// <summary>
    /// Reward type
    /// </summary>
    public Product rewardItem;
    /// <summary>
    /// Amount that you need to earn this object 
    /// </summary>
    public int Amount;
    public Reward() { }
    /// <summary>
    /// Deserializes into a Reward Objecdt
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        if (json.Contains("s"))
        {
            // The stored product comes from the shop lookup, so its result depends on what
            // ShopController already holds for that id string.
            rewardItem = ShopController.Instance.GetProduct((string)json ["s"]);
        }
        if (json.Contains("a"))
        {
            Amount = (int)json ["a"];
        }
    }
    public override void ToJsonObject(Hashtable json)
    {
        json ["s"] = rewardItem.sku;
        json ["a"] = Amount;
    }
}
[DonotObfuscatePublicFields]
public class TrophyDetails : JsonInterface
{
    // Set by the game response for a trophy won in a match: what it was won for, and how many.
    public string source;
    public int count;
    // Sent by no reply of this server: it keeps its default.
    public int statistic;
    public bool accessAvailable = true;

    /// <summary>
    /// String Code for you to identify this trophy
    /// </summary>
    [System.Xml.Serialization.XmlElement("Code")]
    public string code;
    /// <summary>
    /// Title of trophy
    /// </summary>
    [System.Xml.Serialization.XmlElement("Title")]
    public string title;
    /// <summary>
    /// Image of trophy in atlases
    /// </summary>
    [System.Xml.Serialization.XmlElement("Image")]
    public string image;
    /// <summary>
    /// Description of trophy
    /// </summary>
    [System.Xml.Serialization.XmlElement("Description")]
    public string description;
    /// <summary>
    /// Status of the trophy
    /// </summary>
    [System.Xml.Serialization.XmlElement("State")]
    public int state;
    /// <summary>
    /// Progress toward the trophy
    /// </summary>
    public int progress;
    /// <summary>
    /// Also known as targeted progress. Amount of progress that you'll need to complete trophy
    /// </summary>
    public int maxScore;
    /// <summary>
    /// Use on Android devices
    /// </summary>
    public bool needToShowAchievement;
    private Reward[] rewards;
    private string _Rewards = string.Empty;
    /// <summary>
    /// Assigning a new raw string clears the cached array, so the next asRewardArray call parses
    /// again.
    /// </summary>
    public string Rewards
    {
        get { return _Rewards; }
        set
        {
            _Rewards = value;
            rewardsArr = null;
        }
    }
    public Reward[] rewardsArr
    {
        // The getter is private, so outside code reads rewards only through asRewardArray.
        private get { return rewards;}
        set { rewards = value;}
    }
    /// <summary>
    /// Converts the native map format into an array of rewards
    /// </summary>
    public Reward[] asRewardArray()
    {
        // An empty cached array counts as not cached, so a string that parses to no rewards is
        // decoded again on every call.
        if(rewardsArr == null || rewardsArr.Length == 0)
        {
            object parsedRewards = MiniJSON.jsonDecode(_Rewards);
            if (parsedRewards is Hashtable)
            {
                // In map form each key is a numeric product id and each value an amount, for
                // example {"12":3} gives product 12 with Amount 3. int.Parse throws
                // FormatException on a non-numeric key.
                Hashtable map = Rewards.hashtableFromJson();
                BetterList<Reward> rewardsList = new BetterList<Reward>();
                foreach(string productIDStr in map.Keys)
                {
                    rewardsList.Add (new Reward ()
                    {
                        rewardItem = (ShopController.Instance.GetProduct((ShopController.ProductIDs)int.Parse(productIDStr))),
                        Amount = (int)map[productIDStr]});
                }
                Reward[] outputArray = rewardsList.ToArray();
                rewardsArr = (outputArray != null) ? outputArray : new Reward[0];
            } else if(parsedRewards is ArrayList)
            {
                // In array form each element is a Reward object carrying the "s" and "a" keys.
                List<Reward> outputRewards = ((ArrayList)parsedRewards).toList<Reward>();
                Reward[] outputArray = outputRewards.ToArray();
                rewardsArr = (outputArray != null)? outputArray : new Reward[0];
            }
        }
        // When the string decodes to neither a map nor a list, nothing is assigned, and the cache
        // stays as it was (null after a Rewards assignment).
        return rewardsArr;
    }
    public override void FromJson(Hashtable json)
    {
        if(json.Contains("c"))
        {
            code = (string)json["c"];
        }
        if(json.Contains("tl"))
        {
            title = (string)json["tl"];
        }
        if(json.Contains("st"))
        {
            state = (int)json["st"];
        }
        if(json.Contains("pg"))
        {
            progress = (int)json["pg"];
        }
        if(json.Contains("b"))
        {
            maxScore = (int)json["b"];
        }
        if(json.Contains("rw"))
        {
            Rewards = (string)json["rw"];
        }
    }
    public override void ToJsonObject(Hashtable json)
    {
        json["c"] = code;
        json["st"] = state;
        json["pg"] = progress;
        json["b"] = maxScore;
        json["rw"] = Rewards;
    }
};


/// <summary>
/// Specialized Packet for serializing Trophies list responses
/// </summary>
[System.Xml.Serialization.XmlRoot("TrophyDefaults")]
public class TrophiesResponse : CommonResponse
{
    /// <summary>
    /// These names set the XML element for the array and for each item. Fields without an
    /// XmlElement attribute use their own field names in XML.
    /// </summary>
    [System.Xml.Serialization.XmlArray("Trophies"),System.Xml.Serialization.XmlArrayItem("Trophy")]
    public TrophyDetails[] DefaultTrophies = null;
    public int zeroRankTrophiesEarned = 0;
    public TrophyDetails[] Trophies { get { return DefaultTrophies ?? new TrophyDetails[0]; } }
    public TrophiesResponse() : base() { }
    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
        if (json.Contains("a"))
        {
            DefaultTrophies = ((ArrayList)json["a"]).toArray<TrophyDetails>();
        }
        if (json.Contains("z"))
        {
            zeroRankTrophiesEarned = (int)json["z"];
        }
    }
}

/// <summary>
/// Specialized Response packet for the user's pending counts: games waiting for their turn, friend
/// requests, the news' ids and an active blitz match
/// </summary>
public class UserPendingResponse : CommonResponse
{
    public int totalTurnGames = 0;
    public int totalPendingFriends = 0;
    public int secret = 0;
    public GameReference blitz = null;
    public System.Collections.ArrayList newsIds = null;
    public ArrayList news { get { return newsIds ?? new ArrayList(); } }
    public UserPendingResponse() : base() { }
    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
        if(json.Contains("gs"))
        {
            totalTurnGames = (int)json["gs"];
        }
        if(json.Contains("fd"))
        {
            totalPendingFriends = (int)json["fd"];
        }
        if(json.Contains("bm"))
        {
            blitz = ((Hashtable)json["bm"]).toObject<GameReference>();
        }
        if(json.Contains("ns"))
        {
            secret = (int)json["ns"];
        }
        if(json.Contains("br"))
        {
            // Kept as the raw decoded list, so its elements are not turned into typed objects
            // here.
            newsIds = (ArrayList)json["br"];
        }
    }
}
/// <summary>
/// Specialized Packet class for handling Wheel Responses
/// </summary>
public class WheelResponse : CommonResponse
{
    public int wi;
    /// <summary>
    /// represents the number of users jobbed out to you
    /// </summary>
    public int bc
    {
        // Read from the decoded "rw" data, not from the top-level reply, and 0 when the key is
        // missing.
        get {
            return 
                (_Data.Contains(bcKey)) ? (int)_Data [bcKey] : 0;
        }
    }
    /// <summary>
    /// represents the number of users you have jobbed to
    /// </summary>
    public int bv
    {
        // This is separate from sentCount, which comes from a top-level "bv". The two can
        // disagree.
        get {
            return 
                (_Data.Contains(bvKey)) ? (int)_Data [bvKey] : 0;
        }
    }
    /// <summary>
    /// represents a list of outstanding packIDs associated with the wheel
    /// </summary>
    public int[] pd
    {
        get {
            // Values of the nested map come out in the Hashtable's key enumeration order, which
            // has no set ordering. A new array is built on every access, and the result is null
            // when "pd" is absent.
            if (_Data.Contains (pdKey))
            {
                BetterList<int> pendingPackIds = new BetterList<int>();
                foreach(string key in ((Hashtable)_Data [pdKey]).Keys)
                {
                    DebugUtils.Log (key);
                    // Each value must unbox as int, or the cast throws.
                    pendingPackIds.Add((int)((Hashtable)_Data[pdKey])[key]);
                }
                return pendingPackIds.ToArray();
            }
            return null;
        }
    }
    private Hashtable _Data = new Hashtable();
    public string data {
        get {
            return _dataString;
        }
        set {
            _dataString = value;
            // A null or empty string resets _Data to an empty table, so the getters never touch a
            // null table.
            if(!string.IsNullOrEmpty(value))
            {
                _Data = _dataString.hashtableFromJson();
            } else {
                _Data = new Hashtable();
            }
        }
    }
    private string _dataString;
    public int sc;
    public int sentCount;
    public List<string> messages = null;
    const string bcKey    = "bc"; // recieved pack count
    const string bvKey    = "bv"; // sent pack count
    const string pdKey    = "pd"; // pending packs
    const string msgKey   = "wc"; // messages
    const string seqKey   = "sc"; // sequence number
    public WheelResponse() {}
    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
        if(json.Contains(seqKey))
        {
            sc = (int)json[seqKey];
        }
        if(json.Contains(bvKey))
        {
            sentCount = (int)json[bvKey];
        }
        if(json.Contains("wi"))
        {
            wi = (int)json["wi"];
        }
        if(json.Contains("rw"))
        {
            // Assigning through the property rebuilds _Data. An "rw" missing from the reply keeps
            // the previous data.
            data = (string)json["rw"];
        }
        if(json.Contains(msgKey))
        {
            messages = ((ArrayList)json[msgKey]).asList<string>();
        }
    }
}
