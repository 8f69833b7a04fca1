/*
 * Tests the expression evaluator used by victory conditions, ability targeting and tutorial
 * scripts. Code is parsed once, then evaluated many times against variables, definitions and
 * functions set afterwards. Lookups can fall through to a second evaluator.
 */
using ExpressionEvaluation;
using Xunit;

namespace Game.Tests
{
	// The expression language of victory conditions, ability targets and tutorial scripts.
	public class ExpressionEvalTests
	{
		/// <summary>
		/// Parse runs before any Eval or Evaluate call, and malformed code throws FormatException
		/// here.
		/// </summary>
		static ExpressionEval Eval(string code)
		{
			ExpressionEval eval = new ExpressionEval(code);
			eval.Parse();
			return eval;
		}

		[Fact]
		public void DefaultVictoryConditionFollowsItsVariables()
		{
			ExpressionEval eval = Eval("(ALL_ENEMIES_DEAD) || (ALL_ENEMY_VICTORY_UNITS_DESTROYED)");
			eval.SetVariable("ALL_ENEMIES_DEAD", false);
			eval.SetVariable("ALL_ENEMY_VICTORY_UNITS_DESTROYED", false);
			Assert.False(eval.Eval());
			eval.SetVariable("ALL_ENEMY_VICTORY_UNITS_DESTROYED", true);
			Assert.True(eval.Eval());
			// GetReturnValue gives back the true that the preceding Eval produced.
			Assert.True(eval.GetReturnValue());
		}

		/// <summary>
		/// 10 - 4 - 3 = 3 shows left-to-right grouping, and 7 / 2 + 7 % 2 = 3 + 1 shows integer
		/// division.
		/// </summary>
		[Theory]
		[InlineData("1 + 2 * 3", 7)]
		[InlineData("(1 + 2) * 3", 9)]
		[InlineData("10 - 4 - 3", 3)]
		[InlineData("7 / 2 + 7 % 2", 4)]
		[InlineData("-2 * -3", 6)]
		public void ArithmeticKeepsPrecedenceAndIntegers(string code, int expected)
		{
			Assert.Equal(expected, Eval(code).Evaluate());
		}

		/// <summary>
		/// With ACTIONS_LEFT 2, LOADED false and CARD_UID 302, only the second case fails, because
		/// 2 &gt;= 3 is false and LOADED is false.
		/// </summary>
		[Theory]
		[InlineData("ACTIONS_LEFT > 1 && !LOADED", true)]
		[InlineData("ACTIONS_LEFT >= 3 || LOADED", false)]
		[InlineData("CARD_UID == 302 && ACTIONS_LEFT != 0", true)]
		[InlineData("!(ACTIONS_LEFT < 2) == true", true)]
		public void ComparisonsAndBooleansReadVariables(string code, bool expected)
		{
			ExpressionEval eval = Eval(code);
			eval.SetVariable("ACTIONS_LEFT", 2);
			eval.SetVariable("LOADED", false);
			eval.SetVariable("CARD_UID", 302);
			Assert.Equal(expected, eval.Eval());
		}

		[Fact]
		public void FunctionsAndFallbackVariablesAreUsed()
		{
			ExpressionEval game = Eval("true");
			game.SetVariable("MESSAGE_SEEN", true);
			ExpressionEval eval = Eval("MAX(DISTANCE, 2) == 3 && MESSAGE_SEEN && IsNear");
			// MESSAGE_SEEN is set only on game, so it is found through this fallback.
			eval.fallback = game;
			eval.SetVariable("DISTANCE", 3);
			eval.SetFunction("MAX", args => System.Math.Max((int)args[0], (int)args[1]));
			// IsNear appears in the code without parentheses; unknown names read as false, so it
			// resolves through this registered function.
			eval.SetFunction("IsNear", args => true);
			Assert.True(eval.Eval());
		}

		[Fact]
		public void UnknownNamesAreFalseAndMentionedVariablesAreReported()
		{
			ExpressionEval eval = Eval("MESSAGE_ID == 3 || NOT_SET");
			// Neither name is set, so MESSAGE_ID == 3 and NOT_SET are both false, yet IsVarOnEval
			// still reports MESSAGE_ID as mentioned in the code.
			Assert.False(eval.Eval());
			Assert.True(eval.IsVarOnEval("MESSAGE_ID"));
			Assert.False(eval.IsVarOnEval("LOADED"));
			eval.SetDefinition("MESSAGE_ID", 3);
			Assert.True(eval.Eval());
		}

		[Fact]
		public void CommandChangesSetVariablesAndMalformedCodeIsRejected()
		{
			ExpressionEval eval = Eval("COUNTER");
			eval.SetVariable("COUNTER", 4);
			Assert.Equal(4, eval.getVariableAsInt("COUNTER"));
			// An unclosed parenthesis and an unknown symbol are both rejected at parse time.
			Assert.Throws<System.FormatException>(() => Eval("(1 + 2"));
			Assert.Throws<System.FormatException>(() => Eval("1 + # 2"));
		}
	}
}
