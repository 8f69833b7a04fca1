// Replaces NGUI (UI toolkit) for this project: NGUIText (with the game's right-to-left members), BMSymbol, Localization, UILocalize.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>A run of characters that the font prints as one image.</summary>
public class BMSymbol
{
	public string sequence;
	public int advance;
	public int length { get { return sequence == null ? 0 : sequence.Length; } }
}

/// <summary>
/// Text settings and helpers shared while a label is printed. No font is loaded: a glyph is half
/// the font size wide. Right-to-left work is done by the game's RTLSupport (found at run time,
/// because the game's assembly is built on top of this one).
/// </summary>
public static class NGUIText
{
	public enum RTLMode { OFF, ON, AUTO, Digits, ArabicDigits }

	public static int fontSize = 16;
	public static float fontScale = 1f;
	public static int rectWidth = 1000000;
	public static int rectHeight = 1000000;
	public static int maxLines = 0;
	public static float finalLineHeight = 16f;
	public static float finalSpacingX = 0f;
	public static bool encoding = true;
	public static bool useSymbols = false;

	// Nothing to prepare: glyph widths come from the font size.
	public static void Prepare (string text) { }

	public static BMSymbol GetSymbol (string text, int offset, int textLength) { return null; }

	public static float GetGlyphWidth (int ch, int prev)
	{
		if (ch < 32 || ch == 0x200B || ch == 0x200C || ch == 0x200D || ch == 0xFEFF) return 0f;
		return fontSize * 0.5f * fontScale;
	}

	// Ends the current line: a trailing space becomes the line break.
	public static void EndLine (ref StringBuilder s)
	{
		int i = s.Length - 1;
		if (i >= 0 && s[i] == ' ') s[i] = '\n';
		else s.Append('\n');
	}

	static int HexToDecimal (char ch)
	{
		if (ch >= '0' && ch <= '9') return ch - '0';
		if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
		if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
		return 0xF;
	}

	// Reads "RRGGBB" at the offset.
	public static Color ParseColor (string text, int offset)
	{
		int r = (HexToDecimal(text[offset]) << 4) | HexToDecimal(text[offset + 1]);
		int g = (HexToDecimal(text[offset + 2]) << 4) | HexToDecimal(text[offset + 3]);
		int b = (HexToDecimal(text[offset + 4]) << 4) | HexToDecimal(text[offset + 5]);
		return new Color(r / 255f, g / 255f, b / 255f);
	}

	// "RRGGBB" in upper-case hex.
	public static string EncodeColor (Color c)
	{
		int r = Mathf.Clamp(Mathf.RoundToInt(c.r * 255f), 0, 255);
		int g = Mathf.Clamp(Mathf.RoundToInt(c.g * 255f), 0, 255);
		int b = Mathf.Clamp(Mathf.RoundToInt(c.b * 255f), 0, 255);
		return r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
	}

	// Sets the shared state from a label before its text is processed.
	public static void Update (UILabel label)
	{
		fontSize = label.fontSize;
		fontScale = 1f;
		rectWidth = label.overflowMethod == UILabel.Overflow.ResizeFreely ? 1000000 : label.width;
		rectHeight = label.overflowMethod == UILabel.Overflow.ResizeFreely || label.overflowMethod == UILabel.Overflow.ResizeHeight ? 1000000 : label.height;
		maxLines = label.maxLineCount;
		finalLineHeight = label.fontSize;
		finalSpacingX = 0f;
	}

	// Scale and pivot of a label for a right-to-left language (RTLSupport.FixLabelTextAndScale).
	public static void FixLabel (UILabel label)
	{
		MethodInfo isRTL = GameMethod("isCurrentLanguageRTL");
		if (isRTL == null || !(bool)isRTL.Invoke(null, null)) return;
		MethodInfo fix = GameMethod("FixLabelTextAndScale");
		if (fix != null) fix.Invoke(null, new object[] { label });
	}

