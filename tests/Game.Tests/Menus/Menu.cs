using StandInPlayer;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	/// <summary>What a user does again and again in the Player's main menu, typed as the Player's taps.</summary>
	static class Menu
	{
		/// <summary>What the game logs while the taps run (each line: its type, then its text).</summary>
		public static string Logged(System.Action taps)
		{
			System.Text.StringBuilder log = new System.Text.StringBuilder();
			Logs.Listener = (text, stackTrace, type) => log.AppendLine(type + " " + text);
			try { taps(); }
			finally { Logs.Listener = null; }
			return log.ToString();
		}

		/// <summary>Types into an input field (the forms keep what was typed before: the user clears the field first).</summary>
		public static void Type(string path, string text)
		{
			Program.Find(path).GetComponent<UIInput>().value = string.Empty;
			Program.Tap("type " + path + " " + text);
		}

		/// <summary>Signs up (form viewSignup) or logs in (viewLogin); with a nickname, picks it when asked; then closes the popups, unless told not to.</summary>
		public static void Enter(string form, string email, string nickname, bool closePopups = true)
		{
			Program.Tap("send GUI " + (form == "viewSignup" ? "SM_ShowSignUpForm" : "SM_ShowLoginForm"));
			Type("GUI/" + form + "/Email", email);
			Type("GUI/" + form + "/Password", "secret");
			Program.Tap("send GUI/" + form + " SM_OnSubmit");
			Assert.True(PlayerLoop.RunUntil(() => NetworkController.IsAuthenticated, 10f));
			PlayerLoop.RunSeconds(1f);
			if (nickname != null)
			{
				Type("GUI/viewName/Username", nickname);
				Program.Tap("send GUI/viewName SM_OnSubmit");
				Assert.True(PlayerLoop.RunUntil(() => NetworkController.IsComplete, 10f));
			}
			if (closePopups) { PopupStack.Instance.CloseAll(); }
		}

		public static void SignUp(string nickname)
		{
			Enter("viewSignup", nickname + "@example.com", nickname);
		}

		public static void LogOut()
		{
			Program.Tap("send GUI SM_Logout");
			PlayerLoop.RunSeconds(2f);
			PopupStack.Instance.CloseAll();
		}

		/// <summary>On the select-team screen: a free team (the first row, or the row given as NAME#N), then the extra-cards screen's Play.</summary>
		public static void PlayWithTheFreeTeam(string row = "FreeTeam(Clone)")
		{
			Program.Tap("send \"GUI/viewSelectTeam/grid/" + row + "\" SM_ShowInfo");
			Program.Tap("send \"GUI/viewSelectTeam/infoHolder/TeamDescriptionSmall(Clone)\" SM_ChooseTeam");
			PlayerLoop.RunSeconds(2f);
			Assert.Equal(ViewType.ExtraCards, GUIController.Instance.viewPath.Peek().type);
			Program.Tap("send GUI/viewExtraCards SM_PlayGame");
			PlayerLoop.RunSeconds(2f);
		}

		/// <summary>Finds a player by nickname on the challenge (friends) screen.</summary>
		public static void Find(string nickname)
		{
			Program.Tap("send GUI SM_ShowChallengeForm");
			Type("GUI/viewChallenge/Username", nickname);
			Program.Tap("send GUI/viewChallenge SM_OnSubmit");
			PlayerLoop.RunSeconds(2f);
		}

		/// <summary>Two new players; the challenger (with a booster's extra cards, if asked) challenges the other with the free team, then logs out.</summary>
		public static void Challenge(string challenger, string challenged, bool booster = false)
		{
			SignUp(challenged);
			LogOut();
			ChallengeAsANewPlayer(challenger, challenged, booster);
		}

		/// <summary>A new player (with a booster's extra cards, if asked) challenges a player already there with the free team, then logs out.</summary>
		public static void ChallengeAsANewPlayer(string challenger, string challenged, bool booster = false)
		{
			SignUp(challenger);
			if (booster) { BuyABooster(); }
			Find(challenged);
			Program.Tap("send GUI/viewChallenge SM_CreateGame");
			PlayerLoop.RunSeconds(2f);
			PlayWithTheFreeTeam();
			LogOut();
		}

		/// <summary>The challenged player logs in, opens the challenge from the lobby, accepts it and plays the free team.</summary>
		public static void AcceptChallenge(string challenger, string challenged, bool booster = false)
		{
			Challenge(challenger, challenged, booster);
			Enter("viewLogin", challenged + "@example.com", null);
			Program.Tap("send GUI SM_ShowLobby");
			PlayerLoop.RunSeconds(3f);
			Program.Tap("send \"GUI/viewLobby/grid/LobbyGame(Clone)\" SM_PlayGame");
			Program.Tap("send \"AcceptOrDecline(Clone)\" SM_OnAccepted");
			PlayerLoop.RunSeconds(2f);
			PlayWithTheFreeTeam();
		}

		/// <summary>Buys the shop's first booster pack through the shop's cards tab: with coins, or with real money (the confirmation's second choice).</summary>
		public static void BuyABooster(bool withMoney = false)
		{
			Program.Tap("send GUI SM_ShowShop");
			PlayerLoop.RunSeconds(2f);
			Program.Tap("send GUI/viewShop SM_ShowTabCards");
			PlayerLoop.RunSeconds(2f);
			Program.Tap("send \"GUI/viewShop/gridBoosters/StoreBooster(Clone)\" SM_ButtonBuyClicked");
			Program.Tap("click \"GUI/TeamInfo/BoosterPackDescription(Clone)/buttonBuy\"");
			Program.Tap("send \"PurchaseConfirmation(Clone)\" " + (withMoney ? "SM_Choice2" : "SM_Choice1"));
			Assert.True(PlayerLoop.RunUntil(() => withMoney || GUIController.Instance.viewPath.Peek().type == ViewType.BoosterPurchased, 10f));
		}

		public static int Games()
		{
			return NetworkController.Instance.currentGames.size + NetworkController.Instance.waitingGames.size;
		}
	}
}
