// The expression evaluator that abilities, tiles, unit events and victory conditions use (written from its callers).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ExpressionEvaluation
{
	public delegate object ExpressionFunction(object[] args);

	/// <summary>
	/// Evaluates expressions such as "(ALL_ENEMIES_DEAD) || (ACTIONS_LEFT &lt; 2 &amp;&amp; !LOADED)".
	/// Literals: integers, decimals, true/false, 'text' or "text". Operators by falling priority:
	/// unary ! and -; * / %; + -; &lt; &lt;= &gt; &gt;=; == !=; &amp;&amp;; ||; and parentheses. A name is a
	/// variable; a name not set here is looked up in the fallback evaluator, then called as a function
	/// without arguments; otherwise it is null (false, 0). name(a, b) calls a registered function.
	/// </summary>
	public class ExpressionEval : IExpression
	{
		/// <summary>
		/// Never null, because the code setter turns null into an empty string.
		/// </summary>
		private string expressionCode = string.Empty;
		/// <summary>
		/// The parsed expression as nested closures; null means not parsed yet, and Evaluate and
		/// IsVarOnEval parse on demand.
		/// </summary>
		private Func<object> root;
		/// <summary>
		/// Bare names the parsed expression reads (function calls are not included); ParsePrimary
		/// fills it and IsVarOnEval reads it.
		/// </summary>
		private HashSet<string> names = new HashSet<string>();
		private Dictionary<string, object> variables = new Dictionary<string, object>();
		private Dictionary<string, ExpressionFunction> functions = new Dictionary<string, ExpressionFunction>();
		/// <summary>
		/// Stored by each Evaluate so GetReturnValue can answer without evaluating again.
		/// </summary>
		private bool returnValue;

		/// <summary>
		/// Consulted for names that this evaluator does not set (e.g. the game's own variables).
		/// </summary>
		public ExpressionEval fallback;

		public ExpressionEval() { }

		public ExpressionEval(string code)
		{
			this.code = code;
		}

		public string code
		{
			get { return expressionCode; }
			// New code drops the parsed tree so the next Evaluate parses the new text; variables
			// and functions stay as they are.
			set { expressionCode = value ?? string.Empty; root = null; }
		}

		public void Parse()
		{
			// Cleared first so names read by earlier code do not linger.
			names.Clear();
			int position = 0;
			List<string> tokens = Tokenize(expressionCode);
			// Empty or whitespace-only code yields null, which counts as false; otherwise parsing
			// starts at the lowest priority (||) and descends.
			root = tokens.Count == 0 ? (() => null) : ParseOr(tokens, ref position);
			// Leftover tokens throw: for "A B" parsing stops after A, and B would otherwise be
			// ignored.
			if (position < tokens.Count)
				throw new FormatException("Unexpected '" + tokens[position] + "' in expression: " + expressionCode);
		}

		/// <summary>
		/// Parses the code again and evaluates it, so GetReturnValue reflects the current variables.
		/// </summary>
		public void RefreshExpression()
		{
			// Parses unconditionally, so names is rebuilt too, then stores the new bool for
			// GetReturnValue.
			Parse();
			Evaluate();
		}

		public object Evaluate()
		{
			if (root == null)
				Parse();
			// The closures read variables and call functions now, not at parse time, so the same
			// tree follows later SetVariable calls.
			object value = root();
			returnValue = ToBool(value);
			return value;
		}

		public bool Eval()
		{
			return ToBool(Evaluate());
		}

		/// <summary>
		/// The result of the last evaluation, as a bool.
		/// </summary>
		public bool GetReturnValue()
		{
			return returnValue;
		}

		public void SetVariable(string name, object value)
		{
			// A value set here hides the same name in the fallback.
			variables[name] = value;
		}

		public void SetDefinition(string name, object value)
		{
			// Definitions and variables share one dictionary, so either call replaces the other's
			// value.
			variables[name] = value;
		}

		public void SetFunction(string name, ExpressionFunction function)
		{
			functions[name] = function;
		}

		public bool HasFunction(string name)
		{
			return functions.ContainsKey(name);
		}

		public object GetVariable(string name)
		{
			object value;
			if (variables.TryGetValue(name, out value))
				return value;
			// Recurses through the fallback's own fallback, so a lookup can walk several
			// evaluators; null when none has the name.
			return fallback != null ? fallback.GetVariable(name) : null;
		}

		public int getVariableAsInt(string name)
		{
			return ToInt(GetVariable(name));
		}

		/// <summary>
		/// True when the expression reads the named variable.
		/// </summary>
		public bool IsVarOnEval(string name)
		{
			// Parsing is what fills names, so an unparsed evaluator is parsed first.
			if (root == null)
				Parse();
			return names.Contains(name);
		}

		/// <summary>
		/// Sets a variable from a command's change (name, value) and logs it.
		/// </summary>
		public void LogForValue(string name, object value)
		{
			DebugUtils.Log("Expression variable " + name + " = " + value);
			SetVariable(name, value);
		}

		#region Values

		public static bool ToBool(object value)
		{
			if (value == null)
				return false;
			if (value is bool)
				return (bool)value;
			if (value is string)
			{
				bool result;
				// Text "false" gives false and "True" gives true; any other text is true unless
				// empty.
				return bool.TryParse((string)value, out result) ? result : ((string)value).Length > 0;
			}
			if (IsNumber(value))
				return Convert.ToDouble(value) != 0;
			// Any other object, such as a unit or tile, counts as true.
			return true;
		}

		public static int ToInt(object value)
		{
			if (value == null)
				return 0;
			if (value is bool)
				return (bool)value ? 1 : 0;
			if (value is string)
			{
				int result;
				// Text that is not an integer, such as "2.5" or "abc", gives 0.
				return int.TryParse((string)value, out result) ? result : 0;
			}
			// Doubles round to the nearest integer, halves to even (2.5 gives 2); an object that
			// is not IConvertible throws InvalidCastException.
			return Convert.ToInt32(value);
		}

		static bool IsNumber(object value)
		{
			return value is int || value is long || value is float || value is double || value is short || value is byte || value is decimal;
		}

		static double ToDouble(object value)
		{
			if (value is string)
			{
				double result;
				// Invariant culture makes "1.5" read the same on every device locale; unparsable
				// text is 0.
				return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
			}
			return value is bool ? ((bool)value ? 1 : 0) : (value == null ? 0 : Convert.ToDouble(value));
		}

		static bool AreEqual(object a, object b)
		{
			if (a == null && b == null)
				return true;
			// A number on either side makes both doubles: 2 == "2" is true, and true == 1 is true
			// because true becomes 1.
			if (IsNumber(a) || IsNumber(b))
				return ToDouble(a) == ToDouble(b);
			if (a is bool || b is bool)
				return ToBool(a) == ToBool(b);
			// Otherwise Equals decides: text compares by content, and null against a value is
			// false.
			return a != null && a.Equals(b);
		}

		static object Arithmetic(string op, object a, object b)
		{
			// + with text on either side joins: "a" + 1 gives "a1"; other operators turn text into
			// numbers.
			if (op == "+" && (a is string || b is string))
				return Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);
			// Anything that is not float or double (int, bool, null, text) takes the integer path.
			bool integers = !(a is float || a is double || b is float || b is double);
			if (integers)
			{
				// Values are truncated to whole numbers, so "2.9" counts as 2; 7 / 2 gives 3, -7 %
				// 2 gives -1, and / or % by 0 throws DivideByZeroException.
				long x = (long)ToDouble(a), y = (long)ToDouble(b);
				switch (op)
				{
					case "+": return (int)(x + y);
					case "-": return (int)(x - y);
					case "*": return (int)(x * y);
					case "/": return (int)(x / y);
					default: return (int)(x % y);
				}
			}
			// With a float or double operand, 7 / 2.0 gives 3.5, and dividing by zero gives
			// infinity or NaN rather than throwing.
			double p = ToDouble(a), q = ToDouble(b);
			switch (op)
			{
				case "+": return p + q;
				case "-": return p - q;
				case "*": return p * q;
				case "/": return p / q;
				default: return p % q;
			}
		}

		#endregion

		#region Parsing

		static List<string> Tokenize(string text)
		{
			List<string> tokens = new List<string>();
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				if (char.IsWhiteSpace(c)) { i++; continue; }
				int start = i;
				// A number starts with a digit, or with a dot followed by a digit (".5"); any
				// further dots are kept in the token.
				if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
				{
					while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.')) i++;
				}
				else if (char.IsLetter(c) || c == '_')
				{
					while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.')) i++;
				}
				else if (c == '\'' || c == '"')
				{
					// Skips the opening quote; the token keeps both quotes for ParsePrimary to
					// strip, and there are no escapes, so text ends at the next quote of the same
					// kind.
					i++;
					while (i < text.Length && text[i] != c) i++;
					if (i >= text.Length)
						throw new FormatException("Unterminated text in expression: " + text);
					i++;
				}
				else if (i + 1 < text.Length && Array.IndexOf(new[] { "&&", "||", "==", "!=", "<=", ">=" }, text.Substring(i, 2)) >= 0)
				{
					// Two-character operators are matched before single characters, so "<=" stays
					// one token instead of "<" followed by an unexpected "=".
					i += 2;
				}
				else if ("()!<>+-*/%,".IndexOf(c) >= 0)
				{
					i++;
				}
				else
				{
					// For example a lone '=' or '&' stops tokenizing with this exception.
					throw new FormatException("Unexpected '" + c + "' in expression: " + text);
				}
				tokens.Add(text.Substring(start, i - start));
			}
			return tokens;
		}

		static bool Accept(List<string> tokens, ref int position, string token)
		{
			if (position < tokens.Count && tokens[position] == token)
			{
				position++;
				return true;
			}
			return false;
		}

		static void Expect(List<string> tokens, ref int position, string token)
		{
			if (!Accept(tokens, ref position, token))
				throw new FormatException("Expected '" + token + "' in expression");
		}

		Func<object> ParseOr(List<string> tokens, ref int position)
		{
			Func<object> left = ParseAnd(tokens, ref position);
			while (Accept(tokens, ref position, "||"))
			{
				// a and b are new per iteration, so each closure captures the tree built so far,
				// not the reassigned left: "A || B || C" becomes (A || B) || C, and B is skipped
				// once A is true.
				Func<object> a = left, b = ParseAnd(tokens, ref position);
				left = () => ToBool(a()) || ToBool(b());
			}
			return left;
		}

		Func<object> ParseAnd(List<string> tokens, ref int position)
		{
			Func<object> left = ParseEquality(tokens, ref position);
			while (Accept(tokens, ref position, "&&"))
			{
				Func<object> a = left, b = ParseEquality(tokens, ref position);
				// The right side is skipped when the left is false, so functions there only run
				// when needed.
				left = () => ToBool(a()) && ToBool(b());
			}
			return left;
		}

		Func<object> ParseEquality(List<string> tokens, ref int position)
		{
			Func<object> left = ParseComparison(tokens, ref position);
			while (position < tokens.Count && (tokens[position] == "==" || tokens[position] == "!="))
			{
				// Left-associative: "1 == 1 == true" compares the bool from "1 == 1" with true,
				// giving true.
				bool equal = tokens[position++] == "==";
				Func<object> a = left, b = ParseComparison(tokens, ref position);
				left = () => AreEqual(a(), b()) == equal;
			}
			return left;
		}

		Func<object> ParseComparison(List<string> tokens, ref int position)
		{
			Func<object> left = ParseSum(tokens, ref position);
			while (position < tokens.Count && (tokens[position] == "<" || tokens[position] == ">" || tokens[position] == "<=" || tokens[position] == ">="))
			{
				string op = tokens[position++];
				Func<object> a = left, b = ParseSum(tokens, ref position);
				left = () => {
					// Both sides become doubles: "3" < 10 is true, and non-numeric text counts as
					// 0.
					double x = ToDouble(a()), y = ToDouble(b());
					return op == "<" ? x < y : op == ">" ? x > y : op == "<=" ? x <= y : x >= y;
				};
			}
			return left;
		}

		Func<object> ParseSum(List<string> tokens, ref int position)
		{
			Func<object> left = ParseProduct(tokens, ref position);
			while (position < tokens.Count && (tokens[position] == "+" || tokens[position] == "-"))
			{
				string op = tokens[position++];
				Func<object> a = left, b = ParseProduct(tokens, ref position);
				left = () => Arithmetic(op, a(), b());
			}
			return left;
		}

		Func<object> ParseProduct(List<string> tokens, ref int position)
		{
			Func<object> left = ParseUnary(tokens, ref position);
			while (position < tokens.Count && (tokens[position] == "*" || tokens[position] == "/" || tokens[position] == "%"))
			{
				string op = tokens[position++];
				Func<object> a = left, b = ParseUnary(tokens, ref position);
				left = () => Arithmetic(op, a(), b());
			}
			return left;
		}

		Func<object> ParseUnary(List<string> tokens, ref int position)
		{
			if (Accept(tokens, ref position, "!"))
			{
				Func<object> operand = ParseUnary(tokens, ref position);
				return () => !ToBool(operand());
			}
			if (Accept(tokens, ref position, "-"))
			{
				Func<object> operand = ParseUnary(tokens, ref position);
				// Negation is 0 minus the operand, so -2 stays an int and -2.5 a double; recursion
				// lets "- -2" give 2.
				return () => Arithmetic("-", 0, operand());
			}
			return ParsePrimary(tokens, ref position);
		}

		Func<object> ParsePrimary(List<string> tokens, ref int position)
		{
			if (position >= tokens.Count)
				throw new FormatException("Unexpected end of expression: " + expressionCode);
			string token = tokens[position++];
			if (token == "(")
			{
				Func<object> inner = ParseOr(tokens, ref position);
				Expect(tokens, ref position, ")");
				return inner;
			}
			// Tokenize only makes non-empty tokens, so token[0] exists here.
			if (char.IsDigit(token[0]) || token[0] == '.')
			{
				// A dot makes the literal a double (1.0 is a double, 1 an int); it is parsed once,
				// when the expression is parsed.
				object number = token.IndexOf('.') >= 0
					? (object)double.Parse(token, CultureInfo.InvariantCulture)
					: int.Parse(token, CultureInfo.InvariantCulture);
				return () => number;
			}
			if (token[0] == '\'' || token[0] == '"')
			{
				string text = token.Substring(1, token.Length - 2);
				return () => text;
			}
			// Only lowercase true and false are literals; any other spelling is a name.
			if (token == "true" || token == "false")
			{
				bool flag = token == "true";
				return () => flag;
			}
			// A name directly followed by "(" is a call, and "f()" has no arguments.
			if (Accept(tokens, ref position, "("))
			{
				List<Func<object>> arguments = new List<Func<object>>();
				if (!Accept(tokens, ref position, ")"))
				{
					do
					{
						arguments.Add(ParseOr(tokens, ref position));
					}
					while (Accept(tokens, ref position, ","));
					Expect(tokens, ref position, ")");
				}
				// Arguments are evaluated left to right on each run; an unregistered name fails
				// only when the call runs, not at parse time.
				return () => Call(token, arguments.ConvertAll(argument => argument()).ToArray());
			}
			names.Add(token);
			return () => ReadName(token);
		}

		object ReadName(string name)
		{
			object value;
			if (variables.TryGetValue(name, out value))
				return value;
			// Only the fallback's own dictionary is checked, so a name held only further down the
			// fallback chain is not found here, unlike in GetVariable.
			if (fallback != null && fallback.variables.ContainsKey(name))
				return fallback.GetVariable(name);
			// A bare name that matches a registered function calls it without arguments, so
			// "IsEnemy" and "IsEnemy()" give the same value; an unknown name gives null.
			return functions.ContainsKey(name) ? functions[name](new object[0]) : null;
		}

		object Call(string name, object[] arguments)
		{
			ExpressionFunction function;
			if (!functions.TryGetValue(name, out function))
				throw new MissingMethodException("Unknown function '" + name + "' in expression: " + expressionCode);
			return function(arguments);
		}

		#endregion
	}
}
