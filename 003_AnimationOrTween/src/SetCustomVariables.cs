#pragma warning disable
using System.Collections;
using UnityEngine;
using System;

public class SetCustomVariables : UnitEventAction
{
	public ExpressionVariable[] variables;

	protected override void Execute(BaseUnit unit)
	{
		base.Execute (unit);

		if(variables != null && variables.Length > 0)
		{
			for(int i = 0; i < variables.Length; i++)
			{
				ExpressionVariable variable = variables[i];

				// Commands are only queued in Challenge or Tutorial mode; in any other mode each
				// variable is skipped.
				if(GameController.gameMode == GameMode.Challenge ||
				    GameController.gameMode == GameMode.Tutorial)
				{
					ExpressionEvaluation.ExpressionEval expressionEval = GameController.Instance.gameData2.expressionEval;

					SetCustomVariable command = new SetCustomVariable();
					command.varName = variable.varName;
					// Asks the evaluator whether this variable is evaluated when the command is
					// queued rather than later.
					command.evalWhenAddToQueue = expressionEval.IsVarOnEval(variable.varName);
					command.propertyName = variable.GetVariable();
					// The result is reported back through the evaluator's LogForValue.
					command.SetReturnHandler(new Callback<string, object>(expressionEval.LogForValue));
					
					GameController.Instance.AddCommand(command);
				}
			}
		}
	}
	
	public override void FromJson(Hashtable json)
	{
        base.FromJson(json);

		// Without "v", variables keeps its previous value, so a null or empty array queues
		// nothing.
		if(json.Contains("v"))
		{
			variables = MiniJsonExtensions.toArray<ExpressionVariable>((ArrayList)json["v"]);
		}
    }

    public override void ToJsonObject(Hashtable json)
    {
        base.ToJsonObject(json);

		json["v"] = variables;
    }
}