	// Shapes right-to-left text (RTLSupport.GetFixedRTLText; ArabicDigits marks Arabic text, shaped as ON) and wraps it
	// (RTLSupport.Wrap).
	public static string ProcessLabelText (UILabel label, string text)
	{
		if (label.rtlMode == RTLMode.OFF || string.IsNullOrEmpty(text)) return text;
		MethodInfo shape = GameMethod("GetFixedRTLText");
		if (shape == null) return text;
		string shaped = (string)shape.Invoke(null, new object[] { text, label.rtlMode == RTLMode.ArabicDigits ? RTLMode.ON : label.rtlMode });
		if (shaped == text) return text;
		MethodInfo wrap = GameMethod("Wrap");
		if (wrap == null) return shaped;
		Update(label);
		object[] args = new object[] { shaped, null };
		wrap.Invoke(null, args);
		return string.IsNullOrEmpty((string)args[1]) ? shaped : (string)args[1];
	}

	static Type mRTLSupport;
	static int mAssemblyCount = -1;

	static MethodInfo GameMethod (string name)
	{
		if (mRTLSupport == null)
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			if (assemblies.Length == mAssemblyCount) return null;
			mAssemblyCount = assemblies.Length;
			foreach (Assembly asm in assemblies)
			{
				Type t = asm.GetType("RTLSupport", false);
				if (t != null) { mRTLSupport = t; break; }
			}
			if (mRTLSupport == null) return null;
		}
		return mRTLSupport.GetMethod(name, BindingFlags.Public | BindingFlags.Static);
	}
}

/// <summary>
/// Text for a key in the current language. The language is the one the game stored in its options
/// (PlayerPrefs "game_options", key LANGUAGE), "en" when none is stored, unless currentLanguage is
/// set. The text comes from the TextAsset Resources "Localization/&lt;language&gt;", lines
/// "key = value" ("\n" for a line break); a key with no text gives the key itself.
/// </summary>
public class Localization
{
	static Localization mInstance;
	public static Localization instance { get { if (mInstance == null) mInstance = new Localization(); return mInstance; } }

	string mLanguage;
	string mLoadedLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public string currentLanguage
	{
		get { return string.IsNullOrEmpty(mLanguage) ? StoredLanguage() : mLanguage; }
		set { mLanguage = value; }
	}

	static string StoredLanguage ()
	{
		string options = PlayerPrefs.GetString("game_options", "");
		int key = options.IndexOf("\"LANGUAGE\"", StringComparison.Ordinal);
		if (key >= 0)
		{
			int colon = options.IndexOf(':', key);
			int open = colon < 0 ? -1 : options.IndexOf('"', colon);
			int close = open < 0 ? -1 : options.IndexOf('"', open + 1);
			if (close > open + 1) return options.Substring(open + 1, close - open - 1);
		}
		return "en";
	}

	void Load (string language)
	{
		mLoadedLanguage = language;
		mDictionary.Clear();
		TextAsset asset = Resources.Load("Localization/" + language, typeof(TextAsset)) as TextAsset;
		if (asset == null || string.IsNullOrEmpty(asset.text)) return;
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int eq = line.IndexOf('=');
			if (eq <= 0 || line.StartsWith("//")) continue;
			string key = line.Substring(0, eq).Trim();
			string value = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			if (key.Length > 0) mDictionary[key] = value;
		}
	}

	public string LocalizeForKey (string key)
	{
		if (string.IsNullOrEmpty(key)) return key;
		string language = currentLanguage;
		if (language != mLoadedLanguage) Load(language);
		string value;
		return mDictionary.TryGetValue(key, out value) ? value : key;
	}

	public static string Get (string key) { return instance.LocalizeForKey(key); }
	public static string Localize (string key) { return instance.LocalizeForKey(key); }
}

public static class LocalizationExtensions
{
	// "key".Localize(): the text for the key.
	public static string Localize (this string key) { return Localization.Get(key); }
}

/// <summary>Puts the text for its key into the label on the same object.</summary>
public class UILocalize : MonoBehaviour
{
	public string key;
	bool mStarted = false;

	void OnEnable () { if (mStarted) Localize(); }

	void Start ()
	{
		mStarted = true;
		Localize();
	}

	public void Localize ()
	{
		UILabel label = GetComponent<UILabel>();
		if (string.IsNullOrEmpty(key) && label != null) key = label.text;
		string value = string.IsNullOrEmpty(key) ? "" : Localization.Get(key);
		UIInput input = GetComponent<UIInput>();
		if (input != null && input.label != null && input.label == label) { input.defaultText = value; return; }
		if (label != null) label.text = value;
	}
}
