/*
 * Adapts NGUI labels and text for right-to-left Arabic display. FixLabelTextAndScale records each
 * label's original scale in an ArabicLocalize component. For an RTL language it mirrors left
 * pivots to right and picks a scale by font size; otherwise it restores the scale and left pivots.
 * GetFixedRTLText runs text through ArabicProcessor when required. Wrap breaks text into lines
 * with NGUIText's prepared metrics while working on the reversed characters, reversing each
 * finished piece back. Custom tags are recognised in their reversed form so that they take no
 * width.
 */
using System.Text;
using UnityEngine;
using System;
using System.Linq;

public class RTLSupport : MonoBehaviour
{	
	/// <summary>
	/// Set only once; unlike the notifications controller, later copies are not destroyed.
	/// </summary>
	static RTLSupport Instance;

	void Awake()
	{
		if ( Instance==null )
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public static bool isArabic(string Language)
	{
		return Language == "ar";
	}

	public static bool isCurrentLanguageRTL()
	{
		// False when no Localization instance exists.
		return Localization.instance!=null && isArabic(Localization.instance.currentLanguage);
	}

	static int _SpacingY = 0;
	public static int SpacingY
	{
		get{ return _SpacingY; }
		set{ _SpacingY = value; }
	}

	public static void FixLabelTextAndScale(UILabel lbl)
	{
		if( !Application.isPlaying)
			return;

		// The label belonging to an input field is left unchanged.
		UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);
		if (input != null && input.label == lbl)
			return;

		ArabicLocalize localize = lbl.GetComponent<ArabicLocalize>();
		if (localize==null)
			localize = lbl.gameObject.AddComponent<ArabicLocalize>();
		// The default scale is captured only on the first call, so later calls restore it rather
		// than compound scaling.
		if( !localize.hasDefaultScale)
		{
			localize.hasDefaultScale = true;
			localize.defaultScale = lbl.cachedTransform.localScale;
		}

		if (isCurrentLanguageRTL())
		{
			if( !localize.keepFont)
			{
				// fontSize 30 or more takes the large scale and anything below takes the small
				// one, e.g. 24 gives small.
				if (lbl.fontSize >= 30)
					lbl.cachedTransform.localScale = localize.getDefaultScaleLarge();
				else
				if (lbl.fontSize < 30)
					lbl.cachedTransform.localScale = localize.getDefaultScaleSmall();
			}
			
			// Top, Center and Bottom pivots are left alone; only the three left-side pivots mirror
			// to their right-side counterparts.
			if( !localize.keepPivot && lbl.pivot != UIWidget.Pivot.Top && lbl.pivot != UIWidget.Pivot.Center && lbl.pivot != UIWidget.Pivot.Bottom)
			{
				if (lbl.pivot == UIWidget.Pivot.Left)
					lbl.pivot = UIWidget.Pivot.Right;
				else
				if (lbl.pivot == UIWidget.Pivot.TopLeft)
					lbl.pivot = UIWidget.Pivot.TopRight;
				else
				if (lbl.pivot == UIWidget.Pivot.BottomLeft)
					lbl.pivot = UIWidget.Pivot.BottomRight;
			}
			
		}
		else
		{
			if( !localize.keepFont)
				lbl.cachedTransform.localScale = localize.defaultScale;
			
			if( !localize.keepPivot && lbl.pivot != UIWidget.Pivot.Top && lbl.pivot != UIWidget.Pivot.Center && lbl.pivot != UIWidget.Pivot.Bottom)
			{
				if (lbl.pivot == UIWidget.Pivot.Right)
					lbl.pivot = UIWidget.Pivot.Left;
				else
				if (lbl.pivot == UIWidget.Pivot.TopRight)
					lbl.pivot = UIWidget.Pivot.TopLeft;
				else
				if (lbl.pivot == UIWidget.Pivot.BottomRight)
					lbl.pivot = UIWidget.Pivot.BottomLeft;
			}
		}	
	}

