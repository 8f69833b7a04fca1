using System.Linq;
using StandInPlayer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// Job 10 as the Player's taps: two players on one device, each with a team of their own, take turns, each placing a unit
	// from the hand (a card played and undone first is back in the hand); the black screen hands the device over, the next
	// player sees the turn replayed, and a later run goes on with the saved game (where Replay plays the turn again).
	public class HotSeatJobTests
	{
		/// <summary>The player whose turn it is places the first card's unit, submits, and hands the device over: the match loads again.</summary>
		static void PlaceAUnitAndSubmit(string tile)
		{
			GameController game = GameController.Instance;
			Program.Tap("click \"HUD(Clone)/slot1/CardView(Clone)\"");
			Program.Tap("click \"" + tile + "\"");
			PlayerLoop.RunSeconds(2f);
			Program.Tap("send HUD(Clone) SM_SubmitTurn");
			Program.Tap("send Confirm(Clone) SM_OnYes");
			Program.Tap("send HUD(Clone) SM_ClickOnBlackScreen");
			Assert.True(PlayerLoop.RunUntil(() => GameController.Instance != game, 10f));
		}

		static bool TurnOf(Team team)
		{
			GameController game = GameController.Instance;
			// A loaded match has begun its turn once it has a turn to undo and replays no longer.
			return game != null && game.UndoStackSize() > 0 && !game.IsReplaying() && game.CurrentTeam == team && GameObject.Find("HUD(Clone)/slot2/CardView(Clone)") != null;
		}

		static string Units()
		{
			return string.Join(",", BaseUnit.GetAllUnits().Where(unit => unit.team != Team.NONE).Select(unit => unit.name.Replace("(Clone)", "") + "/" + unit.team).OrderBy(name => name));
		}

		[Fact]
		public void TwoPlayersTakeTurnsOnOneDeviceAndTheGameIsSaved()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				Menu.SignUp("ann");
				Program.Tap("send GUI SM_SetHotSeatMode");
				PlayerLoop.RunSeconds(2f);
				Menu.PlayWithTheFreeTeam();
				Menu.PlayWithTheFreeTeam("FreeTeam(Clone)#2"); // the second player takes the other team
				Assert.True(PlayerLoop.RunUntil(() => TurnOf(Team.TEAM_1), 30f));
				Assert.Equal("Stronghold/TEAM_1,Stronghold/TEAM_2", Units());
				Program.Tap("click \"HUD(Clone)/slot3/CardView(Clone)\"");
				Program.Tap("click \"Hex - (1, 2)\"");
				PlayerLoop.RunSeconds(2f);
				Assert.Equal("1", Program.Find("HUD(Clone)/undoButton/label").GetComponent<UILabel>().text); // the undo button counts the action and takes a tap
				Assert.True(Program.Find("HUD(Clone)/undoButton/buttonUndo").GetComponent<BoxCollider>().enabled);
				Program.Tap("click HUD(Clone)/undoButton/buttonUndo");
				PlayerLoop.RunSeconds(2f);
				Assert.Equal("Stronghold/TEAM_1,Stronghold/TEAM_2", Units());
				Assert.NotNull(GameObject.Find("HUD(Clone)/slot3/CardView(Clone)"));

				PlaceAUnitAndSubmit("Hex - (1, 2)");
				Assert.True(PlayerLoop.RunUntil(() => TurnOf(Team.TEAM_2), 30f));
				Assert.Equal("Knight/TEAM_1,Stronghold/TEAM_1,Stronghold/TEAM_2", Units());
				Assert.Equal(3, GameController.Instance.CurrentDeck.GetDrawableCards().Count);

				PlaceAUnitAndSubmit("Hex - (5, 1)"); // a free tile on either of the default maps
				Assert.True(PlayerLoop.RunUntil(() => TurnOf(Team.TEAM_1), 30f));
				Assert.Equal("Knight/TEAM_1,Orc/TEAM_2,Stronghold/TEAM_1,Stronghold/TEAM_2", Units());
				Assert.Equal(new[] { 102, 103 }, GameController.Instance.CurrentDeck.GetDrawableCards().Select(card => card.GetUID()).OrderBy(uid => uid)); // the undone card was saved in the hand
				// The teleporter card (an extra card, job 9) on the knight: selected, the knight shows the teleport's reach
				// beyond its move and attack.
				Ability teleporter = CardDataCacheManager.Instance.GetCachedCardById(301).card_ability.Clone();
				teleporter.Init();
				teleporter.ApplyAbility(null, GridManager.Instance.Grid.GetCell(1, 2), null);
				Program.Tap("click \"Hex - (1, 2)\"");
				Assert.True(Program.Find("Hex - (5, 2)").GetComponent<TileBehaviour>().reticle.reticleSpecial.activeSelf);

				// A later run: the hot-seat menu offers the saved game, and it goes on with the first player.
				play.LaterRun();
				Program.Tap("send GUI SM_SetHotSeatMode");
				Program.Tap("send GUI/viewHotSeat SM_ContinueGame");
				Assert.True(PlayerLoop.RunUntil(() => TurnOf(Team.TEAM_1), 30f));
				Assert.Equal("Knight/TEAM_1,Orc/TEAM_2,Stronghold/TEAM_1,Stronghold/TEAM_2", Units());
				// The pause popup's Replay, confirmed, plays the turn again from its start.
				Program.Tap("click \"HUD(Clone)/slot1/CardView(Clone)\"");
				Program.Tap("click \"Hex - (0, 1)\"");
				PlayerLoop.RunSeconds(2f);
				Assert.Equal(5, BaseUnit.GetAllUnits().Count(unit => unit.team != Team.NONE));
				Program.Tap("send HUD(Clone) SM_ShowPausePopup");
				Program.Tap("click HUD(Clone)/pausePopup/settings/buttonReplay");
				Program.Tap("send Confirm(Clone) SM_OnYes");
				PlayerLoop.RunSeconds(5f);
				Assert.Equal("Knight/TEAM_1,Orc/TEAM_2,Stronghold/TEAM_1,Stronghold/TEAM_2", Units());

				// A double tap on the other player's label (both taps inside 0.25 s, so no settling between), without the spyglass,
				// offers the spyglass.
				Program.Find("HUD(Clone)").SendMessage("SM_Team2LabelClicked");
				Program.Find("HUD(Clone)").SendMessage("SM_Team2LabelClicked");
				PlayerLoop.RunSeconds(1f);
				Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(SpyglassDescriptionPopup)));
			}
		}
	}
}
