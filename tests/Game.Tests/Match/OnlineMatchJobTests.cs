using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using StandInPlayer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// Job 9 as the Player's taps, two players on one server: the accepted challenge opens on the game's own map
	// with the hand dealt; the challenger (the power-card panel holding the booster's cards) places a unit from a card,
	// moves it, undoes the move, moves again, discards a card and submits; the other player (names on the right sides)
	// sees that turn replayed, places a unit, attacks with it and submits; the challenger's third turn goes on from that
	// board, a card played and undone is back in the hand; the other player resigns and loses;
	// the challenger, told of the day's quest done, opens the finished game and has won.
	public class OnlineMatchJobTests
	{
		static string Units()
		{
			return string.Join(",", BaseUnit.GetAllUnits().Where(unit => unit.team != Team.NONE).Select(unit => unit.name.Replace("(Clone)", "") + "/" + unit.team + "@" + unit.GetTile()).OrderBy(name => name));
		}

		static string Hand()
		{
			return string.Join(",", GameController.Instance.CurrentDeck.GetDrawableCards().Select(card => card.GetUID()).OrderBy(uid => uid));
		}

		internal static void Leave()
		{
			Program.Tap("click HUD(Clone)/pausePopup/settings/buttonLeaveGame");
			if (GameObject.Find("Confirm(Clone)") != null) { Program.Tap("send Confirm(Clone) SM_OnYes"); }
			Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("GUI") != null, 20f));
			PlayerLoop.RunSeconds(2f);
			PopupStack.Instance.CloseAll();
		}

		/// <summary>The other player logs in and opens the game from the lobby; it shows once the last turn has been replayed.</summary>
		internal static void OpenTheGame(string nickname)
		{
			LogIn(nickname);
			OpenFromTheLobby();
		}

		static void LogIn(string nickname)
		{
			Menu.LogOut();
			Menu.Enter("viewLogin", nickname + "@example.com", null);
		}

		static void OpenFromTheLobby()
		{
			Program.Tap("send GUI SM_ShowLobby");
			PlayerLoop.RunSeconds(3f);
			Program.Tap("send \"GUI/viewLobby/grid/LobbyGame(Clone)\" SM_PlayGame");
			Assert.True(PlayerLoop.RunUntil(() => GameController.Instance != null && GameController.Instance.UndoStackSize() > 0 && !GameController.Instance.IsReplaying(), 20f));
			PlayerLoop.RunSeconds(1f);
		}

		static void Tap(params string[] tiles)
		{
			foreach (string tile in tiles) { Program.Tap("click \"Hex - " + tile + "\""); }
			PlayerLoop.RunSeconds(3f);
		}

		static void Submit()
		{
			Program.Tap("send HUD(Clone) SM_SubmitTurn");
			if (GameObject.Find("Confirm(Clone)") != null) { Program.Tap("send Confirm(Clone) SM_OnYes"); } // action points left: asked
			Assert.True(PlayerLoop.RunUntil(() => GameController.Instance.UndoStackSize() > 0 && !GameController.Instance.IsGameSubmiting(), 10f));
			Leave();
		}

		[Fact]
		public void PlayersTakeTurnsMoveUndoAttackAndResignAndTheOtherWins()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				Menu.AcceptChallenge("max", "lou", true);
				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("HUD(Clone)") != null, 20f));
				PlayerLoop.RunSeconds(3f);
				GameController game = GameController.Instance;
				Assert.Equal(GameMode.Online, GameController.gameMode);
				Assert.Equal(GameState.Playing, game.CurrentGameState);
				Assert.False(GameController.IsMyTurn()); // the challenger moves first
				Assert.StartsWith("Stronghold/TEAM_1@(0, 2),Stronghold/TEAM_2@", Units());
				Assert.Equal(new[] { 101, 102, 103 }, game.CurrentDeck.GetDrawableCards().Select(card => card.GetUID()).OrderBy(uid => uid));
				Leave();

				OpenTheGame("max");
				Assert.NotNull(GameObject.Find("HUD(Clone)/extraCards/anchor/carousel/ExtraCard(Clone)")); // the power cards, on one's own turn
				Assert.Equal("lbl_BlockExtraCardsOnTurn", HUD.Instance.extraCardBlocker.text); // not blocked for the whole game
				Program.Tap("click \"HUD(Clone)/slot1/CardView(Clone)\"");
				Tap("(1, 2)");
				Assert.Contains("Knight/TEAM_1@(1, 2)", Units());
				Tap("(1, 2)", "(2, 2)");
				Assert.Contains("Knight/TEAM_1@(2, 2)", Units());
				Program.Tap("click HUD(Clone)/undoButton/buttonUndo");
				PlayerLoop.RunSeconds(2f);
				Assert.Contains("Knight/TEAM_1@(1, 2)", Units());
				Tap("(1, 2)", "(2, 2)");
				// Discard: a selected card goes back into the deck through the deck switcher (the booster's extra cards show it).
				Card discarded = GameController.Instance.CurrentDeck.GetDrawableCards().First(card => !card.IsExtra);
				Program.Tap("click \"HUD(Clone)/slot2/CardView(Clone)\"");
				Program.Tap("click HUD(Clone)/switcherButton");
				PlayerLoop.RunSeconds(2f);
				Assert.True(discarded.IsInDeck);
				Submit();

				OpenTheGame("lou");
				Assert.Contains("Knight/TEAM_1@(2, 2)", Units()); // the opponent's turn, replayed
				Assert.Equal("max / lou", HUD.Instance.team1Label.text + " / " + HUD.Instance.team2Label.text);
				Program.Tap("click \"HUD(Clone)/slot1/CardView(Clone)\"");
				Tap("(3, 2)");
				BaseUnit knight = BaseUnit.GetAllUnits().First(unit => unit.team == Team.TEAM_1 && unit.name.StartsWith("Knight"));
				int health = knight.CurrentHealth;
				Tap("(3, 2)", "(2, 2)");
				Assert.True(knight.CurrentHealth < health);
				health = knight.CurrentHealth;
				Submit();

				// The third turn goes on from the board the second left; a card played and undone is back in the hand.
				OpenTheGame("max");
				Assert.Equal(health, BaseUnit.GetAllUnits().Single(unit => unit.team == Team.TEAM_1 && unit.name.StartsWith("Knight")).CurrentHealth);
				Assert.Contains("Knight/TEAM_1@(2, 2),Knight/TEAM_2@(3, 2)", Units());
				string hand = Hand();
				Program.Tap("click \"HUD(Clone)/slot1/CardView(Clone)\"");
				Tap("(1, 2)");
				Assert.NotEqual(hand, Hand());
				Program.Tap("click HUD(Clone)/undoButton/buttonUndo");
				PlayerLoop.RunSeconds(2f);
				Assert.Equal(hand, Hand());
				Assert.NotNull(GameObject.Find("HUD(Clone)/slot1/CardView(Clone)"));
				Tap("(2, 2)", "(3, 2)"); // a turn needs one action
				Program.Tap("click HUD(Clone)/switcherButton"); // the power cards: one is picked (what it does depends on the booster)
				Program.Tap("click \"HUD(Clone)/extraCards/anchor/carousel/ExtraCard(Clone)\"");
				Assert.True(GameController.Instance.SelectedCard.IsExtra);
				Submit();

				OpenTheGame("lou");
				Program.Tap("send HUD(Clone) SM_ShowPausePopup");
				Program.Tap("click HUD(Clone)/pausePopup/settings/buttonResign");
				Program.Tap("send Confirm(Clone) SM_OnYes");
				Assert.True(PlayerLoop.RunUntil(() => GameController.Instance.CurrentGameState == GameState.Lost && !GameController.Instance.IsGameSubmiting(), 10f));
				Leave();
				// Job 18: the won game completes the day's quest to win one; the server tells of it in its next reply.
				LogIn("max");
				Assert.NotNull(GameObject.Find("GUI/DailyQuestsCompleted(Clone)"));
				OpenFromTheLobby();
				Assert.Equal(GameState.Won, GameController.Instance.CurrentGameState);
				Assert.Equal(hand, Hand()); // the sent turn kept the undone card in the hand
				Assert.NotNull(GameObject.Find("SubmitVictory(Clone)"));
			}
		}

		// Job 18 in a match: the challenger resigns from a second device, the won game completes the day's quest to win one,
		// and its popup shows; a tap closes the popup before it has faded to the quest: that quest is done with all the same.
		[Fact]
		public void AQuestPopupClosedAtOnceIsDoneWithItsQuest()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				Menu.AcceptChallenge("max", "lou");
				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("HUD(Clone)") != null, 20f));
				string token;
				using (HttpClient http = OnlineJobsTests.OtherDevice("user/login", "max@example.com", out token))
				{
					OnlineJobsTests.Post(http, "game/submit", new Dictionary<string, string> { ["authtoken"] = token, ["gameId"] = NetworkController.Instance.Current.gameId.ToString(), ["victory"] = "-1" });
				}
				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("DailyQuestsCompleted(Clone)") != null, 20f));
				PlayerLoop.RunSeconds(0.1f);
				Program.Tap("send DailyQuestsCompleted(Clone) SM_OnClick");
				PlayerLoop.RunSeconds(1f);
				Assert.Empty(CompleatedDailyQuestsContainer.Shared.quests);
			}
		}
	}
}