	public static string GetFixedRTLText(string text, NGUIText.RTLMode RTLMode)
	{
		if( !Application.isPlaying)
			return text;

		// ON processes regardless of language; AUTO needs both an RTL current language and Arabic
		// characters in the text.
		if (RTLMode == NGUIText.RTLMode.ON || (RTLMode == NGUIText.RTLMode.AUTO && isCurrentLanguageRTL() && ArabicProcessor.containsArabic(text)))
		{
			ArabicProcessor.update ();
			return ArabicProcessor.Process(text);
		}

		return text;
	}

	// Custom tags in the form of [code][-] and [code]text[-]
	public static int GetCustomTagSize(string text, int offset)
	{
		// Wrap calls this on reversed text, so a tag appears mirrored: "[-]" reads as "]-[" (size
		// 3) and "[0000FF]" reads as "]FF0000[" (size 8). The six characters count only if parsing
		// and re-encoding them gives the same uppercase string.
		int max = text.Length;
		if (offset + 2 < max && text[offset] == ']')
		{
			// Empty tag: [-]
			if (text[offset + 1] == '-' && text[offset + 2] == '[')
				return 3;
			
			// Color tag: [RRGGBB]
			if (offset + 7 < max && text[offset + 7] == '[')
			{
				Color c = NGUIText.ParseColor(text, offset + 1);
				if (NGUIText.EncodeColor(c) == text.Substring(offset + 1, 6).ToUpper())
					return 8;
			}
		}
		return 0;
	}	

	// Custom tags in the form of [code][-] and [code]text[-]
	public static bool ProcessCustomTag (string text, ref int offset)
	{
		// On a tag, offset moves past it and true is returned; otherwise offset is unchanged.
		int countToRemove = GetCustomTagSize(text, offset);
		if (countToRemove > 0)
		{
			offset += countToRemove;
			return true;
		}
		return false;
	}


