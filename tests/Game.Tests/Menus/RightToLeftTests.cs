using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Job 28: in Arabic a label's text is shaped and drawn right to left (digits keep their order) and a
	// left pivot mirrors; in another language both stay as they are.
	public class RightToLeftTests
	{
		[Theory]
		[InlineData("ar", "\u0633\u0644\u0627\u0645", "\uFEE1\uFEFC\uFEB3", UIWidget.Pivot.Right)]
		[InlineData("ar", "\u0633\u0644\u0627\u0645 12", "12 \uFEE1\uFEFC\uFEB3", UIWidget.Pivot.Right)]
		[InlineData("en", "\u0633\u0644\u0627\u0645", "\u0633\u0644\u0627\u0645", UIWidget.Pivot.Left)]
		public void ArabicLabelsAreShapedAndMirroredOnlyInArabic(string language, string text, string shown, UIWidget.Pivot pivot)
		{
			using (Play play = new Play())
			{
				Localization.instance.currentLanguage = language;
				try
				{
					UILabel label = Play.Make<UILabel>("Label");
					label.rtlMode = NGUIText.RTLMode.AUTO;
					label.pivot = UIWidget.Pivot.Left;
					label.text = text;

					Assert.Equal(shown, label.processedText);
					Assert.Equal(pivot, label.pivot);
				}
				finally
				{
					Localization.instance.currentLanguage = null;
				}
			}
		}
	}
}
