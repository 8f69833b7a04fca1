/*
 * Reads challenge rewards in three layers. ChallengesRewardsResponse takes the "rw" table,
 * ChallengeRewardFull reads one entry per challenge cached by ChallengesConfigCacheManager, and
 * ChallengeRewards fills up to three rewards. ToJsonObject writes nothing for both reward classes.
 */
using System.Collections;
using System.Collections.Generic;

public class ChallengeRewards : JsonInterface {
    public int id;

    /// <summary>
    /// There are three fixed slots, and a slot whose key is absent stays null.
    /// </summary>
    public ChallengeReward.Reward[] rewards = new ChallengeReward.Reward[ 3 ];

    /// <summary>
    /// Serialize data from json
    /// </summary>
    /// <param name="json">Json. See <see cref="JsonInterface"/></param>
    public override void FromJson( Hashtable json ) {
        // Slot i is read from key i+1, so rewards[0] comes from "1" and rewards[2] from "3".
        for ( int i = 0; i < rewards.Length; i++ ) {
            if ( json.Contains( ( i + 1 ).ToString() ) ) {
                rewards[i] = MiniJsonExtensions.toObject<ChallengeReward.Reward>( ( Hashtable ) json[( i + 1 ).ToString()] );
            }
        }
    }

    /// <summary>
    /// To the json object.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void ToJsonObject( Hashtable json ) { }
}

public class ChallengeRewardFull : JsonInterface {
    public List<ChallengeRewards> rewards = new List<ChallengeRewards>();

    public override void FromJson( Hashtable json ) {
        Challenge[] challenges = ChallengesConfigCacheManager.Instance.GetChallenges();
        foreach ( var challenge in challenges ) {
            // Only cached challenge uids are looked up, so other keys are ignored and list order
            // follows the cache.
            if ( json.Contains( challenge.uid.ToString() ) ) {
                this.rewards.Add( MiniJsonExtensions.toObject<ChallengeRewards>( ( Hashtable ) json[challenge.uid.ToString()] ) );
                // The nested table gives no id, so the uid is stamped onto the entry just added.
                this.rewards [ this.rewards.Count -1 ].id = challenge.uid;
            }
        }
    }

    /// <summary>
    /// To the json object.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void ToJsonObject( Hashtable json ) { }
}

public class ChallengesRewardsResponse : CommonResponse {
    public ChallengeRewardFull rewards;

    public override void FromJson( Hashtable json ) {
        base.FromJson( json );

        // Without "rw", rewards stays null.
        if ( json.Contains( "rw" ) ) {
            var ob = ( Hashtable ) json["rw"];
            this.rewards = MiniJsonExtensions.toObject<ChallengeRewardFull>( ob );
        }
    }
}
