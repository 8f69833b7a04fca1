using StandInPlayer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// Job 24 in a match (hot seat), as the Player's taps: the help button turns help mode on, balloons stand over the units
	// and the controls, a control's balloon opens its help page (Help/Controls/UserReinforcement.xml), a unit's its info,
	// and the button turns help mode off.
	public class HelpModeJobTests
	{
		const string Balloons = "HUD(Clone)/hudRoot/helpBalloonContainerFor";

		static int Count(string container)
		{
			return Program.Find(Balloons + container).transform.childCount;
		}

		[Fact]
		public void TheHelpButtonPutsBalloonsOverUnitsAndControls()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				Menu.SignUp("hal");
				Program.Tap("send GUI SM_SetHotSeatMode");
				PlayerLoop.RunSeconds(2f);
				Menu.PlayWithTheFreeTeam();
				Menu.PlayWithTheFreeTeam();
				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("HUD(Clone)/slot2/CardView(Clone)") != null, 30f));

				Program.Tap("click HUD(Clone)/helpButton");
				Assert.True(HelpController.isHelpActive);
				Assert.Equal(BaseUnit.GetAllUnits().Count, Count("Units")); // the strongholds and the rocks
				Assert.Equal(2, Count("Controles"));

				Program.Tap("click \"" + Balloons + "Controles/helpBalloon(Clone)/New Game Object\"");
				ControllInfoPopup page = (ControllInfoPopup)Object.FindObjectOfType(typeof(ControllInfoPopup));
				Assert.Equal(Localization.Get("help_user_reinforcement"), page.labelName.text);
				PopupStack.Instance.CloseAll();
				Program.Tap("click \"" + Balloons + "Units/helpBalloonOrdinary(Clone)/New Game Object\"");
				UnitInfoPopup info = (UnitInfoPopup)Object.FindObjectOfType(typeof(UnitInfoPopup));
				Assert.Contains(info.labelName.text + ": " + info.labelType.text, new[] { "Stronghold: Building", "Rock: Obstacle" });
				PopupStack.Instance.CloseAll();

				Program.Tap("click HUD(Clone)/helpButton");
				Assert.False(HelpController.isHelpActive);
				Assert.Equal(0, Count("Units") + Count("Controles"));
			}
		}
	}
}
