/*
 * Puts the message on the HUD speech board, stored under "m"; it is skipped when the message is
 * null or empty or no HUD exists.
 */
#pragma warning disable
using System.Collections;
using UnityEngine;
using System;

public class ShowSpeech : UnitEventAction
{
	public string message;

	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke (unit);

		if(!String.IsNullOrEmpty(message) && HUD.Instance != null)
		{
			HUD.Instance.ShowSpeechBoard(message);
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
