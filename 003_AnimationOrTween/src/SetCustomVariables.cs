/*
 * Sets expression variables when the action runs. In Challenge or Tutorial mode, each configured
 * variable becomes a SetCustomVariable command that GameController performs, with the evaluator's
 * current value recorded as the old value.
 */
#pragma warning disable
using System.Collections;
using UnityEngine;
using System;

public class SetCustomVariables : UnitEventAction
{
	public ExpressionVariable[] variables;

	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke (unit);

		if(variables != null && variables.Length > 0)
		{
			for(int i = 0; i < variables.Length; i++)
			{
				ExpressionVariable variable = variables[i];

				// The mode check sits inside the loop, so in any other mode every variable is
				// skipped and nothing changes.
				if(GameController.gameMode == GameMode.Challenge ||
				    GameController.gameMode == GameMode.Tutorial)
				{
					ExpressionEvaluation.ExpressionEval expressionEval = GameController.Instance.gameData2.gameEval;

					SetCustomVariable command = new SetCustomVariable();
					command.key = variable.name;
					// The value the variable has when the command is queued is what undo restores.
					command.oldValue = expressionEval.GetVariable(variable.name);
					command.newValue = variable.GetValue();
					// The evaluator's LogForValue is handed to the command as its update callback.
					command.SetOnUpdatedCallback(new Callback<string, object>(expressionEval.LogForValue));
					
					GameController.Instance.PerformCommand(command);
				}
			}
		}
	}
	
	public override void FromJson(Hashtable json)
	{
        base.FromJson(json);

		if(json.Contains("v"))
		{
			// The "v" entry is cast to an ArrayList and turned into an ExpressionVariable array.
			variables = MiniJsonExtensions.toArray<ExpressionVariable>((ArrayList)json["v"]);
		}
    }

    public override void ToJsonObject(Hashtable json)
    {
        base.ToJsonObject(json);

		json["v"] = variables;
    }
}
