using StandInPlayer;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// Jobs 1-4 (shared/JOBS.md) typed into the Player's main scene, against the server stand-in.
	public class AccountJobsTests
	{
		// Job 2: signing up keeps the session and asks for a nickname, which completes the account.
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
				Menu.Type("GUI/viewName/Username", "ann");
				Program.Tap("send GUI/viewName SM_OnSubmit");
				// The named account's trophies are loaded as at sign-in (a trophy a match grants is looked up there).
				Assert.True(PlayerLoop.RunUntil(() => UserController.Instance.userTrophies.trophies.Length > 0, 10f));
			}
		}

		// Job 3: Facebook is not signed in (the sign-in stand-in), a refused Kongregate sign-in keeps the session,
		// and the merge popup's No keeps the account.
		[Fact]
		public void RefusedSignInsAndARefusedMergeKeepTheAccount()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Program.Tap("send GUI SM_ShowLoginForm");
				Program.Tap("send GUI/viewLogin SM_OnFacebook");
				PlayerLoop.RunSeconds(2f);
				Assert.False(NetworkController.IsAuthenticated);
				Assert.Equal(ViewType.Login, gui.viewPath.Peek().type);

				Menu.SignUp("dot");
				Menu.LogOut();
				Menu.SignUp("eli");
				int userId = PlayerPrefsExt.GetInt("user_id");
				string token = PlayerPrefsExt.GetString("authtoken");
				Program.Tap("send GUI SM_kgLogin {\"user_id\":\"5\",\"oauth_token\":\"x\"}");
				PlayerLoop.RunSeconds(2f);
				Assert.Equal(token, PlayerPrefsExt.GetString("authtoken"));

				Program.Tap("send GUI ShowMergeForm");
				Assert.Equal("Merge accounts", gui.screenNameLabel.text);
				Menu.Type("GUI/viewMerge/Email", "dot@example.com");
				Menu.Type("GUI/viewMerge/Password", "secret");
				Program.Tap("send GUI/viewMerge SM_OnSubmit");
				PlayerLoop.RunSeconds(2f);
				Program.Tap("click MergeAccounts(Clone)/buttonNo");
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
