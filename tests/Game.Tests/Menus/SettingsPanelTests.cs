using StandInPlayer;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// Jobs 21 and 28 as the Player's taps: the home screen's settings button slides the settings open; the panel shows the
	// saved options, and its switches write them back. In Arabic a nickname and the credits are drawn shaped right to
	// left; the choice holds in a later run, and English is picked back.
	public class SettingsPanelTests
	{
		[Fact]
		public void TheSwitchesAndTheLanguageShowAndStoreTheSavedOptions()
		{
			using (Play play = new Play(true))
			{
				GameSettings.instance.SetBoolOption(GameSettings.Options.MUSIC_MUTE, true);
				GUIController gui = play.MainMenu();
				Program.Tap("send GUI/viewSplash SM_ShowSettings");
				Assert.True(gui.viewSplash.GetComponent<MainMenuForm>().settings.isOpened);
				string panel = "GUI/viewSplash/settings/slidePanel/panel/";
				Assert.False(Program.Find(panel + "buttonMusic").GetComponent<ToggleCheckbox>().isChecked);
				Assert.True(Program.Find(panel + "buttonSound").GetComponent<ToggleCheckbox>().isChecked);
				bool accept = GameSettings.instance.ShowAcceptMoveBlitz;

				Program.Tap("click " + panel + "buttonMusic");
				Program.Tap("click " + panel + "buttonSound");
				Program.Tap("click " + panel + "buttonAccept");

				Assert.False(GameSettings.instance.GetBoolOption(GameSettings.Options.MUSIC_MUTE));
				Assert.True(GameSettings.instance.GetBoolOption(GameSettings.Options.SOUND_MUTE));
				Assert.Equal(!accept, GameSettings.instance.ShowAcceptMoveBlitz);

				Menu.Enter("viewSignup", "ali@example.com", "Ali \u0633\u0644\u0627\u0645");
				Program.Tap("send " + panel + "languageAr SM_OnActivate true");
				gui = play.LaterRun();
				Program.Tap("send GUI SM_ShowProfile");
				PlayerLoop.RunSeconds(2f);
				Assert.Contains("\"\uFEE1\uFEFC\uFEB3 Ali\"", Program.Screen());
				Program.Tap("send GUI SM_ShowCreditsForm");
				PlayerLoop.RunSeconds(1f);
				Assert.Equal(CreditsConfig.Instance.GetBlocks().Count, gui.viewCredits.GetComponent<CreditsForm>().panel.transform.childCount);
				Assert.Contains("Title \"\uFEE2\uFEF4\uFEE4\uFEBC\uFE98\uFEDF\uFE8D\"", Program.Screen()); // the Arabic credits, shaped

				Program.Tap("send GUI SM_OnBack");
				Program.Tap("send GUI SM_OnBack");
				PlayerLoop.RunSeconds(1f);
				Program.Tap("send " + panel + "languageEn SM_OnActivate true");
				Assert.Equal("en", Localization.instance.currentLanguage);
			}
		}
	}
}
