using System.Collections;
using System.Collections.Generic;

public class Bonus {
    public string name;
    public int value;
}

public class Level {
    public int level;
    public int threshold;
}


/// <summary>
/// Experience part of a reward; nextLevels holds the raw thresholds of the levels that follow the
/// current one.
/// </summary>
public class RewardExpirience : JsonInterface {

    public int experience;
    public int delta;
    public int level;
    public ArrayList nextLevels;
    /// <summary>
    /// Initializes a new instance of the <see cref="RewardExpirience"/> class.
    /// </summary>
    public RewardExpirience() {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RewardExpirience"/> class.
    /// </summary>
    /// <param name="data">Data.</param>
    public RewardExpirience( Hashtable data ) : base( data ) { }

    /// <summary>
    /// Froms the json.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void FromJson( Hashtable json ) {
        if ( json.Contains( "ex" ) ) {
            this.experience = ( int ) json["ex"];
        }

        if ( json.Contains( "dt" ) ) {
            this.delta = ( int ) json["dt"];
        }

        if ( json.Contains( "ul" ) ) {
            this.level = ( int ) json["ul"];
        }

        if (json.Contains("nl")) {
            this.nextLevels = json["nl"] as ArrayList;
        }
    }

    /// <summary>
    /// To the json object.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void ToJsonObject( Hashtable json ) { }


    /// <summary>
    /// Pairs each threshold with a level counted up from the current one. For example, level 4 with
    /// thresholds [100, 250] gives (4, 100) and (5, 250). An absent list gives an empty result.
    /// </summary>
    public List<Level> GetLevels() {
        ArrayList lvlsTemp = nextLevels;
        BetterList<Level> lvls = new BetterList<Level>();
        int i = 0;
        if (lvlsTemp != null) {
            // Each element is unboxed to int, so a non-int element throws InvalidCastException.
            foreach (int jlvl in lvlsTemp ) {
                lvls.Add( new Level() { level = level + i, threshold = jlvl } );
                i++;
            }
        }
        // The null fallback covers ToArray returning null when nothing was added.
        var result = new List<Level>( lvls.ToArray() ?? new Level[0]);
        return result;
    }
}

public class RewardElo : JsonInterface {

    public int points;
    public int delta;
    public int rank;
    /// <summary>
    /// Defaults to true when "lr" is absent; only the value 1 counts as true.
    /// </summary>
    public bool lastResult = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="RewardElo"/> class.
    /// </summary>
    public RewardElo() {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RewardElo"/> class.
    /// </summary>
    /// <param name="data">Data.</param>
    public RewardElo( Hashtable data )
        : base( data ) {
    }

    /// <summary>
    /// Froms the json.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void FromJson( Hashtable json ) {
        if ( json.Contains( "eo" ) ) {
            this.points = ( int ) json["eo"];
        }

        if ( json.Contains( "dt" ) ) {
            this.delta = ( int ) json["dt"];
        }

        if ( json.Contains( "rk" ) ) {
            this.rank = ( int ) json["rk"];
        }

        if ( json.Contains( "lr" ) ) {
            this.lastResult = ( ( int ) json["lr"] == 1 );
        }
    }

    /// <summary>
    /// To the json object.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void ToJsonObject( Hashtable json ) { }
}

public class RewardBalance : JsonInterface {

    public int balance;
    
    public RewardBalance() {
    }

    public RewardBalance( Hashtable data ) : base( data ) {
    }

    /// <summary>
    /// Froms the json.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void FromJson( Hashtable json ) {
        if ( json.Contains( "bc" ) ) {
            this.balance = ( int )json["bc"];
        }
    }

    /// <summary>
    /// To the json object.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void ToJsonObject( Hashtable json ) { }
}

/// <summary>
/// Per-player match reward; every section is optional and stays at its default when its key is
/// absent.
/// </summary>
public class PlayerReward : JsonInterface {
    public string name;
    public RewardBalance rewardBalance;
    public RewardExpirience rewardExperience;
    public System.Collections.Hashtable awards;
    public System.Collections.ArrayList playerPoints;
    public System.Collections.ArrayList opponentPoints;
    public RewardElo rewardElo;
    /// <summary>
    /// Starts empty so ToBonuses works without "bs", but an explicit null under "bs" would make it
    /// null.
    /// </summary>
    public System.Collections.Hashtable bonuses = new System.Collections.Hashtable();
    // The match summary as a JSON string ("m", its "overall" entry) and the daily loot box ("dl").
    public string m;
    public DailyLootbox dl;

    public class DailyLootbox : JsonInterface {
        public int c;
        public override void FromJson( Hashtable json ) {
            if ( json.Contains( "c" ) ) {
                this.c = ( int ) json["c"];
            }
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PlayerReward"/> class.
    /// </summary>
    public PlayerReward() {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PlayerReward"/> class.
    /// </summary>
    /// <param name="data">Data.</param>
    public PlayerReward( Hashtable data ) : base( data ) { }


    /// <summary>
    /// Froms the json.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void FromJson( Hashtable json ) {
        if ( json.Contains( "rw" ) ) {
            this.rewardBalance = MiniJsonExtensions.toObject<RewardBalance>( ( Hashtable ) json["rw"] );
        }

        if (json.Contains("pp")) {
            this.playerPoints = (System.Collections.ArrayList) json["pp"];
        }

        if (json.Contains("op")) {
            this.opponentPoints = (System.Collections.ArrayList) json["op"];
        }
        

        if (json.Contains("eo")) {
            this.rewardElo = MiniJsonExtensions.toObject<RewardElo>((Hashtable) json["eo"]);
        }
        
        if ( json.Contains( "a" ) ) {
            this.awards = ( Hashtable ) json["a"];
        }
        if (json.Contains("ex")) {
            this.rewardExperience = MiniJsonExtensions.toObject<RewardExpirience>((Hashtable) json["ex"]);
        }

        if (json.Contains("bs")) {
            // A non-table value under "bs" throws InvalidCastException here.
            this.bonuses = (Hashtable) json["bs"];
        }

        if (json.Contains("m")) {
            this.m = (string) json["m"];
        }

        if (json.Contains("dl")) {
            this.dl = MiniJsonExtensions.toObject<DailyLootbox>((Hashtable) json["dl"]);
        }


    }

    /// <summary>
    /// To the json object.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void ToJsonObject( Hashtable json ) { }

    /// <summary>
    /// Tos the bonuses.
    /// </summary>
    public List<Bonus> ToBonuses() {
        Hashtable hashTemp = bonuses;
        BetterList<Bonus> reward = new BetterList<Bonus>();
        // Each key must be a string and each value a boxed int, or the loop throws; the order
        // follows the hashtable and is not fixed.
        foreach (string key in hashTemp.Keys) {
            reward.Add(new Bonus() { name = key.ToString(), value = (int)hashTemp[key] });
        }
        // The null fallback yields an empty list when there are no bonuses.
        var result = new List<Bonus>( reward.ToArray() ?? new Bonus[0]);
        return result;
    }
}
