/*
 * Holds a challenge's per-star stage rewards and turns a result into the gold and energy it newly
 * earns. AcceptChallengeRewards fills reward with the sum of the stages from the old star count up
 * to the new one, or zeroes it when the stars did not improve. FromJson and ToJsonObject read and
 * write the stage array under the key r.
 */
using System.Collections;
using UnityEngine;

public class ChallengeReward : JsonInterface
{
    public Reward[] rewards = new Reward[3];

	public Reward reward = new Reward();
    public class Reward : JsonInterface
    {
        public int gold;
        public int energy;

        public Reward()
        {
            gold = 0;
            energy = 0;
        }
        public Reward(int gold, int energy)
        {
            this.gold = gold;
            this.energy = energy;
        }

        public override void FromJson(Hashtable json)
        {
            if (json.Contains("c"))
            {
            	gold = (int) json["c"];
			}
            if (json.Contains("e"))
            {
                energy = (int) json["e"];
            }
        }

        public override void ToJsonObject(Hashtable json)
        {
            json["c"] = gold;
            json["e"] = energy;
        }
    }

	
	/// <summary>
	/// Puts into reward what a result newly earns: the stage rewards from the stars held before up to
	/// the stars now won (nothing when the result is not better).
	/// </summary>
	public void AcceptChallengeRewards(int previousStars, int stars)
	{
		if (stars > previousStars)
		{
			GetSumReward(previousStars, stars);
		}
		else
		{
			reward.gold = 0;
			reward.energy = 0;
		}
	}

	public void GetSumReward(int from, int to)
	{
		reward.gold = 0;
		reward.energy = 0;
		// Stage i pays for reaching star i + 1, so going from 1 to 3 stars adds rewards[1] and
		// rewards[2]; null stages are skipped.
		for(int i = from; i < to; i++)
		{
			if(rewards[i] != null)
			{
				reward.gold += rewards[i].gold;
				reward.energy += rewards[i].energy;
			}
		}
	}


    public override void FromJson(Hashtable json)
    {
        if (json.Contains("r"))
        {
            rewards = ((ArrayList) json["r"]).toArray<Reward>();
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["r"] = rewards;
    }
}
