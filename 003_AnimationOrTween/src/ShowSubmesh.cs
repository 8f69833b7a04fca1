/*
 * Passes subName with a true flag to the unit's AddEffect; the name is saved and loaded under the
 * "sn" JSON key, with no null check.
 */
#pragma warning disable
using System.Collections;
using UnityEngine;
using System;

public class ShowSubmesh : UnitEventAction
{
    public string subName;

    protected override void Invoke(BaseUnit unit)
    {
        base.Invoke(unit);

        unit.AddEffect(subName, true);
    }

    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);

		if(json.Contains("sn"))
		{
            subName = (string)json["sn"];
		}
    }

    public override void ToJsonObject(Hashtable json)
    {
        base.ToJsonObject(json);

        json["sn"] = subName;
    }
}
