using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Rule the hand's card carousel rests on: the card nearest the centre is the selected one.
	public class CarouselTests : System.IDisposable
	{
		readonly Play play = new Play();

		public void Dispose()
		{
			play.Dispose();
		}

		[Fact]
		public void CarouselFocusesTheCardNearestTheCentre()
		{
			Carousel carousel = new GameObject("Carousel").AddComponent<Carousel>();
			GameObject[] cards = new GameObject[3];
			for (int i = 0; i < cards.Length; i++)
			{
				cards[i] = new GameObject("Card" + i);
				carousel.LoadCard(cards[i]);
			}
			carousel.DispalyCardList();

			RoundItemController centre = carousel.GetLastSelectedItem(0f);

			// Three cards 15 degrees apart start at 75, 90 and 105 degrees: the middle one is centred.
			Assert.Same(cards[1], centre.gameObject);
			Assert.Same(carousel, centre.carousel);
		}
	}
}
