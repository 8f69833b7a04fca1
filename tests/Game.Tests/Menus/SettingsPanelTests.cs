using StandInPlayer;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// Job 21 as the Player's taps: the home screen's settings button slides the settings open; the panel shows the saved
	// options, and its switches write them back.
	public class SettingsPanelTests
	{
		[Fact]
		public void TheSwitchesShowAndFlipTheSavedOptions()
		{
			using (Play play = new Play())
			{
				GameSettings.Instance.SetBool(GameSettings.Options.MUSIC_MUTE, true);
				GUIController gui = play.MainMenu();
				Program.Tap("send GUI/viewSplash SM_ShowSettings");
				Assert.True(gui.viewSplash.GetComponent<MainMenuForm>().settings.isOpened);
				string panel = "GUI/viewSplash/settings/slidePanel/panel/";
				Assert.False(Program.Find(panel + "buttonMusic").GetComponent<ToggleCheckbox>().isChecked);
				Assert.True(Program.Find(panel + "buttonSound").GetComponent<ToggleCheckbox>().isChecked);
				bool accept = GameSettings.Instance.AcceptBlitzMove;

				Program.Tap("click " + panel + "buttonMusic");
				Program.Tap("click " + panel + "buttonSound");
				Program.Tap("click " + panel + "buttonAccept");

				Assert.False(GameSettings.Instance.GetBool(GameSettings.Options.MUSIC_MUTE));
				Assert.True(GameSettings.Instance.GetBool(GameSettings.Options.SOUND_MUTE));
				Assert.Equal(!accept, GameSettings.Instance.AcceptBlitzMove);
			}
		}
	}
}