	public static bool Wrap (string text, out string res)
	{
		// A rect or line height below 1 yields an empty result and false.
		if ( NGUIText.rectWidth<1 || NGUIText.rectHeight<1 || NGUIText.finalLineHeight<1)
		{
			res = string.Empty;
			return false;
		}

		float maxHeight = (NGUIText.maxLines > 0) ? Mathf.Min(NGUIText.rectHeight, NGUIText.finalLineHeight * NGUIText.maxLines) : (NGUIText.rectHeight);

		int maxLines = (NGUIText.maxLines > 0) ? NGUIText.maxLines : 1000000;
		// Example: rectHeight 100 and finalLineHeight 20 give 5 lines when maxLines is 0; with
		// maxLines 3, maxHeight is 60, giving 3. The +0.01 keeps a ratio just under a whole number
		// from flooring down.
		maxLines = Mathf.FloorToInt(Mathf.Min(maxLines, maxHeight / NGUIText.finalLineHeight) + 0.01f);

		if (maxLines == 0)
		{
			res = string.Empty;
			return false;
		}
		
		// Null or empty input becomes one space, so Prepare and the loop have a character to
		// measure.
		if (string.IsNullOrEmpty(text)) text = " ";
		NGUIText.Prepare(text);
		text = StringHelper.ReverseCharacters(text);

		StringBuilder sb = new StringBuilder();
		StringBuilder OnlyEndLine = new StringBuilder();
		int textLength = text.Length;
		float lineWidth = NGUIText.rectWidth;
		int start = 0, offset = 0, lineCount = 1, prevChar = 0;
		bool lineIsEmpty = true;

		// Run through all characters
		for (; offset < textLength; ++offset)
		{
			char ch = text[offset];

			// New line character -- start a new line
			if (ch == '\n')
			{
				if (lineCount == maxLines) break;
				lineWidth = NGUIText.rectWidth;

				// The newline is included in the appended piece.
				if (start < offset) sb.Append(text.Substring(start, offset - start + 1));
				else sb.Append(ch);

				lineIsEmpty = true;
				++lineCount;
				start = offset + 1;
				prevChar = 0;

				// Each piece is reversed back to reading order as it is moved to the result.
				OnlyEndLine.Append(StringHelper.ReverseCharacters(sb.ToString()));
				sb.Length = 0;
				sb.Capacity = 0;
				continue;
			}

			// Only the first space of a run ends a word; the text up to and including it is
			// committed to the line.
			if (ch == ' ' && prevChar != 32 && start < offset)
			{
				sb.Append(text.Substring(start, offset - start + 1));
				lineIsEmpty = false;
				start = offset + 1;
				prevChar = ch;
			}

			if( NGUIText.encoding && ProcessCustomTag(text, ref offset))
			{
				// ProcessCustomTag already moved past the tag, so this step undoes the loop's
				// ++offset. Example: a tag at offset 2 moves offset to 5, this step gives 4, and
				// the loop resumes at 5.
				--offset;
				continue;
			}


			float glyphWidth = 0f;
			BMSymbol symbol = NGUIText.useSymbols ? NGUIText.GetSymbol(text, offset, textLength) : null;
			
			if (symbol == null)
			{
				glyphWidth = NGUIText.GetGlyphWidth(ch, prevChar);
				// Characters with zero glyph width take no space and leave prevChar unchanged.
				if(glyphWidth==0f)
					continue;
			}

			// Width is the spacing plus either the glyph width or the symbol advance times
			// fontScale.
			float symbolWidth = (symbol == null) ? (NGUIText.finalSpacingX + glyphWidth) : (NGUIText.finalSpacingX + symbol.advance * NGUIText.fontScale);
			lineWidth -= symbolWidth;
			
			// Doesn't fit?
			if (lineWidth < 0f)
			{
				// Can't start a new line
				if (lineIsEmpty || lineCount == maxLines)
				{
					// This is the first word on the line -- add it up to the character that fits
					sb.Append(text.Substring(start, Mathf.Max(0, offset - start)));

					// Compared before the increment; on the last allowed line the loop stops with
					// start at the character that overflowed.
					if (lineCount++ == maxLines)
					{
						start = offset;
						break;
					}
				
					NGUIText.EndLine(ref sb);
					lineIsEmpty = true;

					// Start a brand-new line
					if (ch == ' ')
					{
						start = offset + 1;
						lineWidth = NGUIText.rectWidth;
					}
					else
					{
						start = offset;
						// The overflowing character opens the new line, so its width is already
						// taken off; a space is dropped instead.
						lineWidth = NGUIText.rectWidth - symbolWidth;
					}

					prevChar = 0;
				}
				else
				{
					// Skip all spaces before the word
					while (start < textLength && text[start] == ' ') ++start;
					
					// Revert back to the beginning of the word and drop to the next line
					lineIsEmpty = true;
					lineWidth = NGUIText.rectWidth;
					// Set one before the word so that the loop's ++offset resumes at its first
					// character on the next line.
					offset = start - 1;
					prevChar = 0;
					
					if (lineCount++ == maxLines) break;

					NGUIText.EndLine(ref sb);
					continue;
				}
			}
			else prevChar = ch;

			// Advance the offset past the symbol
			if (symbol != null)
			{
				// A multi-character symbol is skipped whole; the loop's ++offset supplies the last
				// step.
				offset += symbol.length - 1;
				prevChar = 0;
			}
		}

		if (start < offset)
		{			
			// Adds whatever remains after the loop ends or breaks.
			sb.Append(text.Substring(start, offset - start));
		}
		if (sb.Length > 0)
		{
			OnlyEndLine.Append(StringHelper.ReverseCharacters(sb.ToString()));
			sb.Length = 0;
			sb.Capacity = 0;
		}

		res = OnlyEndLine.ToString();

		// True when all text was consumed or the line count stayed within the limit.
		return (offset == textLength || lineCount <= Mathf.Min(NGUIText.maxLines, maxLines));
	}
}

public static class StringHelper {

	public static string ReverseCharacters( string s)
	{
		// Reverses UTF-16 code units; Wrap uses it both to reverse the input and to restore each
		// finished piece.
		char[] charArray = s.ToCharArray();
		Array.Reverse(charArray);
		return new string(charArray);
	}
}
