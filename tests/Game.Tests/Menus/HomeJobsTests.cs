using System;
using System.IO;
using StandInPlayer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// Jobs 21 and 23-27 (shared/JOBS.md) typed into the Player's main scene (the crash report against the server stand-in).
	public class HomeJobsTests
	{
		/// <summary>What a tap prints (the device stand-in prints what it opens).</summary>
		static string Printed(string tap)
		{
			TextWriter console = Console.Out;
			StringWriter printed = new StringWriter();
			Console.SetOut(printed);
			try { Program.Tap(tap); }
			finally { Console.SetOut(console); }
			return printed.ToString();
		}

		// Job 23: the credits screen builds one block for each entry of the credits data file.
		[Fact]
		public void TheCreditsScreenShowsEachEntryOfTheDataFile()
		{
			using (Play play = new Play())
			{
				GUIController gui = play.MainMenu();
				Program.Tap("send GUI SM_ShowCreditsForm");
				PlayerLoop.RunSeconds(1f);

				CreditsForm credits = gui.viewCredits.GetComponent<CreditsForm>();
				Assert.Equal(CreditsConfig.Instance.GetBlockCount(), credits.panel.transform.childCount);
				Assert.Contains("\"The design team\"", Program.Screen());
			}
		}

		// Job 24: the menu's help button opens the guide page in the player's language (the device stand-in prints it).
		[Fact]
		public void TheHelpButtonOpensTheGuidePage()
		{
			using (Play play = new Play())
			{
				play.MainMenu();
				Assert.Matches(@"\[Application.OpenURL\] http\S*/guide/\?lang=", Printed("send GUI SM_OpenHelpPage"));
			}
		}

		// Job 26: rating in the rate-us popup puts the next question off for a year.
		[Fact]
		public void RatingPutsTheNextQuestionOffForAYear()
		{
			using (Play play = new Play())
			{
				play.MainMenu();
				Program.Tap("click Services");
				Assert.NotNull(GameObject.Find("RateUs(Clone)"));

				Program.Tap("send \"RateUs(Clone)\" SM_RateUs");

				Assert.Null(GameObject.Find("RateUs(Clone)"));
				DateTime next = DateTime.Parse(PlayerPrefsExt.GetString("NextReviewTime"));
				Assert.True(next > DateTime.Now.AddDays(364));
			}
		}

		// Job 26: the invite button hands its title and message on to Facebook's request dialog (the stand-in: not signed in).
		[Fact]
		public void TheInviteGoesToFacebooksRequestDialog()
		{
			using (Play play = new Play())
			{
				play.MainMenu();
				Assert.Contains("FacebookAndroid.showDialog apprequests title=const_InviteFriend, method=apprequests, message=const_FBInviteMsg:", Printed("send GUI SM_OnInvite"));
			}
		}

		// Job 26: a reply from a server whose version is newer than the build's (here the next run's sign-in) opens the
		// new-version popup; the same version opens none.
		[Theory]
		[InlineData("1.1", true)]
		[InlineData("1.0", false)]
		public void ANewerServerVersionOpensTheNewVersionPopup(string version, bool popup)
		{
			Environment.SetEnvironmentVariable("GAME_APP_VERSION", version);
			try
			{
				using (Play play = new Play(true))
				{
					play.MainMenu();
					Menu.SignUp("val");
					play.LaterRun();
					Assert.Equal(popup, GameObject.Find("NewVersion(Clone)") != null);
				}
			}
			finally { Environment.SetEnvironmentVariable("GAME_APP_VERSION", null); }
		}

		// Job 27: an exception in the game shows the crash popup, and its report reaches the server, once.
		[Fact]
		public void AnExceptionIsShownAndReportedToTheServer()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				int reports = StandInServer.State.Reports.Count;

				Debug.LogException(new InvalidOperationException("broken on purpose"));
				PlayerLoop.RunSeconds(2f);

				Assert.Contains("\"error_AppCrash\"", Program.Screen());
				Assert.True(PlayerLoop.RunUntil(() => StandInServer.State.Reports.Count > reports, 10f));
				Assert.Contains(StandInServer.State.Reports, report => report.Contains("broken on purpose"));
				PlayerLoop.RunSeconds(2f);
				Assert.Equal(reports + 1, StandInServer.State.Reports.Count);
			}
		}
	}
}
