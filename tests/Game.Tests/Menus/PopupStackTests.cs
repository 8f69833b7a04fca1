/*
 * Drives PopupStack directly from the main menu. Each test starts with every popup closed, opens
 * messages or confirms, fires their buttons, then runs a frame before checking what is still open.
 */
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// J3: the menu's popups go through PopupStack (the Player's Singletons/PopupStack): messages, confirms.
	public class PopupStackTests : System.IDisposable
	{
		readonly Play play = new Play();

		public PopupStackTests()
		{
			play.ToMainMenu();
			// Clears what the main menu opened, so popupsOpen starts false in each test.
			PopupStack.Instance.CloseAll();
			PlayerLoop.RunFrame();
		}

		public void Dispose()
		{
			play.Dispose();
		}

		[Fact]
		public void AMessageOpensOnTopAndItsButtonClosesIt()
		{
			PopupStack.Instance.OnShowMessage("error_ProvideValidEmail");
			GameObject shown = PopupStack.CurrentPopup;
			Assert.True(PopupStack.popupsOpen);
			Assert.Equal("error_ProvideValidEmail", shown.GetComponentInChildren<UILabel>().text);

			shown.SendMessage("SM_ClosePopup");
			PlayerLoop.RunFrame();
			Assert.False(PopupStack.popupsOpen);
			// A destroyed Unity object compares equal to null, so this shows the popup was
			// destroyed, not just hidden.
			Assert.True(shown == null);
		}

		[Fact]
		public void AConfirmRunsTheChosenCallbackAndClosesTheBubbledPopupsBelow()
		{
			int yes = 0;
			PopupStack.Instance.OnShowMessage("first");
			PopupStack.Instance.OnConfirmMessage("const_QuitApplication", PopupStack.Instance.OnClose, () => { yes++; PopupStack.Instance.OnClose(); });

			// Choice 1 runs the third argument's callback; after the frame, the earlier message is
			// gone too.
			PopupStack.CurrentPopup.GetComponent<ConfirmPopup>().onChoice1();
			PlayerLoop.RunFrame();
			Assert.Equal(1, yes);
			Assert.False(PopupStack.popupsOpen);

			PopupStack.Instance.OnShowMessage("second");
			GameObject tip = new GameObject("tip");
			tip.AddComponent<Popup>();
			// The open message makes the stack destroy the tip instead of showing it.
			PopupStack.Instance.ShowPopupIfOthersNotDisplayed(tip);
			PlayerLoop.RunFrame();
			Assert.Equal("second", PopupStack.CurrentPopup.GetComponentInChildren<UILabel>().text);
			Assert.True(tip == null);
		}
	}
}
