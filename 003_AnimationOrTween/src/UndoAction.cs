#pragma warning disable
using System.Collections;
using UnityEngine;
using System;

public class UndoAction : UnitEventAction
{
	/// <summary>
	/// Defaults to GameSettings.instance.likeCost, read when the action is constructed, not when it
	/// runs.
	/// </summary>
	public int turnCount = GameSettings.instance.likeCost;

    protected override void Invoke(BaseUnit unit)
    {
        // Runs once per selected unit, so with Both the undo is requested twice.
        GameController.Instance.UndoActions(turnCount);
    }

    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
		
        if(json.Contains("c"))
        {
            turnCount = (int)json["c"];
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
        base.ToJsonObject(json);

		json["c"] = turnCount;
    }
}
