using UnityEngine;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// Job 12: tutorial 100 played from the missions data through the Player's match scene. The
	// tutorial lets the player make only the moves its script asks for (pointers and teacher messages
	// on the way), plays the AI's scripted turn itself, and ends in victory once the orc is dead.
	public class TutorialJobTests
	{
		static T Find<T>() where T : Object
		{
			return (T)Object.FindObjectOfType(typeof(T));
		}

		static void Click(Point point)
		{
			Messenger.Broadcast<Tile>("OnTileClick", GridManager.Instance.Grid.GetCell(point));
			PlayerLoop.RunSeconds(1f);
		}

		static void CloseTeacherMessages()
		{
			for (int i = 0; i < 5 && Find<TutorialTeacherPopup>() != null; i++)
			{
				Find<TutorialTeacherPopup>().SendMessage("SM_ClosePopup");
				PlayerLoop.RunSeconds(1f);
			}
		}

		[Fact]
		public void TutorialIsPlayedThroughItsScriptToVictory()
		{
			using (Play play = new Play())
			{
				play.ToMainMenu();
				ChallengesForm.currentChallengePack = ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(100);
				SceneLoader.LoadChallenge(ChallengesConfigCacheManager.Instance.GetChallengeByUID(100));
				Assert.True(PlayerLoop.RunUntil(() => Find<WelcomeMessageMentor>() != null, 20f));
				Find<WelcomeMessageMentor>().SendMessage("SM_Continue");
				Assert.True(PlayerLoop.RunUntil(() => TutorialAI.Instance.WelcomeMessageClosed, 5f));
				PlayerLoop.RunSeconds(1f);
				GameController match = GameController.Instance;

				// The first scripted move is the knight's: the archer cannot be taken instead.
				Assert.True(TutorialAI.Instance.CanUseAnyUnit);
				Click(new Point(0, 2));
				Assert.Null(match.SelectedUnit);

				for (int step = 0; step < 20 && match.CurrentGameState == GameState.Playing; step++)
				{
					TutorialAction action = TutorialAI.Instance.CurrentAction;
					if (match.IsAITurn || action == null)
					{
						PlayerLoop.RunSeconds(2f);
					}
					else if (action.actionUID == GameActionData.SUBMIT_MESSAGE_UID)
					{
						match.OnEndTurnClick();
						PlayerLoop.RunSeconds(3f);
					}
					else
					{
						Click(action.srcPoint);
						CloseTeacherMessages();
						Click(action.targetPoint);
						PlayerLoop.RunSeconds(2f);
					}
				}

				Assert.Equal(GameState.Won, match.CurrentGameState);
				Assert.Equal(2, match.CurrentTurnNumber());
			}
		}
	}
}
