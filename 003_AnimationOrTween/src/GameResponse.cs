using GardenoNetworkingTools;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using P31RestKit;

/// <summary>
/// Reads one game-state reply. Every key is optional: an absent key leaves the field at its default
/// or at whatever an earlier read set, so one instance can be refilled.
/// </summary>
public class GameResponse : CommonResponse
{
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
    /// Built fresh on every read, so cache the result if it is used in a loop. Throws if op_cards
    /// was never filled, because there is no null check.
    /// </summary>
    public Card[] op_cds
    {
        get
        {
            List<Card> result = new List<Card>();
            // Each old card id goes through the extra-card config to find its current uid before
            // the lookup.
            foreach (CardProfile profile in op_cards)
            {
                ExtraCardConfig extraCardConfig = ExtraCardsConfig.Instance.GetUidExtraConfigFromOldUid(profile.c);
                result.Add(ExtraCardsConfig.Instance.GetCardByUID(extraCardConfig.uid));
            }
            return result.ToArray();
        }
    }

    /// <summary>
    /// Same conversion as op_cds, applied to pp_cards, with the same cost and the same failure when
    /// pp_cards is null.
    /// </summary>
    public Card[] pp_cds
    {
        get
        {

            List<Card> result = new List<Card>();
            foreach (CardProfile profile in pp_cards)
            {
                ExtraCardConfig extraCardConfig = ExtraCardsConfig.Instance.GetUidExtraConfigFromOldUid(profile.c);
                result.Add(ExtraCardsConfig.Instance.GetCardByUID(extraCardConfig.uid));
            }
            return result.ToArray();
        }
    }                                            

    /// <summary>
    /// Setting a new reward clears the cached trophy list, so trophyDetails is rebuilt from the new
    /// reward.
    /// </summary>
    private PlayerReward _pr;
    public PlayerReward pr
    {
        set
        {
            _pr = value;
            _trophyDetails = null;

        }
        get
        {
            // Never returns null. When no reward was sent, each read gives a new empty
            // PlayerReward, so changes made to it are not kept.
            return _pr != null ? _pr : new PlayerReward();
        }
    }
    
    /// <summary>
    /// Reads the "dt" value under "overall" inside the reward's JSON string. The result is 0 when
    /// there is no reward or the string is empty.
    /// </summary>
    public int totalCupReward
    {
        get
        {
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
            return _pr != null && _pr.dl != null ? _pr.dl.c : 0;
        }
    }

    public ArrayList ppCardsArray
    {
       get
       {
            return _pr != null && _pr.pp != null ? _pr.pp : new ArrayList();
       }
    }

    public ArrayList opCardsArray
    {
       get
       {
            return _pr != null && _pr.op != null ? _pr.op : new ArrayList();
       }
    }

    public RewardElo eloReward
    {
       get
       {
            return _pr != null && _pr.e != null ? _pr.e : new RewardElo();
       }
    }

    public RewardExpirience expReward
    {
       get
       {
           return _pr != null && _pr.x != null ? _pr.x : new RewardExpirience();
       }
    }

    private TrophyDetails[] _trophyDetails;
    /// <summary>
    /// Built once and cached until pr is set. Every trophy found gets count 1 and, as its source,
    /// the value stored in the reward under the same id.
    /// </summary>
    public TrophyDetails[] trophyDetails
    {
       get
       {
       		if (_trophyDetails == null)
	        {
	            var details = new BetterList<TrophyDetails>(); 
				if (_pr != null && _pr.tr != null)
				{
					foreach(string id in ((IDictionary)_pr.tr).Keys)
	                {
	                    TrophyDetails detail = UserController.Instance.GetTrophyById(id);
	                    // Ids that UserController cannot resolve are skipped, so the array can be
	                    // shorter than the reward's trophy list.
	                    if(detail != null)
	                    {
	                    	detail.source = (string)_pr.tr[id];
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

    public GameResponse()
	{
    }

	public GameResponse(Hashtable ht) : base(ht)
	{
	}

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

        if (json.Contains ("y"))
            i = (int)json ["y"];

        // This assigns the backing field directly, so the cached trophy list is not cleared. Read
        // trophyDetails only after FromJson has run.
        if (json.Contains("pr"))
            _pr = (MiniJSON.jsonDecode((string)json["pr"]) as Hashtable).toObject<PlayerReward>();


        // -1 is remapped to int.MaxValue at the end of this method.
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

        // The key "i" fills g, and the key "y" fills i.
        if (json.Contains("i"))
            g = (int)json["i"];

        // This runs after every key has been read, so a -1 coming from this reply or left from an
        // earlier one always ends as int.MaxValue.
        if (gb_pitchTextureUid == -1)
            gb_pitchTextureUid = int.MaxValue;
	}

    /// <summary>
    /// True only when one of the pk_tokens has card id c equal to cardId. Returns false when there
    /// are no tokens.
    /// </summary>
    public bool isCardDrop(string cardId)
    {
        if (pk_tokens == null)
        {
            return false;
        }

        foreach(var token in pk_tokens)
        {
            if (token.c == cardId)
            {
                return true;
            }
        }

        return false;
    }
}
