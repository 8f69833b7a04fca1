using StandInPlayer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// Job 12 from the start, as the Player's taps: a new player signs up, starts the tutorial from the
	// first-launch popup, makes the moves the script allows (teacher messages on the way), submits,
	// watches the AI's scripted turn, kills the orc and leaves through the victory popup.
	public class TutorialJobTests
	{
		static T Find<T>() where T : Object
		{
			return (T)Object.FindObjectOfType(typeof(T));
		}

		static BaseUnit Unit(string name)
		{
			return BaseUnit.GetAllUnits().Find(unit => unit.name == name + "(Clone)");
		}

		// A tap on the tile, then one on the teacher's message if the tap opened one.
		static void Tap(int x, int y)
		{
			Program.Tap("click \"Hex - (" + x + ", " + y + ")\"");
			if (Find<TutorialTeacherPopup>() != null) { Program.Tap("send TutorialTeacher(Clone) SM_ClosePopup"); }
		}

		static void Move(int fromX, int fromY, int toX, int toY)
		{
			Tap(fromX, fromY);
			Tap(toX, toY);
			PlayerLoop.RunSeconds(4f);
		}

		[Fact]
		public void TutorialFromTheFirstLaunchPopupToVictory()
		{
			using (Play play = new Play(true))
			{
				play.ToMainMenu();
				Program.Tap("send GUI SM_ShowSignUpForm");
				Program.Tap("type GUI/viewSignup/Email tutorial@example.com");
				Program.Tap("type GUI/viewSignup/Password secret1");
				Program.Tap("send GUI/viewSignup SM_OnSubmit");
				PlayerLoop.RunSeconds(2f);
				Program.Tap("send FirstLaunchPopup(Clone) SM_StartTutorial");
				Assert.True(PlayerLoop.RunUntil(() => Find<WelcomeMessageMentor>() != null, 20f));
				Assert.Equal(GameMode.Tutorial, GameController.gameMode);
				Assert.NotNull(GameController.Instance.GetComponent<TutorialAI>());
				Program.Tap("send WelcomeMessageMentor(Clone) SM_Continue");
				PlayerLoop.RunSeconds(3f);

				Tap(0, 2); // the archer, not the unit the script names first: nothing is selected
				Assert.Null(GameController.Instance.SelectedUnit);
				Move(1, 2, 3, 2);
				Move(0, 2, 2, 2);
				Move(2, 2, 5, 2);
				Assert.Equal(new Point(3, 2), Unit("Knight").GetTile().PositionOnGrid);
				Assert.Equal(3, Unit("Orc").CurrentHealth);
				Program.Tap("send HUD(Clone) SM_SubmitTurn");
				Assert.True(PlayerLoop.RunUntil(() => !GameController.Instance.IsAITurn && GameController.Instance.numberCurrentTurn == 2, 30f));
				Assert.Equal(3, Unit("Knight").CurrentHealth); // the script's orc came, hit the knight and went back
				Assert.Equal(new Point(5, 2), Unit("Orc").GetTile().PositionOnGrid);

				Move(2, 2, 5, 2);
				Move(3, 2, 4, 2);
				Move(4, 2, 5, 2);
				Assert.Equal(GameState.Won, GameController.Instance.CurrentGameState);
				Assert.True(ChallengesConfigCacheManager.Instance.GetChallengeStars(100) > 0);
				Program.Tap("send HUD(Clone) SM_SubmitTurn");
				Assert.Equal("30", Find<VictoryScreenChallenges>().labelGold.text);
				Program.Tap("send VictoryChallenges(Clone) SM_ClosePopup");
				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("GUI") != null, 20f));
			}
		}
	}
}
