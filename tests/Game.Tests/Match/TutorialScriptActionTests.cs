using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Rules the tutorial and mission scripts rest on: the scripted unit actions set and increment the
	// match's expression variables (victory conditions read them), and only in tutorial and challenge
	// games. The match is tutorial 100 from Resources/Cache, without a scene.
	public class TutorialScriptActionTests : IDisposable
	{
		readonly Play play = new Play();
		readonly GameController controller;

		public TutorialScriptActionTests()
		{
			Play.LoadCaches();
			GameController.gameMode = GameMode.Tutorial;
			GameController.MapUID = 100;
			controller = new GameObject("GameController").AddComponent<GameController>();
		}

		public void Dispose()
		{
			play.Dispose();
			GameController.gameMode = GameMode.None;
		}

		static ExpressionVariable Variable(string name, ExpressionVariable.Type type, string value)
		{
			ExpressionVariable variable = new ExpressionVariable();
			variable.name = name;
			variable.type = type;
			variable.value = value;
			return variable;
		}

		[Theory]
		[InlineData(GameMode.Tutorial, 5, true)]
		[InlineData(GameMode.HotSeat, 1, null)]
		public void ScriptSetsAndIncrementsMatchVariablesInTutorialsOnly(GameMode mode, int keys, object gateOpen)
		{
			ExpressionEvaluation.ExpressionEval eval = controller.gameData2.gameEval;
			eval.SetVariable("KEYS", 1);
			GameController.gameMode = mode;

			SetCustomVariables set = new SetCustomVariables();
			set.variables = new ExpressionVariable[] { Variable("KEYS", ExpressionVariable.Type.INT, "2"), Variable("GATE_OPEN", ExpressionVariable.Type.BOOL, "true") };
			set.Execute(null, null);
			IncrementCustomVariables increment = new IncrementCustomVariables();
			increment.expressionVariables = new ExpressionVariable[] { Variable("KEYS", ExpressionVariable.Type.INT, "3") };
			increment.Execute(null, null);

			Assert.Equal(keys, eval.getVariableAsInt("KEYS"));
			Assert.Equal(gateOpen, eval.GetVariable("GATE_OPEN"));
		}
	}
}
