/*
 * Updates the HUD movement pointer for one team, stored under "t"; the team stays Team.NONE when
 * the JSON omits it.
 */
#pragma warning disable
using System.Collections;
using UnityEngine;
using System;

public class ShowHelthPointer : UnitEventAction
{
	public Team team = Team.NONE;

	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke (unit);

		if(HUD.Instance != null)
		{
			HUD.Instance.UpdateMovementPointerForTeam(team);
		}
	}

    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
		
        if(json.Contains("t"))
        {
			// The team is stored as an int and cast back to the enum.
			team = (Team)((int)json["t"]);
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
        base.ToJsonObject(json);

        json["t"] = team;
    }
}
