using StandInPlayer;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// The menu jobs through the Player's main scene and the server stand-in: J3 (a menu button opens its
	// view, Back returns), J1 (sign up: the session is kept and a nickname is asked for), J5 (a new player's lobby),
	// J6 (finding a player by nickname), J11 (buying a team with coins), J14 (leaderboards), J16 (the daily quests).
	public class MenuJobsTests
	{
		static void SignUp(string email)
		{
			Program.Tap("send GUI SM_ShowSignUpForm");
			Program.Tap("type GUI/viewSignup/Email " + email);
			Program.Tap("type GUI/viewSignup/Password secret");
			Program.Tap("send GUI/viewSignup SM_OnSubmit");
			Assert.True(PlayerLoop.RunUntil(() => NetworkController.IsAuthenticated, 10f));
			PlayerLoop.RunSeconds(1f);
		}

		static void SignUp(string email, string nickname)
		{
			SignUp(email);
			Program.Tap("type GUI/viewName/Username " + nickname);
			Program.Tap("send GUI/viewName SM_OnSubmit");
			Assert.True(PlayerLoop.RunUntil(() => NetworkController.IsComplete, 10f));
			PopupStack.Instance.CloseAll();
		}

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

		[Fact]
		public void SigningUpKeepsTheSessionAndAsksForANickname()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				SignUp("ann@example.com");

				Assert.NotEqual(0, PlayerPrefsExt.GetInt("user_id"));
				Assert.False(string.IsNullOrEmpty(PlayerPrefsExt.GetString("token")));
				Assert.False(NetworkController.IsComplete);
				Assert.Equal(ViewType.Nickname, gui.viewPath.Peek().type);
			}
		}

		[Fact]
		public void ANewPlayersLobbyHasNoGamesAndOffersTheFirst()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				SignUp("bob@example.com", "bob");

				Program.Tap("send GUI SM_ShowLobby");
				PlayerLoop.RunSeconds(3f);

				LobbyForm lobby = gui.viewLobby.GetComponent<LobbyForm>();
				Assert.Equal(ViewType.Lobby, gui.viewPath.Peek().type);
				Assert.Equal(0, NetworkController.Instance.currentGames.size);
				Assert.True(lobby.startFirstGame.activeSelf);
				Assert.False(lobby.gamesList.activeSelf);
			}
		}

		[Fact]
		public void SearchingANicknameShowsThatPlayer()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				SignUp("hal@example.com", "hal");
				Program.Tap("send GUI SM_Logout");
				PlayerLoop.RunSeconds(2f);
				PopupStack.Instance.CloseAll();
				SignUp("ivy@example.com", "ivy");

				Program.Tap("send GUI SM_ShowChallengeForm");
				Program.Tap("type GUI/viewChallenge/Username hal");
				Program.Tap("send GUI/viewChallenge SM_OnSubmit");
				PlayerLoop.RunSeconds(2f);

				Assert.Equal(ViewType.Challenge, gui.viewPath.Peek().type);
				Assert.True(gui.viewChallenge.GetComponent<ChallengeForm>().slidingPopup.isOpened);
			}
		}

		[Fact]
		public void CoinsBuyATeamThroughTheServer()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				SignUp("cara@example.com");
				ShopController shop = ShopController.Instance;
				PlayerLoop.RunSeconds(2f);
				int balance = shop.currentInventory.balance;

				// The shop row's buy button (the store prefabs are not in the Player's table yet).
				BuyButton buy = new UnityEngine.GameObject("BuyTeam").AddComponent<BuyButton>();
				buy.SKU = "team.chaos.gp";
				buy.Price = 300;
				buy.gameObject.SendMessage("OnClick");
				PlayerLoop.RunSeconds(2f);

				Assert.Equal(balance - 300, shop.currentInventory.balance);
				Assert.True(shop.AlreadyOwned("team.chaos.gp"));
			}
		}

		[Fact]
		public void TheDailyQuestsTabShowsTheQuestsAndTheTimeToTheNextOnes()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				SignUp("eve@example.com", "eve");

				Program.Tap("send GUI SM_ShowProfile");
				Program.Tap("send GUI/viewProfile SM_ShowTabDailyTabs");
				PlayerLoop.RunSeconds(2f);

				ProfileForm profile = gui.viewProfile.GetComponent<ProfileForm>();
				Assert.Equal(ViewType.Profile, gui.viewPath.Peek().type);
				Assert.True(profile.buttonDailyQuests.isChecked);
				string shown = profile.timerForDailyQuest.label.text;
				PlayerLoop.RunSeconds(2f);
				Assert.NotEqual(shown, profile.timerForDailyQuest.label.text);
			}
		}

		[Fact]
		public void TheLeaderboardListsTheNewPlayer()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				SignUp("jo@example.com", "jo");

				Program.Tap("send GUI SM_ShowLeaderboards");
				PlayerLoop.RunSeconds(3f);

				LeaderboardsForm board = gui.viewLeaderboards.GetComponent<LeaderboardsForm>();
				Assert.Equal(ViewType.Leaderboards, gui.viewPath.Peek().type);
				Assert.Equal(1, board.leaderboardGrid.transform.childCount);
				Assert.Contains("\"jo\"", Program.Screen());
			}
		}
	}
}
