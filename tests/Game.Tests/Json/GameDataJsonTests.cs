/*
 * Reads challenge pack and card records from short-key JSON into the game's classes, checks a trip
 * back through JSON text, checks how star rewards are paid, and checks the two ways a card's loss
 * prevention can be written.
 */
using Xunit;

namespace Game.Tests
{
	// Rules the mission and card jobs rest on: the data files' records read into the classes the
	// screens and the match use, and survive a trip through JSON text.
	public class GameDataJsonTests
	{
		/// <summary>
		/// The second challenge lists the first one's uid, 100, as its requirement; the first has
		/// three star rewards worth 10, 20 and 30 gold.
		/// </summary>
		const string PackJson = "{\"u\":10001,\"n\":\"pack_first\",\"ch\":[{\"u\":100,\"n\":\"ch_tutorial\",\"Number\":1,\"requirements\":[],"
			+ "\"p\":{\"X\":-200,\"Y\":0},\"cr\":{\"r\":[{\"c\":10,\"e\":0},{\"c\":20,\"e\":0},{\"c\":30,\"e\":0}]},\"mentorName\":\"mentor_name\"},"
			+ "{\"u\":101,\"Number\":2,\"requirements\":[100]}]}";

		[Fact]
		public void ChallengePackReadsTheCacheFormAndRoundTrips()
		{
			ChallengePack pack = PackJson.toObject<ChallengePack>();

			Assert.Equal(10001, pack.uid);
			Assert.Equal(new[] { 100, 101 }, pack.challengesUIDS.ToArray());
			Challenge first = pack.challenges[0];
			Assert.Equal(-200, first.point.X);
			Assert.Equal(Challenge.ChallengeTypeKind.First, first.ChallengeType);
			Assert.Equal(new[] { 100 }, pack.challenges[1].requirements);

			ChallengePack copy = pack.ToJsonString().toObject<ChallengePack>();
			Assert.Equal(10001, copy.uid);
			Assert.Equal("mentor_name", copy.challenges[0].mentorName);
			Assert.Equal(30, copy.challenges[0].challengeReward.rewards[2].gold);
		}

		[Fact]
		public void OnlyNewlyEarnedStarsAreRewarded()
		{
			ChallengeReward reward = PackJson.toObject<ChallengePack>().challenges[0].challengeReward;

			// Going from 1 star to 3 pays stars two and three: 20 + 30 = 50.
			reward.AcceptChallengeRewards(1, 3);
			Assert.Equal(50, reward.reward.gold);

			// Going from 3 stars to 2 earns no new star, so 0 is paid.
			reward.AcceptChallengeRewards(3, 2);
			Assert.Equal(0, reward.reward.gold);
		}

		[Theory]
		[InlineData("true", Card.LossPrevention.ALWAYS)]
		[InlineData("1", Card.LossPrevention.IN_HAND)]
		public void CardDataReadsLossPreventionAsBoolOrNumber(string value, Card.LossPrevention expected)
		{
			// Written as a bool, true reads as ALWAYS; written as a number, 1 reads as IN_HAND.
			Assert.Equal(expected, ("{\"j\":{},\"preventLoss\":" + value + "}").toObject<CardData>().preventLoss);
		}
	}
}
