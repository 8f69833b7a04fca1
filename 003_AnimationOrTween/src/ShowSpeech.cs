#pragma warning disable
using System.Collections;
using UnityEngine;
using System;

public class ShowSpeech : UnitEventAction
{
	public string message;

	protected override void Execute(BaseUnit unit)
	{
		base.Execute (unit);

		// Skipped when the message is empty or no HUD exists.
		if(!String.IsNullOrEmpty(message) && HUD.Instance != null)
		{
			HUD.Instance.ShowHelp(message);
		}
	}

	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);

		if(json.Contains("m"))
		{
			message = (string)json["m"];
		}
	}
	
	public override void ToJsonObject(Hashtable json)
	{
		base.ToJsonObject(json);
		
		json["m"] = message;
	}
}
