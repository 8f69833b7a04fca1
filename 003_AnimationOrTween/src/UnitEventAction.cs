#pragma warning disable
using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// Base for scripted unit actions; subclasses override Invoke(BaseUnit) and extend
/// FromJson/ToJsonObject, calling base so the "at" key is kept.
/// </summary>
public class UnitEventAction : JsonInterface
{
	public ActionTarget actionTarget;

	protected BaseUnit actionUnit;
	protected BaseUnit targetUnit;

	public void Execute(BaseUnit actionUnit, BaseUnit targetUnit)
	{
		this.actionUnit = actionUnit;
		this.targetUnit = targetUnit;
		
		// With Both, the acting unit runs first, then the target; a null unit is passed through
		// unchecked.
		if(actionTarget == ActionTarget.Both || actionTarget == ActionTarget.Action)
		{
			Invoke(actionUnit);
		}

		if(actionTarget == ActionTarget.Both || actionTarget == ActionTarget.Target)
		{
			Invoke(targetUnit);
		}

		// Cleared so the fields only hold units while one Execute call is in progress.
		this.actionUnit = null;
		this.targetUnit = null;
	}

	protected virtual void Invoke(BaseUnit unit)
	{

	}

	public override void FromJson(Hashtable json)
	{
		if(json.Contains("at"))
		{
			actionTarget = (ActionTarget)((int)json["at"]);
		}
	}

	public override void ToJsonObject(Hashtable json)
	{
		// "jt" stores the runtime type name so the concrete subclass can be picked when loading.
		json["jt"] = GetType().ToString();
		json["at"] = actionTarget;
	}
}
