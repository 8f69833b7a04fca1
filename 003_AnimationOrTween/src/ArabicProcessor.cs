using System.Collections.Generic;
using System.Text;
using ArabicSupport;

/// <summary>
/// Shapes Arabic text for a left-to-right renderer: each letter takes its isolated, final, initial
/// or medial presentation form from its neighbours (ArabicTable gives the isolated form, the others
/// follow it), lam-alef pairs become one ligature, and the Arabic runs are put in display order.
/// Digits are shown as Arabic-Indic digits when the game settings ask for it (read by update).
/// </summary>
public static class ArabicProcessor
{
	// Letters that join only to the letter before them (isolated and final forms only); hamza joins to none.
	const string rightJoining = "\u0621\u0622\u0623\u0624\u0625\u0627\u0629\u062F\u0630\u0631\u0632\u0648\u0649\u0698";
	// Lam + alef variants: isolated ligature (the final form is the next code point).
	static readonly Dictionary<char, char> lamAlef = new Dictionary<char, char> {
		{ '\u0622', '\uFEF5' }, { '\u0623', '\uFEF7' }, { '\u0625', '\uFEF9' }, { '\u0627', '\uFEFB' } };
	static bool arabicDigits;

	public static bool containsArabic(string text)
	{
		foreach (char c in text)
			if (IsLetter(c)) return true;
		return false;
	}

	/// <summary>Reads the digit setting for the next Process calls.</summary>
	public static void update()
	{
		arabicDigits = GameSettings.instance != null && GameSettings.instance.IsRightToLeft();
	}

	public static string Process(string text)
	{
		StringBuilder shaped = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (!IsLetter(c))
			{
				shaped.Append(arabicDigits && c >= '0' && c <= '9' ? (char)('\u0660' + c - '0') : c);
				continue;
			}
			bool joinsBefore = i > 0 && IsLetter(text[i - 1]) && JoinsAfter(text[i - 1]);
			char next = i + 1 < text.Length ? text[i + 1] : '\0';
			if (c == '\u0644' && lamAlef.ContainsKey(next))
			{
				shaped.Append((char)(lamAlef[next] + (joinsBefore ? 1 : 0)));
				i++;
				continue;
			}
			bool joinsNext = JoinsAfter(c) && IsLetter(next);
			// Hamza never joins and has the isolated form only.
			int form = c == '\u0621' ? 0 : joinsBefore ? (joinsNext ? 3 : 1) : (joinsNext ? 2 : 0);
			shaped.Append((char)(ArabicTable.Instance.Lookup(c) + form));
		}
		return DisplayOrder(shaped.ToString());
	}

	// Right-to-left line: the runs are laid out from the end, and the characters inside an Arabic
	// run are reversed; runs of Latin letters and digits keep their own order.
	static string DisplayOrder(string text)
	{
		List<string> runs = new List<string>();
		StringBuilder run = new StringBuilder();
		bool runIsLatin = false;
		foreach (char c in text)
		{
			bool latin = char.IsDigit(c) || (char.IsLetter(c) && !IsShaped(c));
			if (run.Length > 0 && latin != runIsLatin)
			{
				runs.Add(runIsLatin ? run.ToString() : StringHelper.ReverseCharacters(run.ToString()));
				run.Length = 0;
			}
			runIsLatin = latin;
			run.Append(c);
		}
		if (run.Length > 0) runs.Add(runIsLatin ? run.ToString() : StringHelper.ReverseCharacters(run.ToString()));
		runs.Reverse();
		return string.Concat(runs.ToArray());
	}

	static bool IsLetter(char c)
	{
		return ArabicTable.Instance.Lookup(c) != c;
	}

	static bool JoinsAfter(char c)
	{
		return rightJoining.IndexOf(c) < 0;
	}

	static bool IsShaped(char c)
	{
		return (c >= '\uFB50' && c <= '\uFEFF') || (c >= '\u0600' && c <= '\u06FF');
	}
}
