/*
 * Checks the JSON layer that the game's data classes depend on. A grid config written to text and
 * read back keeps its fields, and a missing key leaves the class default. Ability effects parse
 * from numeric enum codes, and their clones are deep copies.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	// Rules the data jobs rest on: the game's data classes survive a trip through JSON text, absent
	// keys keep defaults, and ability effects read the cache's form and are copied per unit.
	public class JsonFoundationTests
	{
		[Fact]
		public void GridConfigRoundTripsThroughJsonText()
		{
			GridConfig config = new GridConfig { Width = 7, Height = 5, Symmetry = false };
			config.Items = new[] { new GridItem { Prefab = "Units/Knight", Team = Team.TEAM_2, Mirroring = Mirroring.none, Size = new[] { new Point(1, 2) }, Reward = 3 } };

			GridConfig copy = config.ToJsonString().toObject<GridConfig>();

			Assert.Equal(new object[] { 7, 5, false }, new object[] { copy.Width, copy.Height, copy.Symmetry });
			GridItem item = Assert.Single(copy.Items);
			// Size[0].Y reading 2 from Point(1, 2) shows the point's second argument survives as
			// Y.
			Assert.Equal(new object[] { "Units/Knight", Team.TEAM_2, Mirroring.none, 2, 3 }, new object[] { item.Prefab, item.Team, item.Mirroring, item.Size[0].Y, item.Reward });
		}

		[Fact]
		public void AbsentKeysKeepDefaults()
		{
			// Only "w" is given, and the assertion shows it fills Width; Height and Symmetry keep
			// their defaults of 9 and true.
			GridConfig config = "{\"w\":4}".toObject<GridConfig>();

			Assert.Equal(new object[] { 4, 9, true }, new object[] { config.Width, config.Height, config.Symmetry });
		}

		[Fact]
		public void AbilityEffectReadsTheCacheFormAndItsCloneIsIndependent()
		{
			// Enum fields arrive as numbers (6 and 0), and the first object leaves out isUse,
			// which still reads as true.
			List<AbilityEffect> effects = "[{\"effectType\":6,\"value\":2},{\"effectType\":0,\"value\":3,\"isUse\":false}]".arrayListFromJson().toList<AbilityEffect>();

			Assert.Equal(AbilityEffectType.HealthModifier, effects[0].effectType);
			Assert.Equal(2, effects[0].value.Value);
			Assert.True(effects[0].isUse);
			Assert.Equal(AbilityEffectType.PhysicalDamage, effects[1].effectType);
			Assert.False(effects[1].isUse);

			AbilityEffect clone = effects[0].Clone();
			// The original keeps 2 after the clone's value changes, so Clone copies the value
			// object instead of sharing it.
			clone.value.Value = 9;
			Assert.Equal(AbilityEffectType.HealthModifier, clone.effectType);
			Assert.Equal(2, effects[0].value.Value);
		}
	}
}
