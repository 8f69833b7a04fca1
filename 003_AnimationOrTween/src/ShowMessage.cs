/*
 * Shows a tutorial message through GameController by packing id, text, duration and color into a
 * TutorialMessage; a null or empty message shows nothing.
 */
#pragma warning disable
using System.Collections;
using UnityEngine;
using System;

public class ShowMessage : UnitEventAction
{
	public int id;
	public float duration;
	public string message;
	public string color;

    protected override void Invoke(BaseUnit unit)
    {
        base.Invoke(unit);

		if(!String.IsNullOrEmpty(message))
		{
			TutorialMessage msg = new TutorialMessage();
			msg.index = id;
			msg.messageText = message;
			msg.duration = duration;
			msg.color = color;

			GameController.Instance.ShowTutorialMessage(msg);
		}
    }

    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);

        if(json.Contains("id"))
        {
            id = (int)json["id"];
        }

        if(json.Contains("d"))
        {
            // Duration goes through GetFloat, while id is unboxed straight to int, so id must be
            // stored as an int.
            duration = json.GetFloat("d");
        }

        if(json.Contains("m"))
        {
            message = (string)json["m"];
        }

        if(json.Contains("t"))
        {
            color = (string)json["t"];
        }
    }

    /// <summary>
    /// All four fields are always written, including a null message or color.
    /// </summary>
    public override void ToJsonObject(Hashtable json)
    {
        base.ToJsonObject(json);

        json["id"] = id;
        json["d"] = duration;
        json["m"] = message;
        json["t"] = color;
    }
}
