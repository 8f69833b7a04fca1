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
				TextWriter console = Console.Out;
				StringWriter opened = new StringWriter();
				Console.SetOut(opened);
				try { Program.Tap("send GUI SM_OpenHelpPage"); }
				finally { Console.SetOut(console); }

				Assert.Matches(@"\[Application.OpenURL\] http\S*/guide/\?lang=", opened.ToString());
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

		// Job 27: an exception in the game shows the crash popup, and its report reaches the server.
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
			}
		}
	}
}
