using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// J19: the settings panel's music switch shows the saved option and writes it back.
	public class SettingsPanelTests
	{
		[Fact]
		public void TheMusicSwitchShowsAndFlipsTheMuteOption()
		{
			using Play play = new Play();
			GameSettings.Instance.SetBool(GameSettings.Options.MUSIC_MUTE, false);
			Settings settings = null;
			UnityEngine.Internal.Scenes.Build(() => { settings = new GameObject("Settings").AddComponent<Settings>(); });
			// As the panel's data wires it: the switch reports to the panel's SM_PlayMusic.
			settings.buttonMusic.eventReceiver = settings.gameObject;
			settings.buttonMusic.functionName = "SM_PlayMusic";
			UnityEngine.Internal.PlayerLoop.RunFrame();
			Assert.True(settings.buttonMusic.isChecked);

			settings.buttonMusic.gameObject.SendMessage("OnClick");

			Assert.False(settings.buttonMusic.isChecked);
			Assert.True(GameSettings.Instance.GetBool(GameSettings.Options.MUSIC_MUTE));
		}
	}
}
