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
				owned += card.amountValue;
			return owned;
		}

		// Job 13: a booster pack bought with coins through the shop costs its price and opens its three cards, unpacked with a tap;
		// the free-coins tab asks for a video, which the ad stand-in never has.
		[Fact]
		public void ABoosterBoughtWithCoinsOpensItsCards()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("una");
				int balance = ShopController.Instance.currentInventory.balance;
				int price = ShopController.Instance.GetProduct("booster.gold.gp").bonesCost;

				Menu.BuyABooster();

				BoosterPurchased opened = gui.viewBoosterPackPurchased.GetComponent<BoosterPurchased>();
				Assert.Equal(balance - price, ShopController.Instance.currentInventory.balance);
				Assert.Equal(3, opened.tableForSlots.transform.childCount);
				string log = Menu.Logged(() => { Program.Tap("send GUI/viewBoosterPackPurchased SM_UnpackBooster"); PlayerLoop.RunSeconds(4f); });
				Assert.True(opened.unpackTab.activeSelf);
				Assert.DoesNotContain("Exception", log);

				Program.Tap("send GUI SM_ShowShop");
				Program.Tap("send GUI/viewShop SM_ShowTabFreeCoins");
				Program.Tap("send GUI/viewShop/tabFreeCoins/buttonVideo SM_ShowTapJoyVideo");
				PlayerLoop.RunSeconds(1f);
				Assert.Contains("const_VideoIsNotAvailable", Program.Screen());
			}
		}

		// Job 13: real money goes to the store, whose stand-in answers unpaid: the pack is not bought and no coins are spent;
		// a restore asks the store, which holds no purchase, and says so.
		[Fact]
		public void ABoosterPaidWithMoneyIsNotBoughtUnpaid()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("uma");
				int balance = ShopController.Instance.currentInventory.balance;
				string log = Menu.Logged(() => { Menu.BuyABooster(true); PlayerLoop.RunSeconds(2f); });

				Assert.Contains("purchaseFailedEvent", log); // the shop's answer to the store's refusal
				Assert.Equal(balance, ShopController.Instance.currentInventory.balance);
				Assert.NotEqual(ViewType.BoosterPurchased, gui.viewPath.Peek().type);

				Program.Tap("send GUI/viewShop SM_RestorePurchases");
				PlayerLoop.RunSeconds(1f);
				Assert.Contains("const_RestorePurchases", Program.Screen());
			}
		}

		// Job 14: the craft screen, opened first after a login, lists the cards of three boosters; three cards that are not rare
		// (a rare one takes no tap) are crafted into one; the collection shows each card held.
		[Fact]
		public void ThreeCardsAreCraftedIntoOne()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("vic");
				for (int i = 0; i < 3; i++) { Menu.BuyABooster(); } // drawn at random: nine cards hold three that are not rare
				Menu.LogOut();
				Menu.Enter("viewLogin", "vic@example.com", null);

				Program.Tap("send GUI SM_ShowCraftCardsForm");
				Assert.Equal(9, CardsOwned());
				CraftCardsForm craft = gui.viewCraftCards.GetComponent<CraftCardsForm>();
				// A tap on each card row in turn until every slot holds a card.
				foreach (CraftCardPrefab row in craft.GetComponentsInChildren<CraftCardPrefab>())
					for (int i = 0; i < row.amount && craft.GetFreeSlot() != null; i++)
					{
						row.SM_CardClicked();
						PlayerLoop.RunSeconds(0.5f);
					}
				Assert.Null(craft.GetFreeSlot());

				Program.Tap("send GUI/viewCraftCards SM_CraftCard");
				Assert.True(PlayerLoop.RunUntil(() => CardsOwned() == 7, 10f));

				Program.Tap("send GUI SM_ShowPowerCardsForm");
				PlayerLoop.RunSeconds(2f);
				PowerCardsForm collection = gui.viewPowerCards.GetComponent<PowerCardsForm>();
				Assert.True(collection.enoughCardsObject.activeSelf);
				Assert.Equal(ShopController.Instance.currentCards.Length, collection.gridCards.GetComponentsInChildren<CardPrefab>().Length);
			}
		}

		// Job 15: right after sign-up the profile shows the player's rating and experience; an avatar of a pack bought in the shop
		// and team colours bought and picked on the profile are saved and sent to the server.
		[Fact]
		public void PickedAvatarAndTeamColoursAreSavedAndSent()
		{
			using (Play play = new Play(true))
			{
				GUIController gui = play.MainMenu();
				Menu.SignUp("wyn");
				Program.Tap("send GUI SM_ShowProfile");
				ProfileForm profile = gui.viewProfile.GetComponent<ProfileForm>();
				Assert.Equal("1000", profile.skillRatingLabel.text);
				Assert.Equal("0 / 100", profile.XPScoresLabel.text);

				Program.Tap("send GUI SM_ShowShop");
				Program.Tap("send GUI/viewShop SM_ShowTabAvatars");
				Program.Tap("send \"GUI/viewShop/gridAvatars/2StoreAvatars(Clone)\" SM_ButtonBuyClicked");
				Program.Tap("click \"GUI/TeamInfo/AvatarPackDescription(Clone)/buttonBuy\"");
				Program.Tap("send \"PurchaseConfirmation(Clone)\" SM_Choice1");
				Assert.True(PlayerLoop.RunUntil(() => ShopController.Instance.AlreadyOwned("avatars.pack2.gp"), 10f));
				Program.Tap("send GUI SM_ShowProfile");
				Program.Tap("send GUI/viewProfile SM_ShowChangeAvatarPopup");
				// The free pack's two avatars, then the bought pack's.
				Program.Tap("click \"ChangeAvatar(Clone)/grid/AvatarProfileButton(Clone)#3\"");
				Program.Tap("send \"ChangeAvatar(Clone)\" OnAcceptChangesEvent");
				PlayerLoop.RunSeconds(2f);
				Assert.Equal(5, PlayerPrefsExt.GetInt("avatar_id"));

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

				Assert.Equal(host.TeamColor.UID, PlayerPrefsExt.GetInt("color_host"));
				Assert.Equal(guest.TeamColor.UID, PlayerPrefsExt.GetInt("color_guest"));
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

				// The next page is empty: the row is not listed twice, and the tab shows the first page again.
				Program.Tap("send GUI/viewLeaderboards SM_ShowMore");
				PlayerLoop.RunSeconds(3f);
				Assert.Equal(1, board.leaderboardGrid.transform.childCount);
				Program.Tap("send GUI/viewLeaderboards SM_ShowGeneral");
				PlayerLoop.RunSeconds(3f);
				Assert.Equal(1, board.leaderboardGrid.transform.childCount);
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

				int[] limits = NetworkController.Instance.currentRanks.levelRanks;
				RanksForm ranks = gui.viewRanks.GetComponent<RanksForm>();
				Assert.Equal(ViewType.Ranks, gui.viewPath.Peek().type);
				Assert.True(limits.Length > 2);
				Assert.Equal("< " + limits[1], ranks.columns[1].labelAmount.GetComponent<UILabel>().text);
				Assert.Equal(limits[1] + " – " + (limits[2] - 1), ranks.columns[2].labelAmount.GetComponent<UILabel>().text);
			}
		}

		/// <summary>The player places the first card of the hand on the tile and sends the turn.</summary>
		static void PlayATurn(string tile)
		{
			Program.Tap("click \"HUD(Clone)/slot1/CardView(Clone)\"");
			Program.Tap("click \"Hex - " + tile + "\"");
			PlayerLoop.RunSeconds(3f);
			Program.Tap("send HUD(Clone) SM_SubmitTurn");
			Program.Tap("send Confirm(Clone) SM_OnYes"); // action points left unused
			Assert.True(PlayerLoop.RunUntil(() => !GameController.Instance.IsGameSubmiting(), 10f));
		}

		// Job 17: the trophies tab lists the player's trophies on the server. A turn's counters reach the server,
		// which grants the first game's trophy: the player's next turn shows it with its title, and the tab then
		// shows each trophy's true progress.
		[Fact]
		public void ATurnsCountersGrantATrophyShownWithItsTitleAndProgress()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				Menu.AcceptChallenge("yul", "zoe");
				OnlineMatchJobTests.Leave();
				Menu.LogOut();
				Menu.Enter("viewLogin", "yul@example.com", null);

				OnlineMatchJobTests.OpenTheGame("yul");
				PlayATurn("(1, 2)");
				OnlineMatchJobTests.Leave();
				OnlineMatchJobTests.OpenTheGame("zoe");
				PlayATurn("(3, 2)");
				OnlineMatchJobTests.Leave();
				OnlineMatchJobTests.OpenTheGame("yul");
				PlayATurn("(1, 1)");
				Assert.Equal("First battle", GameObject.Find("ProfileTrophyInfo(Clone)").GetComponent<ProfileTrophyInfo>().title.text);
				OnlineMatchJobTests.Leave();

				Program.Tap("send GUI SM_ShowProfile");
				Program.Tap("send GUI/viewProfile SM_ShowTabTrophies");
				PlayerLoop.RunSeconds(2f);
				Assert.True(UserController.Instance.HasAchievment("first.game"));
				Assert.Equal(UserController.Instance.userTrophies.trophies.Length, GUIController.Instance.viewProfile.GetComponent<ProfileForm>().trophiesList.transform.childCount);
				ProfileTrophy veteran = System.Array.Find(GUIController.Instance.viewProfile.GetComponentsInChildren<ProfileTrophy>(), row => row.Tropy.code == "veteran");
				veteran.SendMessage("SM_ShowTrophyDetails"); // the row's tap
				ProfileTrophyInfo info = GameObject.Find("ProfileTrophyInfo(Clone)").GetComponent<ProfileTrophyInfo>();
				Assert.Equal("Veteran", info.title.text);
				Assert.Equal("20%", info.progressLabel.text); // one game of five
			}
		}

		// Job 18: the profile's daily-quests tab shows the quests and counts down to the next ones; it opens again as well.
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

				Program.Tap("send GUI/viewProfile SM_ShowTabProfile");
				string log = Menu.Logged(() => { Program.Tap("send GUI/viewProfile SM_ShowTabDailyTabs"); PlayerLoop.RunSeconds(2f); });
				Assert.DoesNotContain("Exception", log);
				Assert.Equal(2, profile.dailyQuestsList.transform.childCount);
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
				Menu.LogOut();
				Menu.Enter("viewLogin", "zoe@example.com", null, false);
				Assert.Equal(ViewType.Splash, gui.viewPath.Peek().type);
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
