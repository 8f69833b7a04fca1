/*
 * Checks two rules for hand cards: a used card stops listening to its view's buttons, and its
 * state survives a save to card JSON and a load back. xUnit builds a new instance for every test,
 * so the caches are loaded and the Play is disposed per test.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Rules the hand rests on: a used card stops taking clicks from its view, and its state survives the turn data.
	public class CardViewTests : System.IDisposable
	{
		readonly Play play = new Play();

		public CardViewTests()
		{
			Play.LoadCaches();
		}

		public void Dispose()
		{
			play.Dispose();
		}

		[Fact]
		public void ExpiredCardStopsListeningToItsViewAndKeepsItsStateThroughJson()
		{
			Card card = new GameObject("Card").AddComponent<Card>();
			GameObject view = new GameObject("View");
			card.viewObj = view;
			UIButtonMessage own = view.AddComponent<UIButtonMessage>();
			own.target = card.gameObject;
			UIButtonMessage other = view.AddComponent<UIButtonMessage>();
			other.target = new GameObject("Other");
			card.setCardState(Card.CardState.USED);
			card.Counter = 2;

			// Only the button aimed at the card itself should be removed; the one aimed at another
			// object stays.
			card.RemoveCardListening();
			// The removed button is expected to be gone only after a frame has run.
			UnityEngine.Internal.PlayerLoop.RunFrame();
			Card copy = new GameObject("Copy").AddComponent<Card>();
			copy.LoadFromCardJson(card.SaveToCardJson());

			// The Unity-style comparison with null is what reports the destroyed component as
			// gone.
			Assert.True(own == null);
			Assert.NotNull(other.target);
			Assert.True(copy.IsUsed);
			Assert.Equal(2, copy.Counter);
			Assert.False(copy.IsInDestroyed);
		}
	}
}
