using System.Linq;
using StandInPlayer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// Job 9 from the lobby, as the Player's taps: a challenge from another player is accepted with the free
	// team, and the online match opens on the game's own map with the player's starting hand dealt.
	public class OnlineMatchJobTests
	{
		[Fact]
		public void AnAcceptedChallengeOpensTheMatchWithBoardAndHand()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				Menu.AcceptChallenge("max", "lou");
				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("HUD(Clone)") != null, 20f));
				PlayerLoop.RunSeconds(3f);

				GameController game = GameController.Instance;
				Assert.Equal(GameMode.Online, GameController.gameMode);
				Assert.Equal(GameState.Playing, game.CurrentGameState);
				Assert.True(GameObject.Find("HexContainer").transform.childCount > 0);
				Assert.Equal(4, BaseUnit.GetAllUnits().Count); // the map's two strongholds and two rocks
				Assert.Equal(new[] { 101, 102, 103 }, game.CurrentDeck.GetDrawableCards().Select(card => card.GetUID()).OrderBy(uid => uid));
			}
		}
	}
}
