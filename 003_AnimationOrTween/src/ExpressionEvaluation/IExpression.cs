/*
 * Holds source text in code, and Evaluate returns an untyped object result.
 */
namespace ExpressionEvaluation
{
	public interface IExpression
	{
		string code { get; set; }

		object Evaluate();
	}
}
