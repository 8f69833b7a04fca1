using System;
using System.Collections.Generic;
using System.Reflection;
using ExpressionEvaluation;

/// <summary>
/// Joins ExpressionEval to the game. An expression sees its context as the variables TILE, SELF,
/// TARGET, PARENT and DISTANCE, and every AECache check as a function of that context, so
/// "IsEnemy &amp;&amp; !IsSelfDead" or "IsEnemy() || DISTANCE &lt; 2" test the current target. Unit event
/// expressions also see SOURCE_* and TARGET_* values and, through the fallback, the game's own
/// variables (LOADED, ACTIONS_LEFT, custom variables).
/// </summary>
public static class ExpressionEvalUtils
{
	public const string TILE = "TILE", SELF = "SELF", TARGET = "TARGET", PARENT = "PARENT", DISTANCE = "DISTANCE";

	private static List<MethodInfo> checks;

	/// <summary>
	/// Registers the AECache checks as functions of the evaluator's context.
	/// </summary>
	public static void SetAbstractClassInstance(ExpressionEval eval)
	{
		if (eval == null)
			return;
		if (checks == null)
		{
			checks = new List<MethodInfo>();
			foreach (MethodInfo method in typeof(AECache).GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (method.ReturnType == typeof(bool) && method.GetParameters().Length == 5)
					checks.Add(method);
			}
		}
		if (checks.Count == 0 || eval.HasFunction(checks[0].Name))
			return;
		foreach (MethodInfo method in checks)
		{
			MethodInfo check = method;
			eval.SetFunction(check.Name, arguments => check.Invoke(null, new object[] {
				eval.GetVariable(TILE) as Tile,
				eval.GetVariable(SELF) as BaseUnit,
				eval.GetVariable(TARGET) as BaseUnit,
				eval.GetVariable(PARENT) as BaseUnit,
				ExpressionEval.ToInt(eval.GetVariable(DISTANCE)) }));
		}
	}

	/// <summary>
	/// The unit under test is the target, seen from its owner, on the unit's own tile.
	/// </summary>
	public static void SetVariable(ExpressionEval eval, BaseUnit unit, BaseUnit owner)
	{
		eval.SetVariable(TILE, unit != null ? unit.GetTile() : null);
		eval.SetVariable(SELF, owner);
		eval.SetVariable(TARGET, unit);
		eval.SetVariable(PARENT, null);
	}

	/// <summary>
	/// The unit that set off a trigger ability.
	/// </summary>
	public static void SetParent(ExpressionEval eval, BaseUnit unit, BaseUnit trigger)
	{
		eval.SetVariable(PARENT, trigger);
	}

	public static void SetTileVariable(ExpressionEval eval, Tile tile, BaseUnit owner, int range)
	{
		eval.SetVariable(TILE, tile);
		eval.SetVariable(SELF, owner);
		eval.SetVariable(TARGET, null);
		eval.SetVariable(PARENT, null);
		eval.SetVariable(DISTANCE, range);
	}

	/// <summary>
	/// Makes the checks available and clears the context before a series of evaluations.
	/// </summary>
	public static void Prepare(ExpressionEval eval)
	{
		SetAbstractClassInstance(eval);
		SetTileVariable(eval, null, null, 0);
	}

	public static bool Evaluate(ExpressionEval eval, Tile tile, BaseUnit unit, int distance)
	{
		SetTileVariable(eval, tile, unit, distance);
		return eval.Eval();
	}

	public static bool EvaluateUnit(ExpressionEval eval, BaseUnit unit, BaseUnit owner)
	{
		SetVariable(eval, unit, owner);
		return eval.Eval();
	}

	/// <summary>
	/// For unit event expressions: the checks, and the game's variables as the fallback.
	/// </summary>
	public static void SetExpressionEvalFunction(ExpressionEval eval)
	{
		SetAbstractClassInstance(eval);
		GameController controller = GameController.Instance;
		eval.fallback = controller != null && controller.gameData2 != null ? controller.gameData2.gameEval : null;
	}

	/// <summary>
	/// The unit an event comes from: its saved state (SOURCE_UID, SOURCE_IS_DEAD) and the unit as SELF.
	/// </summary>
	public static void SetSourceUnitDefineFunction(ExpressionEval eval, HexGridItemData stat, BaseUnit unit, int distance)
	{
		eval.SetVariable("SOURCE_UID", stat != null ? stat.UID : 0);
		eval.SetVariable("SOURCE_IS_DEAD", stat != null && stat.currentHealth <= 0 && !stat.immortal);
		eval.SetVariable(SELF, unit);
		eval.SetVariable(DISTANCE, distance);
	}

	/// <summary>
	/// The unit an event is about, seen from the source unit: TARGET, its tile, and TARGET_HEALTH,
	/// TARGET_IS_ALIVE, TARGET_IS_ENEMY, TARGET_IDENTIFIER.
	/// </summary>
	public static void SetTargetUnitDefineFunction(ExpressionEval eval, BaseUnit target, BaseUnit source)
	{
		eval.SetVariable(TARGET, target);
		eval.SetVariable(TILE, target != null ? target.GetTile() : null);
		eval.SetVariable("TARGET_HEALTH", target != null ? target.CurrentHealth : 0);
		eval.SetVariable("TARGET_IS_ALIVE", target != null && target.IsAlive);
		eval.SetVariable("TARGET_IS_ENEMY", target != null && source != null && target.IsEnemy(source));
		eval.SetVariable("TARGET_IDENTIFIER", target != null ? target.identifier : string.Empty);
	}
}
