using StandInPlayer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// Jobs 13-18 and 25 (shared/JOBS.md) typed into the Player's main scene, against the server stand-in.
	public class ShopAndProfileJobsTests
	{
		static int CardsOwned()
		{
			int owned = 0;
			foreach (CardProfile card in ShopController.Instance.currentCards)
				owned += card.amount;
			return owned;
		}

		// Job 13: a booster pack bought with coins through the shop costs its price and opens its three cards.
		[Fact]
		public void ABoosterBoughtWithCoinsOpensItsCards()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("una");
				int balance = ShopController.Instance.currentInventory.balance;
				int price = ShopController.Instance.GetProduct("booster.gold.gp").price;

				Menu.BuyABooster();

				BoosterPurchased opened = gui.viewBoosterPackPurchased.GetComponent<BoosterPurchased>();
				Assert.Equal(balance - price, ShopController.Instance.currentInventory.balance);
				Assert.Equal(3, opened.tableForSlots.transform.childCount);
			}
		}

		// Job 13: real money goes to the store, whose stand-in answers unpaid: the pack is not bought and no coins are spent.
		[Fact]
		public void ABoosterPaidWithMoneyIsNotBoughtUnpaid()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("uma");
				int balance = ShopController.Instance.currentInventory.balance;
				System.Text.StringBuilder log = new System.Text.StringBuilder();
				Logs.Listener = (text, stackTrace, type) => log.AppendLine(text);
				try
				{
					Menu.BuyABooster(true);
					PlayerLoop.RunSeconds(2f);
				}
				finally { Logs.Listener = null; }

				Assert.Contains("purchaseFailedEvent", log.ToString()); // the shop's answer to the store's refusal
				Assert.Equal(balance, ShopController.Instance.currentInventory.balance);
				Assert.NotEqual(ViewType.BoosterPurchased, gui.viewPath.Peek().type);
			}
		}

		// Job 14: three cards put in the crafting slots are crafted into one.
		[Fact]
		public void ThreeCardsAreCraftedIntoOne()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("vic");
				Menu.BuyABooster();
				// The card summary, as the set-up's extra-cards screen asks for it.
				ShopController.Instance.RequestSummary();
				Assert.True(PlayerLoop.RunUntil(() => ShopController.Instance.currentCards != null && CardsOwned() == 3, 10f));

				Program.Tap("send GUI SM_ShowCraftCardsForm");
				CraftCardsForm craft = gui.viewCraftCards.GetComponent<CraftCardsForm>();
				// A tap on each card row in turn until every slot holds a card.
				foreach (CraftCardPrefab row in craft.GetComponentsInChildren<CraftCardPrefab>())
					for (int i = 0; i < row.amount; i++)
					{
						row.SM_CardClicked();
						PlayerLoop.RunSeconds(0.5f);
					}
				Assert.Null(craft.GetFreeSlot());

				Program.Tap("send GUI/viewCraftCards SM_CraftCard");
				Assert.True(PlayerLoop.RunUntil(() => CardsOwned() == 1, 10f));
			}
		}

		// Job 15: team colours bought and picked on the profile are saved and sent to the server.
		[Fact]
		public void PickedTeamColoursAreSavedAndSent()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				Menu.SignUp("wyn");
				Program.Tap("send GUI SM_ShowProfile");
				Program.Tap("send GUI/viewProfile SM_ShowChangeColorPopup");
				Program.Tap("click \"GUI/TeamInfo/ColorsPackDescription(Clone)/buttonBuy\"");
				Program.Tap("send \"PurchaseConfirmation(Clone)\" SM_Choice1");
				Assert.True(PlayerLoop.RunUntil(() => ShopController.Instance.AlreadyOwned("colors.pack.gp"), 10f));

				Program.Tap("send GUI/viewProfile SM_ShowChangeColorPopup");
				ChangeColorPopup popup = Program.Find("ChangeColor(Clone)").GetComponent<ChangeColorPopup>();
				TeamColorProfileButton host = popup.hostColorSprites[0], guest = popup.guestColorSprites[0];
				Program.Tap("send \"ChangeColor(Clone)/hostColor1\" SM_OnActivate true");
				Program.Tap("send \"ChangeColor(Clone)/guestColor1\" SM_OnActivate true");
				Program.Tap("send \"ChangeColor(Clone)\" OnAcceptChangesEvent");
				PlayerLoop.RunSeconds(2f);

				Assert.Equal(host.TeamColor.id, PlayerPrefsExt.GetInt("color_host"));
				Assert.Equal(guest.TeamColor.id, PlayerPrefsExt.GetInt("color_guest"));
				Assert.False(NetworkController.IsProfileDirty);
			}
		}

		// Job 16: the leaderboards list the players of the server's scoreboard, the new player among them.
		[Fact]
		public void TheLeaderboardListsTheNewPlayer()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("jo");

				Program.Tap("send GUI SM_ShowLeaderboards");
				PlayerLoop.RunSeconds(3f);

				LeaderboardsForm board = gui.viewLeaderboards.GetComponent<LeaderboardsForm>();
				Assert.Equal(ViewType.Leaderboards, gui.viewPath.Peek().type);
				Assert.Equal(1, board.leaderboardGrid.transform.childCount);
				Assert.Contains("\"jo\"", Program.Screen());
			}
		}

		// Job 16, the ranks screen: each rank column shows its range of rating points from the server's limits.
		[Fact]
		public void TheRanksScreenShowsEachRanksRange()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("xia");
				Program.Tap("send GUI SM_ShowRanks");
				PlayerLoop.RunSeconds(3f);

				int[] limits = NetworkController.Instance.currentRanks.rankRange;
				RanksForm ranks = gui.viewRanks.GetComponent<RanksForm>();
				Assert.Equal(ViewType.Ranks, gui.viewPath.Peek().type);
				Assert.True(limits.Length > 2);
				Assert.Equal("< " + limits[1], ranks.columns[1].labelAmount.GetComponent<UILabel>().text);
				Assert.Equal(limits[1] + " – " + (limits[2] - 1), ranks.columns[2].labelAmount.GetComponent<UILabel>().text);
			}
		}

		// Job 17: the profile's trophies tab lists one row for each of the player's trophies on the server.
		[Fact]
		public void TheTrophiesTabListsTheServersTrophies()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("yul");
				Program.Tap("send GUI SM_ShowProfile");
				Program.Tap("send GUI/viewProfile SM_ShowTabTrophies");
				PlayerLoop.RunSeconds(2f);

				int trophies = UserController.Instance.userTrophies.trophies.Length;
				Assert.True(trophies > 0);
				Assert.Equal(trophies, gui.viewProfile.GetComponent<ProfileForm>().trophiesList.transform.childCount);
			}
		}

		// Job 18: the profile's daily-quests tab shows the quests and counts down to the next ones.
		[Fact]
		public void TheDailyQuestsTabShowsTheQuestsAndTheTimeToTheNextOnes()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("eve");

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

		// Job 18, on the home screen: the quests loaded at sign-in open the daily quests popup.
		[Fact]
		public void TheSignInQuestsOpenTheDailyQuestsPopup()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("zoe");
				Assert.Equal(ViewType.Splash, gui.viewPath.Peek().type);

				// The sign-in's quests request (nothing in the menus asks for it on its own).
				NetworkController.Instance.DailyQuests(0, string.Empty, null, true);
				Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType(typeof(DailyQuestsPopup)) != null, 10f));
				Assert.NotEqual(string.Empty, ((DailyQuestsPopup)Object.FindObjectOfType(typeof(DailyQuestsPopup))).progress.text);
			}
		}

		// Job 25: the wheel button loads the wheel's screen; the day's spin pays its prize (the top bar's coins change by it),
		// a second one shows the server's refusal, and back returns to the menu.
		[Fact]
		public void TheDaysSpinPaysOnce()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				Menu.SignUp("amy");
				string coins = "GUI/topBar/labelCoins";
				int before = int.Parse(Program.Find(coins).GetComponent<UILabel>().text);
				Program.Tap("send GUI SM_Wheel");
				Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "WheelOfFortune", 10f));

				Program.Tap("send Wheel SM_Spin");
				PlayerLoop.RunSeconds(2f);
				int prize = int.Parse(Program.Find("Wheel/prize").GetComponent<UILabel>().text);
				Assert.NotEqual(0, prize);
				Program.Tap("send Wheel SM_Spin");
				PlayerLoop.RunSeconds(2f);
				Assert.Contains("\"error_WheelNotAvailable\"", Program.Screen());

				Program.Tap("send Wheel SM_OnBack");
				Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "Main", 10f));
				PlayerLoop.RunSeconds(3f);
				Assert.Equal(before + prize, int.Parse(Program.Find(coins).GetComponent<UILabel>().text));
			}
		}
	}
}
