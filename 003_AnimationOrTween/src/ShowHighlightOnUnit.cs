/*
 * Gives the unit a constant highlight whose color is looked up by tileState, adding a
 * HighlightableObject component when the unit has none.
 */
#pragma warning disable
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ShowHighlightOnUnit : UnitEventAction
{
	public string tileState = "SuperPower";
	/// <summary>
	/// Only "Power" and "SuperPower" are keys; any other tileState throws KeyNotFoundException when
	/// Invoke runs.
	/// </summary>
	private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>
																{
																	{"Power", new Color32(70, 133, 195, 255)},
																	{"SuperPower", new Color32(112,248,243,255)}
																};

	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke (unit);

		HighlightableObject highlighter = unit.gameObject.GetComponent<HighlightableObject>();
		
		if(highlighter == null)
		{
			unit.gameObject.AddComponent<HighlightableObject>().ConstantOn(colors[tileState]);
		}
		else
		{
			// An existing highlighter has its occluder turned off first; a newly added one skips
			// this step.
			highlighter.OccluderOff();
			highlighter.ConstantOn(colors[tileState]);
		}
	}
	
    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);

		if(json.Contains("ts"))
		{
			tileState = (string)json["ts"];
		}
    }

    public override void  ToJsonObject(Hashtable json)
    {
        base.ToJsonObject(json);
		
        json["ts"] = tileState;
    }
}
