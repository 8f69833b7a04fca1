/*
 * Unit event action that, in Challenge or Tutorial mode, adds each INT expression variable's value
 * to the current value of the variable with the same name in the game evaluator. Each change is
 * wrapped in a SetCustomVariable command that the GameController performs, and the command's
 * update callback writes the value back through the evaluator's SetVariable.
 */
using System.Collections;

public class IncrementCustomVariables : UnitEventAction
{


	
	public ExpressionVariable[] expressionVariables;
	
	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke(unit);
		if (expressionVariables != null && expressionVariables.Length > 0)
		{
			for (int i = 0; i < expressionVariables.Length; i++)
			{		
				ExpressionVariable expressionVariable = expressionVariables[i];
				// Variables of other types, and every variable outside these two modes, are
				// skipped without any message.
				if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
				{
					if (expressionVariable.type == ExpressionVariable.Type.INT)
					{
						ExpressionEvaluation.ExpressionEval expEval = GameController.Instance.gameData2.gameEval;
						SetCustomVariable setVariable = new SetCustomVariable();
						setVariable.key = expressionVariable.name;
						setVariable.oldValue = expEval.getVariableAsInt(expressionVariable.name);
						// Example: a stored value of 3 and a variable value of 2 give newValue 5,
						// while oldValue stays 3.
						setVariable.newValue = System.Convert.ToInt32(setVariable.oldValue) + System.Convert.ToInt32(expressionVariable.GetValue());
						setVariable.SetOnUpdatedCallback(expEval.SetVariable);
                        GameController.Instance.PerformCommand(setVariable);
					}
				}
			}
		}
	}

	public override void FromJson(System.Collections.Hashtable json)
	{
		base.FromJson(json);

		if (json.Contains("v")) { expressionVariables = ((System.Collections.ArrayList)json["v"]).toArray<ExpressionVariable>(); }
	}

	public override void ToJsonObject(System.Collections.Hashtable json)
	{
		base.ToJsonObject(json);

		json["v"] = expressionVariables;
	}

}
