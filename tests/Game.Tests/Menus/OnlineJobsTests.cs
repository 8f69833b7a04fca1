using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using StandInPlayer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// Jobs 5-8, 20 and 22 (shared/JOBS.md) typed into the Player's main scene, against the server stand-in.
	public class OnlineJobsTests
	{
		// Job 5: the free team chosen on the select-team screen sets up an online game that the server queues;
		// with a team bought, the set-up screen sets up a ranked game with it, of the deck type its switch shows.
		[Fact]
		public void ChoosingTheFreeTeamOrABoughtOneSetsUpAQueuedOnlineGame()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("kim");

				Program.Tap("send GUI SM_ShowSetupForm");
				PlayerLoop.RunSeconds(2f);
				Assert.Equal(ViewType.SelectTeam, gui.viewPath.Peek().type);
				Menu.PlayWithTheFreeTeam();

				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("GameQueued(Clone)") != null, 10f));
				Assert.Equal(TeamsConfig.Instance.teams[0].Id, gui.GetCurrentTeamId());
				PopupStack.Instance.CloseAll();

				Program.Tap("send GUI SM_ShowShop");
				Program.Tap("send GUI/viewShop SM_ShowTabTeams");
				Assert.False(Program.Find("GUI/viewShop/gridTeams/StoreTeam(Clone)").GetComponent<StoreTeamPrefab>().buttonBuy.activeSelf); // the free team is owned
				Program.Tap("send \"GUI/viewShop/gridTeams/StoreTeam(Clone)#2\" SM_ButtonBuyClicked");
				Program.Tap("click \"GUI/TeamInfo/TeamDescription(Clone)/buttonBuy\"");
				Program.Tap("send \"PurchaseConfirmation(Clone)\" SM_Choice1");
				PlayerLoop.RunSeconds(2f);
				Program.Tap("send GUI SM_ShowSetupForm");
				PlayerLoop.RunSeconds(2f);
				Assert.Equal(ViewType.Setup, gui.viewPath.Peek().type);
				Program.Tap("click \"GUI/viewSetup/grid/TeamSetup(Clone)#2\"");
				Program.Tap("click GUI/viewSetup/rankedToggle");
				Program.Tap("send GUI/viewSetup SM_NextGame");
				Program.Tap("send GUI/viewExtraCards SM_PlayGame");
				Program.Tap("send GUI SM_ShowLobby");
				Assert.True(PlayerLoop.RunUntil(() => Menu.Games() == 2, 10f));
				GameReference game = NetworkController.Instance.currentGames.ToArray().Concat(NetworkController.Instance.waitingGames.ToArray()).First(g => g.team == TeamsConfig.Instance.teams[1].Id);
				Assert.True(game.isRanked);
				Assert.True(game.isQuickmatch);
			}
		}

		// Job 6: a friend's challenge waits in the lobby; declining it takes it off.
		[Fact]
		public void DecliningAChallengeTakesItOffTheLobby()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.Challenge("max", "lou");

				Menu.Enter("viewLogin", "lou@example.com", null);
				Program.Tap("send GUI SM_ShowLobby");
				PlayerLoop.RunSeconds(3f);
				Assert.Equal(1, Menu.Games());
				Assert.Contains("\"max\"", Program.Screen());

				Program.Tap("send \"GUI/viewLobby/grid/LobbyGame(Clone)\" SM_PlayGame");
				Program.Tap("send \"AcceptOrDecline(Clone)\" SM_OnDecline");
				PlayerLoop.RunSeconds(2f);
				Program.Tap("send GUI/viewLobby SM_ButtonResfreshClicked");
				Assert.True(PlayerLoop.RunUntil(() => Menu.Games() == 0, 10f));
				Assert.Equal(ViewType.Lobby, gui.viewPath.Peek().type);
			}
		}

		// Job 6, the empty branch: a new player's lobby lists no games and offers the first one.
		[Fact]
		public void ANewPlayersLobbyHasNoGamesAndOffersTheFirst()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("bob");

				Program.Tap("send GUI SM_ShowLobby");
				PlayerLoop.RunSeconds(3f);

				LobbyForm lobby = gui.viewLobby.GetComponent<LobbyForm>();
				Assert.Equal(ViewType.Lobby, gui.viewPath.Peek().type);
				Assert.Equal(0, Menu.Games());
				Assert.True(lobby.startFirstGame.activeSelf);
				Assert.False(lobby.gamesList.activeSelf);
			}
		}

		// Job 6, unseen games: a queued game that a second device joins and resigns is won unseen; the lobby's
		// banner shows it, and clearing it takes it off for good (also after a refresh).
		[Fact]
		public void ClearingAnUnseenWonGameTakesItsBannerOff()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("kim");
				Program.Tap("send GUI SM_ShowSetupForm");
				PlayerLoop.RunSeconds(2f);
				Menu.PlayWithTheFreeTeam();
				PopupStack.Instance.CloseAll();
				string token;
				using (HttpClient http = OtherDevice("user/signup", "rex@example.com", out token))
				{
					Post(http, "user/name", new Dictionary<string, string> { ["authtoken"] = token, ["username"] = "rex" });
					string game = JsonDocument.Parse(Post(http, "lobby/setup", new Dictionary<string, string> { ["authtoken"] = token, ["teamId"] = TeamsConfig.Instance.teams[0].Id.ToString() }))
						.RootElement.GetProperty("gameId").ToString();
					Post(http, "lobby/cancel", new Dictionary<string, string> { ["authtoken"] = token, ["gameId"] = game });
				}

				Program.Tap("send GUI SM_ShowLobby");
				PlayerLoop.RunSeconds(3f);
				LobbyForm lobby = gui.viewLobby.GetComponent<LobbyForm>();
				Assert.Equal(1, NetworkController.Instance.unseenGames.size);
				Assert.True(lobby.unseenGameLabel.activeSelf);
				LobbyUnseenGame banner = lobby.unseenGameLabel.GetComponent<LobbyUnseenGame>();
				Assert.Equal("rex", banner.labelName.text);
				Assert.Equal("const_YouHaveRecentlyWon", banner.infoLabel.text);

				Program.Tap("send GUI/viewLobby/unseenGameLabel SM_ClearUnseen");
				PlayerLoop.RunSeconds(2f);
				Assert.False(lobby.unseenGameLabel.activeSelf);
				Program.Tap("send GUI/viewLobby SM_ButtonResfreshClicked");
				PlayerLoop.RunSeconds(3f);
				Assert.Equal(0, NetworkController.Instance.unseenGames.size);
				Assert.False(lobby.unseenGameLabel.activeSelf);
			}
		}

		// Job 7: a player found by nickname is asked to be a friend; the other accepts on the friends screen.
		[Fact]
		public void AFriendRequestAcceptedMakesBothFriends()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("ned");
				Menu.LogOut();
				Menu.SignUp("oda");
				Menu.Find("ned");
				Assert.True(gui.viewChallenge.GetComponent<ChallengeForm>().slidingPopup.isOpened);
				Program.Tap("send GUI/viewChallenge SM_AddToFriend");
				PlayerLoop.RunSeconds(2f);
				Menu.LogOut();

				Menu.Enter("viewLogin", "ned@example.com", null);
				Program.Tap("send GUI SM_ShowChallengeForm");
				PlayerLoop.RunSeconds(2f);
				Assert.Single(NetworkController.Instance.currentFriendsRequsted);
				Program.Tap("send \"GUI/viewChallenge/gridRequestedFriends/ChallengeFriend(Clone)\" SM_OnChallenge");
				Program.Tap("send GUI/viewChallenge SM_AcceptFriend");
				Assert.True(PlayerLoop.RunUntil(() => NetworkController.Instance.currentFriends.Count == 1, 10f));
				Assert.Equal("oda", NetworkController.Instance.currentFriends[0].Name);
				Assert.Empty(NetworkController.Instance.currentFriendsRequsted);
			}
		}

		// Job 7, decline and remove: of two friend requests one is declined and one accepted, then that friend
		// is removed after confirming: both lists stay empty, also when the friends screen is opened again.
		[Fact]
		public void ADeclinedRequestAndARemovedFriendLeaveNoFriends()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				Menu.SignUp("ned");
				Menu.LogOut();
				foreach (string asking in new[] { "oda", "pia" })
				{
					Menu.SignUp(asking);
					Menu.Find("ned");
					Program.Tap("send GUI/viewChallenge SM_AddToFriend");
					PlayerLoop.RunSeconds(2f);
					Menu.LogOut();
				}

				Menu.Enter("viewLogin", "ned@example.com", null);
				Program.Tap("send GUI SM_ShowChallengeForm");
				PlayerLoop.RunSeconds(2f);
				Assert.Equal(2, NetworkController.Instance.currentFriendsRequsted.Count);
				Program.Tap("send \"GUI/viewChallenge/gridRequestedFriends/ChallengeFriend(Clone)\" SM_OnChallenge");
				Program.Tap("send GUI/viewChallenge SM_DeclineFriend");
				Assert.True(PlayerLoop.RunUntil(() => NetworkController.Instance.currentFriendsRequsted.Count == 1, 10f));
				Assert.Empty(NetworkController.Instance.currentFriends);
				Program.Tap("send \"GUI/viewChallenge/gridRequestedFriends/ChallengeFriend(Clone)\" SM_OnChallenge");
				Program.Tap("send GUI/viewChallenge SM_AcceptFriend");
				Assert.True(PlayerLoop.RunUntil(() => NetworkController.Instance.currentFriends.Count == 1, 10f));

				Program.Tap("send \"GUI/viewChallenge/scroll/grid/ChallengeFriend(Clone)\" SM_OnChallenge");
				Program.Tap("send GUI/viewChallenge SM_Unfriend");
				Program.Tap("send Confirm(Clone) SM_OnYes");
				Assert.True(PlayerLoop.RunUntil(() => NetworkController.Instance.currentFriends.Count == 0, 10f));
				Program.Tap("send GUI SM_ShowChallengeForm");
				PlayerLoop.RunSeconds(2f);
				Assert.Empty(NetworkController.Instance.currentFriends);
				Assert.Empty(NetworkController.Instance.currentFriendsRequsted);
			}
		}

		// Another player's device: posts straight to the server stand-in and returns its session token.
		internal static HttpClient OtherDevice(string path, string email, out string token)
		{
			string host = Environment.GetEnvironmentVariable("GAME_HOSTS").Split(',')[0].Split('=')[1];
			HttpClient http = new HttpClient { BaseAddress = new Uri(host + "/public/") };
			string reply = Post(http, path, new Dictionary<string, string> { ["email"] = email, ["password"] = "secret" });
			token = JsonDocument.Parse(reply).RootElement.GetProperty("authtoken").GetString();
			return http;
		}

		internal static string Post(HttpClient http, string path, Dictionary<string, string> fields)
		{
			return http.PostAsync(path, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
		}

		// Job 8: a queued blitz shows the random-opponent popup; once that has run out, the server pairs it when
		// another player (a second device posting to the server) asks for one, the push asks the player to
		// confirm the battle, and Yes opens the match.
		[Fact]
		public void AQueuedBlitzIsPairedConfirmedAndOpened()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("pam");

				Program.Tap("send GUI SM_PlayBlitz");
				PlayerLoop.RunSeconds(2f);
				Assert.Equal(ViewType.Blitz, gui.viewPath.Peek().type);
				Program.Tap("send GUI SM_ButtonNewBlitz");
				PlayerLoop.RunSeconds(2f);
				Menu.PlayWithTheFreeTeam();
				Assert.Equal(OnlineGameMode.Blitz, GUIController.onlineGameMode);
				Assert.NotNull(GameObject.Find("BlitzRandomHasBeenMade(Clone)"));
				PlayerLoop.RunSeconds(GameSettings.challengeHasBeenMadeScreenLifetimeSecs);
				Assert.Null(GameObject.Find("BlitzConfirmation(Clone)"));

				string token;
				using (HttpClient http = OtherDevice("user/signup", "rex@example.com", out token))
				{
					Post(http, "lobby/setup", new Dictionary<string, string> { ["authtoken"] = token, ["is_blitz"] = "1", ["teamId"] = TeamsConfig.Instance.teams[0].Id.ToString() });
				}
				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("BlitzConfirmation(Clone)") != null, 10f));
				string log = Menu.Logged(() =>
				{
					Program.Tap("send BlitzConfirmation(Clone) SM_OnYes");
					Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("HUD(Clone)") != null, 10f));
					Assert.True(PlayerLoop.RunUntil(() => GameController.Instance.UndoStackSize() > 0 && !HUD.IsInputLocked, 20f)); // the turn's banners have run
				});
				Assert.DoesNotContain(LogType.Exception + " ", log); // the match is entered without an exception
			}
		}

		// Job 8, a friend's blitz: the challenge-made popup names the friend, whose decline (the invited
		// device's cancel) tells the challenger.
		[Fact]
		public void ADeclinedBlitzChallengeTellsTheChallenger()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				string token;
				using (HttpClient http = OtherDevice("user/signup", "rex@example.com", out token))
				{
					Post(http, "user/name", new Dictionary<string, string> { ["authtoken"] = token, ["username"] = "rex" });
					Menu.SignUp("pam");
					Menu.Find("rex");
					Program.Tap("send GUI/viewChallenge SM_CreateBlitzGame");
					PlayerLoop.RunSeconds(2f);
					Menu.PlayWithTheFreeTeam();
					Assert.Equal("rex", Program.Find("BlitzChallengeHasBeenMade(Clone)").GetComponent<BlitzChallengeHasBeenMadePopup>().nicknameOpponent.text);

					string game = JsonDocument.Parse(Post(http, "blitz/index", new Dictionary<string, string> { ["authtoken"] = token }))
						.RootElement.GetProperty("blitz").GetProperty("id").ToString();
					Assert.Contains("\"c\":200", Post(http, "blitz/cancel", new Dictionary<string, string> { ["authtoken"] = token, ["gameId"] = game }));
				}
				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("Message(Clone)") != null, 10f));
				Assert.Equal("error_OpponentCancelTheGame", Program.Find("Message(Clone)").GetComponent<UILabel>().text);
			}
		}

		// Job 20: a challenge from another player is a notification; the news button lists it in its popup. A notice
		// read there is counted as seen at the next login too.
		[Fact]
		public void TheNewsPopupListsAChallengeNotice()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				Menu.Challenge("cid", "bea");
				Menu.ChallengeAsANewPlayer("dan", "bea");

				Menu.Enter("viewLogin", "bea@example.com", null);
				Assert.True(PlayerLoop.RunUntil(() => NetworkController.Instance.TotalCountYourNotifications == 2, 10f));
				Program.Tap("send GUI/News SM_ShowNews");
				PlayerLoop.RunSeconds(2f);

				News news = Program.Find("GUI/News").GetComponent<News>();
				Assert.True(news.slidingPopup.isOpened);
				Assert.Equal(2, news.newsPopup.GetComponent<NewsPopup>().grid.transform.childCount);
				Program.Tap("click GUI/News/newsPopup/grid/NewsItem(Clone)");
				Menu.LogOut();
				Menu.Enter("viewLogin", "bea@example.com", null);
				PlayerLoop.RunSeconds(10f);
				Assert.Equal(1, NetworkController.Instance.TotalCountYourNotifications);
			}
		}

		// Job 22: in an accepted online match, the opponent's chat message (from a second device) raises the
		// unread count through the push, and opening the chat reads it with its author's name. Then the opponent's
		// name opens the player's info popup, whose profile tab shows the opponent's stats and whose reinforcements offer
		// the spyglass for all games or for this one.
		[Fact]
		public void AChatMessageFromTheOpponentIsReadInTheMatch()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				Menu.AcceptChallenge("max", "lou");
				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("HUD(Clone)/chat") != null, 10f));
				ChatMessageReader chat = Program.Find("HUD(Clone)/chat").GetComponent<ChatMessageReader>();

				string token;
				using (HttpClient http = OtherDevice("user/login", "max@example.com", out token))
				{
					Post(http, "message/send", new Dictionary<string, string> { ["authtoken"] = token, ["gameId"] = NetworkController.Instance.Current.gameId.ToString(), ["message"] = "good luck" });
				}
				Assert.True(PlayerLoop.RunUntil(() => chat.countMessagesToRead == 1, 10f));

				Program.Tap("send HUD(Clone)/chat set_IsActiv true");
				Program.Tap("click HUD(Clone)/chat");
				Assert.True(PlayerLoop.RunUntil(() => chat.containerForMessage.transform.childCount == 1, 10f));
				MessagePrefabsController message = chat.containerForMessage.transform.GetChild(0).GetComponent<MessagePrefabsController>();
				Assert.Equal("good luck", message.TextMessage);
				Assert.Equal("max - ", message.Nick);
				Assert.Equal(0, chat.countMessagesToRead);

				Program.Tap("send HUD(Clone) " + (GameController.Instance.OwnTeam == Team.TEAM_1 ? "SM_Team2LabelClicked" : "SM_Team1LabelClicked"));
				Assert.Equal("UserInfo(Clone)", PopupStack.CurrentPopup.name);
				UserInfoPopup info = Program.Find("UserInfo(Clone)").GetComponent<UserInfoPopup>();
				Assert.False(info.tabLoading.activeSelf); // the match-info tab alone
				Program.Tap("send UserInfo(Clone) SM_ShowTabPlayerProfile");
				Assert.True(PlayerLoop.RunUntil(() => info.tabPlayerProfile.activeSelf && info.elo.text == "1000", 10f)); // the opponent's stats, from user/info
				Program.Tap("send UserInfo(Clone) SM_ShowReinforcements");
				SpyglassDescriptionPopup spyglass = (SpyglassDescriptionPopup)UnityEngine.Object.FindObjectOfType(typeof(SpyglassDescriptionPopup));
				Assert.Equal(ShopController.Instance.GetProduct("token.Spyglass").bonesCost.ToString(), spyglass.buttonBuyOneGameOnly.labelPrice.labelCommon.text);
			}
		}
	}
}
