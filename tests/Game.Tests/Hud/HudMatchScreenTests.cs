/*
 * Drives the HUD over a standalone match purely through Messenger broadcasts. The constructor
 * builds the HUD object while it is inactive, wires every field it reads to a named child object,
 * and then activates it. Each test broadcasts a match message and checks the widgets, and Dispose
 * deactivates the HUD before disposing the match.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The in-match screen (HUD) over a standalone match: its handlers follow the match's messages.
	/// </summary>
	public class HudMatchScreenTests : System.IDisposable
	{
		readonly StandaloneMatch match = new StandaloneMatch();
		readonly GameController controller;
		readonly GameObject hudObject;
		readonly HUD hud;

		/// <summary>
		/// Children are attached through transform.parent, which keeps their world placement.
		/// </summary>
		static T Child<T>(GameObject parent, string name) where T : Component
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			return child.AddComponent<T>();
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			return child;
		}

		/// <summary>
		/// The HUD colours the slider's foreground sprite, so the bar needs one.
		/// </summary>
		static UISlider Bar(GameObject parent, string name)
		{
			UISlider bar = Child<UISlider>(parent, name);
			bar.foregroundWidget = Child<UISprite>(bar.gameObject, "Foreground");
			return bar;
		}

		public HudMatchScreenTests()
		{
			controller = match.controller;
			hudObject = new GameObject("HUD");
			// Kept inactive while the fields are wired, so that activation at the end sees all of
			// them and registers the listeners Dispose removes.
			hudObject.SetActive(false);
			hud = hudObject.AddComponent<HUD>();
			hud.team1HelthPointer = Child(hudObject, "team1HelthPointer");
			hud.team2HelthPointer = Child(hudObject, "team2HelthPointer");
			hud.BlackScreen = Child(hudObject, "BlackScreen");
			hud.reinforcment1Button = Child<UISprite>(Child(hudObject, "Reinforcement1"), "Icon");
			hud.reinforcment2Button = Child<UISprite>(Child(hudObject, "Reinforcement2"), "Icon");
			hud.slots = new[] { Child(hudObject, "Slot0"), Child(hudObject, "Slot1") };
			hud.playerLabel = Child(hudObject, "playerLabel");
			hud.speechBoard = Child(hudObject, "speechBoard");
			hud.gameStateLabel = Child(hudObject, "gameStateLabel");
			// The win/loss test reads this Label and Rays child.
			Child<UILabel>(hud.gameStateLabel, "Label");
			Child(hud.gameStateLabel, "Rays");
			hud.team1HealthBar = Bar(hudObject, "team1HealthBar");
			hud.team2HealthBar = Bar(hudObject, "team2HealthBar");
			hud.inGameCameraObj = Child(hudObject, "GameCamera");
			hud.currentTeamColorSprite = Child<UISprite>(hudObject, "currentTeamColorSprite");
			hud.cardsCounterLabel = Child<UILabel>(hudObject, "cardsCounterLabel");
			hud.deck = Child(hudObject, "deck");
			hud.carousel = Child<Carousel>(hudObject, "carousel");
			hudObject.SetActive(true);
		}

		public void Dispose()
		{
			// Disabling first takes the HUD's listeners off the Messenger.
			hudObject.SetActive(false);
			match.Dispose();
		}

		[Fact]
		public void HealthBarFollowsTheTeamsUnits()
		{
			// Two team-one units with 10 health each give the team 20 health in total.
			BaseUnit hurt = match.Put<BaseUnit>(1, 1, Team.TEAM_1, 10);
			match.Put<BaseUnit>(1, 2, Team.TEAM_1, 10);

			hurt.SetCurrentHealthBase(4);
			Messenger.Broadcast<BaseUnit>("OnUnitHealthChanged", hurt);

			// 14 of 20 health: 70%, the medium colour.
			Assert.Equal(0.7f, hud.team1HealthBar.value, 3);
			Assert.Equal(GameSettings.instance.mediumHPBarColor, hud.team1HealthBar.foregroundWidget.color);
		}

		/// <summary>
		/// Adds a card to the controller's current deck and puts it in the hand; every card shares
		/// the view given here.
		/// </summary>
		Card HandCard(GameObject view)
		{
			Card card = new GameObject("Card").AddComponent<Card>();
			card.deck = controller.CurrentDeck;
			controller.CurrentDeck.cards.Add(card);
			card.cardView = view;
			card.setCardState(Card.CardState.IN_HAND);
			return card;
		}

		[Fact]
		public void HandIsDealtAtTurnStartLosesAPlayedCardAndGetsItBackOnUndo()
		{
			GameObject view = new GameObject("CardView");
			// The view template gets Pointer, Icon and Name children.
			new GameObject("Pointer").transform.parent = view.transform;
			Child<UISprite>(view, "Icon");
			Child<UILabel>(view, "Name");
			Card first = HandCard(view);
			Card second = HandCard(view);

			Messenger.Broadcast("OnTurnStart");
			Assert.NotNull(first.viewObj);
			// Each dealt card gets its own slot, and its view is parented under that slot.
			Assert.NotSame(first.slot, second.slot);
			Assert.Same(first.slot.transform, first.viewObj.transform.parent);

			first.setCardState(Card.CardState.USED);
			// The used card is announced with no tile, and a frame is run so that removing its
			// view takes effect.
			Messenger.Broadcast<Card, Tile>("OnCardUsed", first, null);
			UnityEngine.Internal.PlayerLoop.RunFrame();
			Assert.True(first.viewObj == null);
			Assert.NotNull(second.viewObj);

			first.setCardState(Card.CardState.IN_HAND);
			Messenger.Broadcast("OnUndoCard");
			Assert.NotNull(first.viewObj);
			// Undo puts the view back at its slot's origin.
			Assert.Equal(Vector3.zero, first.viewObj.transform.localPosition);
		}

		[Fact]
		public void WinShowsTheVictoryBannerAndALossTheDefeat()
		{
			PropertyInfo state = typeof(GameController).GetProperty("CurrentGameState");
			// CurrentGameState has a non-public setter, so reflection is used to set it.
			state.GetSetMethod(true).Invoke(controller, new object[] { GameState.Won });
			Messenger.Broadcast("ShowGameStateLabel");

			UILabel label = hud.gameStateLabel.GetComponentInChildren<UILabel>();
			Assert.True(hud.gameStateLabel.activeSelf);
			Assert.Equal(Localization.Localize("const_Victory"), label.text);
			// Rays are shown for a victory and hidden for a defeat.
			Assert.True(hud.gameStateLabel.transform.Find("Rays").gameObject.activeSelf);

			state.GetSetMethod(true).Invoke(controller, new object[] { GameState.Lost });
			Messenger.Broadcast("ShowGameStateLabel");
			Assert.Equal(Localization.Localize("const_Defeat"), label.text);
			Assert.False(hud.gameStateLabel.transform.Find("Rays").gameObject.activeSelf);
		}
	}
}
