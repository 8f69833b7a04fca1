/*
 * Stops the effect named effectName through the unit's EffectManager; the name is saved under the
 * "en" JSON key.
 */
#pragma warning disable
using System.Collections;
using UnityEngine;
using System;

public class StopEffect : UnitEventAction
{
	public string effectName;

	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke(unit);

		// Runs once for each unit that Execute selects by actionTarget.
		unit.EffectManager.StopEffect(effectName);
	}

	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);
		
		if(json.Contains("en"))
		{
			effectName = (string)json["en"];
		}
	}
	
	public override void ToJsonObject(Hashtable json)
	{
		base.ToJsonObject(json);
		
		json["en"] = effectName;
	}
}
