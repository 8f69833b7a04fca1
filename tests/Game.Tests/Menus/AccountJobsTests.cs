using StandInPlayer;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// Jobs 1-4 (shared/JOBS.md) typed into the Player's main scene, against the server stand-in.
	public class AccountJobsTests
	{
		// Job 2: signing up keeps the session and asks for a nickname.
		[Fact]
		public void SigningUpKeepsTheSessionAndAsksForANickname()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.Enter("viewSignup", "ann@example.com", null);

				Assert.NotEqual(0, PlayerPrefsExt.GetInt("user_id"));
				Assert.False(string.IsNullOrEmpty(PlayerPrefsExt.GetString("token")));
				Assert.False(NetworkController.IsComplete);
				Assert.Equal(ViewType.Nickname, gui.viewPath.Peek().type);
			}
		}

		// Job 3: Facebook is not signed in (the sign-in stand-in), and a refused merge keeps the account.
		[Fact]
		public void FacebookIsNotSignedInAndAMergeRefusedKeepsTheAccount()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Program.Tap("send GUI SM_ShowLoginForm");
				Program.Tap("send GUI/viewLogin SM_OnFacebook");
				PlayerLoop.RunSeconds(2f);
				Assert.False(NetworkController.IsAuthenticated);
				Assert.Equal(ViewType.Login, gui.viewPath.Peek().type);

				Menu.Enter("viewSignup", "dot@example.com", null);
				int userId = PlayerPrefsExt.GetInt("user_id");
				Messenger.Broadcast("MergeFalse");
				PlayerLoop.RunSeconds(2f);
				Assert.True(NetworkController.IsAuthenticated);
				Assert.Equal(userId, PlayerPrefsExt.GetInt("user_id"));
			}
		}

		// Jobs 1 and 4: the start ends on the home screen; a menu button opens its view, Back returns to the one before.
		[Fact]
		public void AMenuButtonOpensItsViewAndBackReturnsToSplash()
		{
			using (Play play = new Play())
			{
				GUIController gui = play.MainMenu();
				Assert.Equal(ViewType.Splash, gui.viewPath.Peek().type);

				Program.Tap("send GUI SM_ShowCreditsForm");
				Assert.Equal(ViewType.Credits, gui.viewPath.Peek().type);
				Assert.True(gui.viewCredits.activeSelf);

				Program.Tap("send GUI SM_OnBack");
				Assert.Equal(ViewType.Splash, gui.viewPath.Peek().type);
				Assert.False(gui.viewCredits.activeSelf);
				Assert.True(gui.viewSplash.activeSelf);
			}
		}
	}
}
