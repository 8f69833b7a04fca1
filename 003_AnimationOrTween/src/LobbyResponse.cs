/*
 * Maps lobby and setup replies onto fields, plus a mission-completion reply and its reward items.
 * LobbyResponse.FromJson reads optional keys after the base mapping, turns several 0/1 numbers
 * into flags and derives finished from ro. MissionsCompletedResponse turns its "rw" list into
 * MissionReward objects.
 */
using System.Collections;

public class LobbyResponse : CommonResponse
{
    public GameReference[] gs;
    public int g;
    /// <summary>
    /// Written only through ro and read only through finished.
    /// </summary>
    private bool _finished;
    public int st;
    public int s;
    public GameDetails d;
    public int z;
    public int tt;
    public bool bm;
    public bool rd;
    /// <summary>
    /// qm starts as true, so a reply without "qm" leaves it true, while the other flags default to
    /// false.
    /// </summary>
    public bool qm = true;
    public bool ta;

    public BlitzTimers wt_timers;

    /// <summary>
    /// Write-only: finished becomes true only when ro is 0, so ro 3 gives false.
    /// </summary>
    public int ro
    {
        set
        {
            _finished = value == 0;
        }
    }
    public bool finished
    {
        get
        {
            return _finished;
        }
    }

    // Read by their long names: whether the list is whole, and the setup reply's extras.
    public bool isComplexUpdate;
    public bool isChallenge;
    public string defender;
    public int state;
    public int serverId;
    public int grf;
    public int queued;
    public int team;
    public string background_asset;
    public string profile_asset;
    public string overlay_asset;

    // The games ("gs"), never null.
    public GameReference[] games { get { return gs ?? new GameReference[0]; } }

    public LobbyResponse()
    {
    }

    public LobbyResponse(Hashtable ht) : base(ht)
    {
    }

    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);

        if (json.Contains("gs"))
            gs = ((ArrayList)json["gs"]).toArray<GameReference>();

        if (json.Contains("g"))
            g = (int)json["g"];

        // "i" is a fallback for g, used only when g is still 0 after "g" is read. {"i":7} gives 7,
        // while {"g":5,"i":7} gives 5.
        if (json.Contains("i") && this.g == 0)
            g = (int)json["i"];

        if (json.Contains("ro"))
            ro = (int)json["ro"];

        if(json.Contains("st"))
            st = (int) json["st"]; 

        if(json.Contains("s")) 
            s = (int) json["s"]; 

        // "d" is a nested table passed to the GameDetails constructor.
        if(json.Contains("d")) 
            d = new GameDetails ((Hashtable) json["d"]);

        if (json.Contains("z")) 
            z = (int) json["z"];

        if(json.Contains("tt")) 
            tt = (int) json["tt"];

        if (json.Contains("team"))
            team = (int)json["team"];

        // Only the exact value 1 counts as true here and for rd, qm and ta, so 2 or -1 give false.
        if (json.Contains("bm"))
            bm = (int)json["bm"] == 1;

        if (json.Contains("wt"))
            wt_timers = ((Hashtable)json["wt"]).toObject<BlitzTimers>();

        if (json.Contains("rd"))
            rd = (int)json["rd"] == 1;

        if (json.Contains("qm"))
            qm = (int)json["qm"] == 1;

        if (json.Contains("ta"))
            ta = (int)json["ta"] == 1;

        if (json.Contains("isComplexUpdate"))
            isComplexUpdate = (bool)json["isComplexUpdate"];

        if (json.Contains("isChallenge"))
            isChallenge = (bool)json["isChallenge"];

        if (json.Contains("defender"))
            defender = (string)json["defender"];

        if (json.Contains("state"))
            state = (int)json["state"];

        if (json.Contains("serverId"))
            serverId = (int)json["serverId"];

        if (json.Contains("grf"))
            grf = (int)json["grf"];

        if (json.Contains("queued"))
            queued = (int)json["queued"];

        if (json.Contains("background_asset"))
            background_asset = (string)json["background_asset"];

        if (json.Contains("profile_asset"))
            profile_asset = (string)json["profile_asset"];

        if (json.Contains("overlay_asset"))
            overlay_asset = (string)json["overlay_asset"];
    }
}

public class MissionsCompletedResponse : CommonResponse
{
    public int bc;
    public int ex;
    /// <summary>
    /// Starts as an empty list, so rw is not null when the reply has no "rw" key; a present key
    /// replaces the list.
    /// </summary>
    public System.Collections.Generic.List<MissionReward> rw = new System.Collections.Generic.List<MissionReward>();

    public MissionsCompletedResponse()
    {
    }

    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);

        if (json.Contains ("bc")) //boosters count
            this.bc = (int) json ["bc"];

        if (json.Contains ("ex")) //experience
            ex = (int) json ["ex"]; 

        if (json.Contains ("rw"))
            rw = ((ArrayList)json ["rw"]).toList<MissionReward>(); 
    }
}

public class MissionReward : JsonInterface
{
    public int q;
    public string k;

    public MissionReward()
    {}

    /// <summary>
    /// Does not call the base mapping; absent keys leave q at 0 and k null.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        if (json.Contains("q"))
            q = (int)json["q"];

        if (json.Contains("k"))
            k = (string)json["k"];
    }

    public override void ToJsonObject(Hashtable json)
    {
    }
}
