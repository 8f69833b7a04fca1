/*
 * Unit event action that deactivates the HUD movement point for teamType if a HUD exists; teamType
 * is Team.NONE until JSON supplies "t".
 */
using System;
using System.Collections;
using UnityEngine;
public class HideHelthPointer : UnitEventAction
{

	public Team teamType = Team.NONE;
	
	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.DeactivateMvmntPointForTeam(teamType);
		}
	}
	
	
	public override void FromJson(System.Collections.Hashtable json)
	{
		base.FromJson(json);
		
		// The stored value must unbox as an int before it is cast to Team, so "t" is expected to
		// hold the enum's numeric value.
		if (json.Contains("t")) { teamType = (Team)(int)json["t"]; }
	}
	
	public override void ToJsonObject(System.Collections.Hashtable json)
	{
		base.ToJsonObject(json);

		json["t"] = teamType;
	}
}
