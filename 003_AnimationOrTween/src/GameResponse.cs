/*
 * Maps one game reply, a Hashtable decoded from JSON, onto public fields and properties, and
 * derives card, reward and trophy views from them. FromJson runs the base mapping first, then
 * copies only the keys present in the table, so reading a second table into the same object keeps
 * the values that table does not mention. The card getters resolve op_cards and pp_cards through
 * ExtraCardsConfig. The reward getters read the PlayerReward held in _pr and fall back to empty
 * objects when it or its parts are missing. trophyDetails builds its list once and keeps it until
 * pr is set again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameResponse : CommonResponse
{
    /// <summary>
    /// Key read by totalCupReward inside the "overall" table of the reward's m JSON.
    /// </summary>
    private const string CardsFromPacksDTKey = "dt";

    private string _gd;
    public string gd
    {
        get
        {
            return _gd;
        }
        set
        {
            _gd = value;
        }
    }

    private int _ts;
    public int ts
    {
        get
        {
            return _ts;
        }
        set
        {
            _ts = value;
        }
    }

    public int pt_power;
    public int op_power;

    public string ps_spawn_ids;
    public string os_spawn_ids;
    public int g;

    private int _ct;
    public int ct
    {
        get
        {
            return _ct;
        }
        set
        {
            _ct = value;
        }
    }

    public CardProfile[] op_cards;

    private string tdData = null;
    public string td
    {
        get
        {
            return tdData;
        }
        set
        {
            tdData = value;
        }
    }

    private string _ph;
    public string ph
    {
        get
        {
            return _ph;
        }
        set
        {
            _ph = value;
        }
    }

    private string _oh;
    public string oh
    {
        get
        {
            return _oh;
        }
        set
        {
            _oh = value;
        }
    }

    public CardProfile[] pp_cards;

    public PlayerToken[] pk_tokens;
    public PlayerToken[] ok_tokens;

    public int gm;
    public int gp;

    public int tm;

    private bool _allowIconAndTileDrops;
    public bool ic_missedGametrackForDbggCards
    {
        get
        {
            return _allowIconAndTileDrops;
        }
        set
        {
            _allowIconAndTileDrops = value;
        }
    }

    public BlitzTimers wt_timers;

    public int dl_deck;
    public int dv_overall;
    public int go;

    public int mn;
    public int i;
    public int gb_pitchTextureUid;

    public int ug; // guest trophies

    public int ut; // user trophies

    public int eg; // guest exp

    public int et; // user exp

    public GameActionData[] As;

    /// <summary>
    /// Looks up each opponent card profile by SKU to find its extra-card config, then fetches the
    /// Card by that config's uid; a new array is built on every read. op_cards must be set first,
    /// since a null array makes the foreach throw.
    /// </summary>
    public Card[] op_cds
    {
        get
        {
            List<Card> result = new List<Card>();
            foreach (CardProfile profile in op_cards)
            {
                ExtraCardConfig extraCardConfig = ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(profile.sku);
                result.Add(ExtraCardsConfig.Instance.GetCardByUID(extraCardConfig.uid));
            }
            return result.ToArray();
        }
    }

    /// <summary>
    /// Uses the same two-step lookup as op_cds, over pp_cards; it is also rebuilt on every read and
    /// needs pp_cards set.
    /// </summary>
    public Card[] pp_cds
    {
        get
        {

            List<Card> result = new List<Card>();
            foreach (CardProfile profile in pp_cards)
            {
                ExtraCardConfig extraCardConfig = ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(profile.sku);
                result.Add(ExtraCardsConfig.Instance.GetCardByUID(extraCardConfig.uid));
            }
            return result.ToArray();
        }
    }                                            

    /// <summary>
    /// Holds the reward that the reward getters below read; FromJson fills it from the "pr" key.
    /// </summary>
    private PlayerReward _pr;
    public PlayerReward pr
    {
        set
        {
            _pr = value;
            // Clearing the cache makes the next trophyDetails read rebuild its list from the new
            // reward.
            _trophyDetails = null;

        }
        get
        {
            // When no reward is held, each read returns a fresh PlayerReward, so changes made to
            // that object are not kept.
            return _pr != null ? _pr : new PlayerReward();
        }
    }
    
    public int totalCupReward
    {
        get
        {
            // The reward's m field is itself a JSON string and is parsed on every read. Its
            // "overall" entry must be present, because indexing a null result throws. The value
            // under "dt" must be a boxed int for the cast.
            if (_pr != null && !string.IsNullOrEmpty(_pr.m))
            {
                Hashtable myData = (Hashtable)_pr.m.hashtableFromJson()["overall"];
                return (int)myData[CardsFromPacksDTKey];
            }
            return 0;
        }
    }

    public int daily_lootbox_count
    {
        get
        {
            // Returns 0 when either the reward or its dl part is missing, and otherwise returns
            // the c count of dl.
            return _pr != null && _pr.dl != null ? _pr.dl.c : 0;
        }
    }

    public ArrayList ppCardsArray
    {
       get
       {
            // Returns a new empty list when the reward or its playerPoints is absent, so items
            // added to it are not stored anywhere.
            return _pr != null && _pr.playerPoints != null ? _pr.playerPoints : new ArrayList();
       }
    }

    public ArrayList opCardsArray
    {
       get
       {
            return _pr != null && _pr.opponentPoints != null ? _pr.opponentPoints : new ArrayList();
       }
    }

    /// <summary>
    /// This getter and expReward follow the same pattern: each returns a new default object when
    /// the reward or its part is missing.
    /// </summary>
    public RewardElo eloReward
    {
       get
       {
            return _pr != null && _pr.rewardElo != null ? _pr.rewardElo : new RewardElo();
       }
    }

    public RewardExpirience expReward
    {
       get
       {
           return _pr != null && _pr.rewardExperience != null ? _pr.rewardExperience : new RewardExpirience();
       }
    }

    private TrophyDetails[] _trophyDetails;
    public TrophyDetails[] trophyDetails
    {
       get
       {
       		// Built on first read and then cached. Each awards key is looked up as a trophy id,
       		// and ids the controller does not return are skipped. Each kept trophy gets the key's
       		// value as its source and a count of 1. For example, awards {"a":"x","b":"y"} with
       		// only "a" known yields one entry with source "x" and count 1.
       		if (_trophyDetails == null)
	        {
	            var details = new BetterList<TrophyDetails>(); 
				if (_pr != null && _pr.awards != null)
				{
					foreach(string id in ((IDictionary)_pr.awards).Keys)
	                {
	                    TrophyDetails detail = UserController.Instance.GetTrophyById(id);
	                    if(detail != null)
	                    {
	                    	// The award value must be a string for this cast.
	                    	detail.source = (string)_pr.awards[id];
	                    	detail.count = 1;
	                        details.Add(detail);
	                    }
	                }
	            }
	            _trophyDetails = details.ToArray() ?? new TrophyDetails[0];
	        }
	        return _trophyDetails;
       }
    }

    // Read by their long names: the player's side, the match's timing and the per-game counters the
    // turn submit sends back.
    public bool isFirstPlayer;
    public int myTeamId;
    public int opponentTeamId;
    public int turnTime;
    public int winner;
    public int state;
    public GameState gameState;
    public string effects;
    public int playerPerGame;
    public int playerPerTurn;
    public int opponentPerGame;
    public int opponentPerTurn;
    public int order;
    public Hashtable context;
    // The match's settings, read by their long names (absent ones keep their defaults).
    public int version;
    public int MinimumHealth;
    public int topLimitHealth;
    public int bottomLimitHealth;
    public int actionNum;
    public int allowedExtraCardPerTurn;
    public int maxUseCount;
    public int extraCardsTime;
    public int roundsCountToUseExtraCards;
    public int cardsPerRound;
    public int configuration_PowerCardsCount;
    public int currentTurnIndex;
    public int gameMode;
    public int gameTime;
    public int player2GameTimeLeft;
    public int timerValue;
    public int submitCounter;
    public int usedCardCount;
    public int opponentUsedCards;
    public int initDeck2;
    public int lastGameTime;
    public bool IsSender;
    public bool hasFlag;
    public bool isInvertPlayers;
    public bool isInvertedMirror;
    /// <summary>
    /// lastMove starts as a new LastMove, so timerShift reads as 0 without a null check; FromJson
    /// never sets it.
    /// </summary>
    public LastMove lastMove = new LastMove();

    public class LastMove { public int timerShift; }

    public GameResponse()
	{
    }

	/// <summary>
	/// Passes the table to CommonResponse's constructor; the parameterless constructor leaves every
	/// field at its default.
	/// </summary>
	public GameResponse(Hashtable ht) : base(ht)
	{
	}

	/// <summary>
	/// Base fields are read first, and every key below is optional. Numbers must arrive as boxed
	/// ints and flags as boxed bools, because any other boxed type makes the unboxing cast throw
	/// InvalidCastException.
	/// </summary>
	public override void FromJson (Hashtable json)
	{
        base.FromJson(json);

        if (json.Contains ("gd"))
            gd = (string)json ["gd"];

        if (json.Contains ("ts"))
            ts = (int)json ["ts"];

        if (json.Contains ("ct"))
            ct = (int)json ["ct"];

		if (json.Contains ("td"))
			tdData = (string)json ["td"];

        if (json.Contains ("ph"))
            ph = (string)json["ph"];

        if (json.Contains ("oh"))
            oh = (string)json["oh"];

        if (json.Contains("ic"))
            ic_missedGametrackForDbggCards = (bool)json["ic"];

        if (json.Contains ("pt"))
            pt_power = (int)json ["pt"];

        if (json.Contains ("ot"))
            op_power = (int) json ["ot"];

        if (json.Contains ("ps"))
            ps_spawn_ids = (string) json ["ps"];

        if (json.Contains ("os"))
            os_spawn_ids = (string) json ["os"];

        // Key "y" fills i, and key "i" further down fills g.
        if (json.Contains ("y"))
            i = (int)json ["y"];

        // "pr" holds a JSON string inside the reply, so it is decoded a second time and then
        // mapped to a PlayerReward.
        if (json.Contains("pr"))
            _pr = (MiniJSON.jsonDecode((string)json["pr"]) as Hashtable).toObject<PlayerReward>();


        if (json.Contains ("gb")) //pitch texture uid
            this.gb_pitchTextureUid = (int) json ["gb"];

        if (json.Contains ("ug"))
			ug = (int) json ["ug"];

        if (json.Contains ("ut"))
        	ut = (int) json ["ut"];

        if (json.Contains ("eg"))
        	eg = (int) json ["eg"];

        if (json.Contains ("et"))
        	et = (int) json ["et"];

        // The card profile, token and action lists arrive as ArrayLists and are turned into typed
        // arrays by toArray.
        if (json.Contains ("op"))
            op_cards = ((ArrayList)json["op"]).toArray<CardProfile>();

        if (json.Contains ("gp"))
            gp = (int) json ["gp"];

        if (json.Contains ("pp"))
            pp_cards = ((ArrayList)json["pp"]).toArray<CardProfile>();

        if (json.Contains ("pk"))
            pk_tokens = ((ArrayList)json["pk"]).toArray<PlayerToken>();

        if (json.Contains ("ok"))
            ok_tokens = ((ArrayList)json["ok"]).toArray<PlayerToken>();

        if (json.Contains ("gm"))
            gm = (int) json ["gm"];

        if (json.Contains ("go"))
            go = (int) json ["go"];

        if (json.Contains ("tm"))
            tm = (int) json ["tm"];

        // "wt" holds a nested table that is mapped to BlitzTimers.
        if (json.Contains ("wt"))
            wt_timers = ((Hashtable)json ["wt"]).toObject<BlitzTimers>();

        if (json.Contains("dl"))
            dl_deck = (int)json["dl"];

        if (json.Contains("dv"))
            dv_overall = (int)json["dv"];

        if (json.Contains("as")) 
            As = ((ArrayList)json["as"]).toArray<GameActionData>();

		if (json.Contains("mn"))
           mn = (int)json["mn"];

        if (json.Contains("i"))
            g = (int)json["i"];

        if (json.Contains("isFirstPlayer"))
            isFirstPlayer = (bool)json["isFirstPlayer"];
        if (json.Contains("isInvertedMirror"))
            isInvertedMirror = (bool)json["isInvertedMirror"];
        if (json.Contains("myTeamId"))
            myTeamId = (int)json["myTeamId"];
        if (json.Contains("opponentTeamId"))
            opponentTeamId = (int)json["opponentTeamId"];
        if (json.Contains("turnTime"))
            turnTime = (int)json["turnTime"];
        if (json.Contains("winner"))
            winner = (int)json["winner"];
        if (json.Contains("state"))
            state = (int)json["state"];
        // The stored number is cast to GameState; C# accepts any int here, including values with
        // no named member.
        if (json.Contains("gameState"))
            gameState = (GameState)(int)json["gameState"];
        if (json.Contains("effects"))
            effects = (string)json["effects"];
        if (json.Contains("playerPerGame"))
            playerPerGame = (int)json["playerPerGame"];
        if (json.Contains("playerPerTurn"))
            playerPerTurn = (int)json["playerPerTurn"];
        if (json.Contains("opponentPerGame"))
            opponentPerGame = (int)json["opponentPerGame"];
        if (json.Contains("opponentPerTurn"))
            opponentPerTurn = (int)json["opponentPerTurn"];
        if (json.Contains("order"))
            order = (int)json["order"];
        // Unlike the other reads, as yields null instead of throwing when the value is not a
        // Hashtable.
        if (json.Contains("context"))
            context = json["context"] as Hashtable;
        // From here on ReadInt passes the current value as its fallback, so an absent key keeps
        // that value. On a fresh object gameTime stays 0, and after an earlier reply it keeps that
        // reply's value.
        version = ReadInt(json, "version", version);
        MinimumHealth = ReadInt(json, "MinimumHealth", MinimumHealth);
        topLimitHealth = ReadInt(json, "topLimitHealth", topLimitHealth);
        bottomLimitHealth = ReadInt(json, "bottomLimitHealth", bottomLimitHealth);
        actionNum = ReadInt(json, "actionNum", actionNum);
        allowedExtraCardPerTurn = ReadInt(json, "allowedExtraCardPerTurn", allowedExtraCardPerTurn);
        maxUseCount = ReadInt(json, "maxUseCount", maxUseCount);
        extraCardsTime = ReadInt(json, "extraCardsTime", extraCardsTime);
        roundsCountToUseExtraCards = ReadInt(json, "roundsCountToUseExtraCards", roundsCountToUseExtraCards);
        cardsPerRound = ReadInt(json, "cardsPerRound", cardsPerRound);
        configuration_PowerCardsCount = ReadInt(json, "configuration_PowerCardsCount", configuration_PowerCardsCount);
        currentTurnIndex = ReadInt(json, "currentTurnIndex", currentTurnIndex);
        gameMode = ReadInt(json, "gameMode", gameMode);
        gameTime = ReadInt(json, "gameTime", gameTime);
        player2GameTimeLeft = ReadInt(json, "player2GameTimeLeft", player2GameTimeLeft);
        timerValue = ReadInt(json, "timerValue", timerValue);
        submitCounter = ReadInt(json, "submitCounter", submitCounter);
        usedCardCount = ReadInt(json, "usedCardCount", usedCardCount);
        opponentUsedCards = ReadInt(json, "opponentUsedCards", opponentUsedCards);
        initDeck2 = ReadInt(json, "initDeck2", initDeck2);
        lastGameTime = ReadInt(json, "lastGameTime", lastGameTime);
        // Runs after all keys are read and turns a pitch texture uid of -1 into int.MaxValue,
        // 2147483647; every other value, including 0, is kept.
        if (gb_pitchTextureUid == -1)
            gb_pitchTextureUid = int.MaxValue;
	}

    /// <summary>
    /// Returns the boxed int under key, or current when the key is absent; a present value that is
    /// not an int throws on the cast.
    /// </summary>
    static int ReadInt(Hashtable json, string key, int current)
    {
        return json.Contains(key) ? (int)json[key] : current;
    }

    /// <summary>
    /// Scans the player's pk_tokens for a key equal to cardId. Returns false when no tokens were
    /// received; ok_tokens are not checked.
    /// </summary>
    public bool isCardDrop(string cardId)
    {
        if (pk_tokens == null)
        {
            return false;
        }

        foreach(var token in pk_tokens)
        {
            if (token.key == cardId)
            {
                return true;
            }
        }

        return false;
    }
}
