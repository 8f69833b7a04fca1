using StandInPlayer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// Job 11 from the start, as the Player's taps: after another account's logout, a signed-up player opens the missions, the first
	// pack, and enters its second mission (the skirmish) through the mentor popup. The enemy is played
	// by AISimple ticking the Behave tree: after the player's turn it attacks the knight and walks its
	// orc around the dead knight towards the archer, then gives the turn back. The archer kills the orc:
	// the mission is won with its stars and its reward shown, and the player leaves to the menu, where the top bar
	// shows the server's balance with that reward. The third mission (the ambush) opens next; once it is won, the
	// pack's last entry, its chest, is claimed on the map and pays through the server.
	public class MissionJobTests
	{
		static T Find<T>() where T : Object
		{
			return (T)Object.FindObjectOfType(typeof(T));
		}

		static BaseUnit Unit(string name)
		{
			return BaseUnit.GetAllUnits().Find(unit => unit.name == name + "(Clone)");
		}

		static void Act(int fromX, int fromY, int toX, int toY)
		{
			Program.Tap("click \"Hex - (" + fromX + ", " + fromY + ")\"");
			Program.Tap("click \"Hex - (" + toX + ", " + toY + ")\"");
			PlayerLoop.RunSeconds(4f);
		}

		[Fact]
		public void SkirmishAgainstTheBehaveTreeIsWonWithItsReward()
		{
			using (Play play = new Play(true))
			{
				play.ToMainMenu();
				// Another account signed up and logged out before: its logout leaves the next one the missions.
				Menu.SignUp("Other");
				Menu.LogOut();
				Menu.SignUp("Skirmisher");
				ChallengesConfigCacheManager.Instance.SaveChallengeProgress(100, 2); // the tutorial (job 12, won on turn 2: 2 stars) is behind the player
				Program.Tap("send GUI SM_ShowLobby"); // a menu step syncs the profile: the tutorial's stars are paid
				PlayerLoop.RunSeconds(2f);
				UILabel coins = GameObject.Find("GUI/topBar").GetComponent<LabelMoneyController>().labelCoins;
				int balance = int.Parse(coins.text);
				Program.Tap("send GUI SM_ShowMissionsPack");
				Program.Tap("send ChallengePack(Clone) SM_ButtonClicked");
				PlayerLoop.RunSeconds(3f);
				Assert.Contains(Object.FindObjectsOfType<MissionPassedPrefab>(), row => row.Challenge.uid == 101);
				Program.Tap("send GUI/viewSubChallenges SM_LoadNextMission"); // the map's next-mission button opens the mentor
				Program.Tap("click TeacherButtons(Clone)/Right/ButtonNext");
				Assert.True(PlayerLoop.RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentGameState == GameState.Playing, 20f));
				Assert.Equal(GameMode.Challenge, GameController.gameMode);
				Assert.NotNull(GameController.Instance.GetComponent<AISimple>());
				Assert.True(PlayerLoop.RunUntil(() => Find<HintsMentor>() != null, 10f)); // the mentor's hint for the mission
				Program.Tap("send HintsMentor(Clone) SM_ClosePopup");

				Act(2, 2, 3, 2); // the knight hits the orc
				Assert.Equal(2, Unit("Orc").CurrentHealth);
				Act(1, 2, 0, 2); // the archer steps back: it walks west from its tile, and ends facing the way it walked
				Assert.True(Mathf.Abs(Mathf.DeltaAngle(Unit("Archer").Rotation, 270f)) < 1f);
				Program.Tap("send HUD(Clone) SM_SubmitTurn");
				Program.Tap("send Confirm(Clone) SM_OnYes"); // one action point left unused
				Assert.True(PlayerLoop.RunUntil(() => GameController.Instance.IsAITurn, 5f));
				Assert.True(PlayerLoop.RunUntil(() => !GameController.Instance.IsAITurn, 60f));
				Assert.True(Unit("Knight") == null || Unit("Knight").IsDead);
				Assert.Equal(new Point(1, 3), Unit("Orc").GetTile().PositionOnGrid);

				Act(0, 2, 1, 3); // the archer shoots the orc
				Assert.Equal(GameState.Won, GameController.Instance.CurrentGameState);
				Assert.True(ChallengesConfigCacheManager.Instance.GetChallengeStars(101) > 0);
				Program.Tap("send HUD(Clone) SM_SubmitTurn");
				string gold = Find<VictoryScreenChallenges>().labelGold.text;
				Assert.NotEqual("0", gold);
				Program.Tap("send VictoryChallenges(Clone) SM_ClosePopup");
				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("GUI") != null, 20f));
				coins = GameObject.Find("GUI/topBar").GetComponent<LabelMoneyController>().labelCoins;
				Assert.True(PlayerLoop.RunUntil(() => coins.text == (balance + int.Parse(gold)).ToString(), 10f)); // the server paid what the popup showed

				// The third mission (the ambush) opens from the map's next-mission button; the player leaves it.
				Assert.True(PlayerLoop.RunUntil(() => !SceneLoader.Instance.IsLoading, 10f)); // the loading curtains have opened
				PopupStack.Instance.CloseAll();
				Program.Tap("send GUI/viewSubChallenges SM_LoadNextMission");
				Program.Tap("click TeacherButtons(Clone)/Right/ButtonNext");
				Assert.True(PlayerLoop.RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentGameState == GameState.Playing, 20f));
				Assert.Equal(102, GameController.MapUID);
				Program.Tap("click HUD(Clone)/pausePopup/settings/buttonLeaveGame");
				if (GameObject.Find("Confirm(Clone)") != null) { Program.Tap("send Confirm(Clone) SM_OnYes"); }
				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("GUI") != null, 20f));

				// Once it is won, the pack's chest opens on the map: its claim pays through the server and the reward shows.
				Assert.True(PlayerLoop.RunUntil(() => !SceneLoader.Instance.IsLoading, 10f));
				ChallengesConfigCacheManager.Instance.SaveChallengeProgress(102, 1);
				PopupStack.Instance.CloseAll();
				Program.Tap("send GUI/viewSubChallenges SM_LoadNextMission");
				Program.Tap("send MissionMapReward(Clone) SM_ClaimReward");
				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("Reward(Clone)") != null, 10f));
				string chest = GameObject.Find("Reward(Clone)").GetComponent<RewardPopupController>().description.text;
				coins = GameObject.Find("GUI/topBar").GetComponent<LabelMoneyController>().labelCoins;
				Assert.True(PlayerLoop.RunUntil(() => coins.text == (balance + int.Parse(gold) + int.Parse(chest)).ToString(), 10f));
			}
		}
	}
}
