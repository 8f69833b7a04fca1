/*
 * Checks the match rules on a fresh standalone match per test, with the class constructor building
 * it and Dispose tearing it down. The helpers place units on the 5 x 5 board: fighters with 10
 * health and a melee ability that hits for 3, and flags with 5 health. Tests either run a unit's
 * abilities against a tile or apply a free ability with no caster. They then assert on health, the
 * controller's undo history and game state, target validity and the AI's choice.
 */
using System;
using Behave.Runtime;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The match rules on a standalone match: damage, undo, win and loss, targets, the AI.</summary>
	public class StandaloneMatchTests : IDisposable
	{
		/// <summary>
		/// The match is built in the field initializer, before the constructor body reads its
		/// controller and grid; xUnit makes a new instance for every test, so no test sees
		/// another's units.
		/// </summary>
		readonly StandaloneMatch match = new StandaloneMatch();
		readonly GameController controller;
		readonly HexGrid grid;

		public StandaloneMatchTests()
		{
			controller = match.controller;
			grid = match.grid;
		}

		public void Dispose()
		{
			match.Dispose();
		}

		Team Own { get { return match.Own; } }
		Team Other { get { return match.Other; } }

		T Put<T>(int x, int y, Team team, int health) where T : BaseUnit
		{
			return match.Put<T>(x, y, team, health);
		}

		/// <summary>
		/// The defaults give an adjacent-only attack on a live mortal enemy; every effect built
		/// here has value 3, so one hit takes 10 health to 7.
		/// </summary>
		static Ability Melee(AbilityEffectType attack, int rangeMin = 1, int rangeMax = 1, string condition = "IsAliveMortalEnemy")
		{
			Ability melee = new Ability { abilityType = AbilityType.Attack, rangeMin = rangeMin, rangeMax = rangeMax, expression = condition, directView = false, duration = AbilityDuration.Temporal, durationMax = 1000 };
			melee.effects.Add(new AbilityEffect { effectType = attack, value = new ApplicationValue { Value = 3 } });
			return melee;
		}

		/// <summary>
		/// Every fighter starts at 10 health and attacks physically unless told otherwise.
		/// </summary>
		BaseUnit Unit(int x, int y, Team team, AbilityEffectType attack = AbilityEffectType.PhysicalDamage)
		{
			BaseUnit unit = Put<BaseUnit>(x, y, team, 10);
			unit.AddAbilityHandler(Melee(attack));
			return unit;
		}

		/// <summary>A victory unit of the team (a flag that ends the game when destroyed).</summary>
		VictoryUnit Flag(int x, int y, Team team)
		{
			return Put<VictoryUnit>(x, y, team, 5);
		}

		[Fact]
		public void AttackDamageIsTwiceTheHitLessTheDefence()
		{
			BaseUnit knight = Unit(1, 2, Own);
			BaseUnit shaman = Unit(2, 1, Own, AbilityEffectType.MagicalDamage);
			BaseUnit orc = Unit(2, 2, Other);
			Ability shield = new Ability { name = "shield", abilityType = AbilityType.Other, effectType = FieldAbilityCheckType.Event, duration = AbilityDuration.Temporal, durationMax = 1000 };
			shield.effects.Add(new AbilityEffect { effectType = AbilityEffectType.PhysicalDefenceModifier, operation = ModifierOperation.AddToBasePerc, value = new ApplicationValue { Value = 50 } });

			// Without the shield the knight's hit takes 3, from 10 to 7; the shield then lowers
			// the physical hit to 2 (7 to 5), and the shaman's magic still takes the full 3 (5 to
			// 2).
			knight.ExecuteAbilities(orc.GetTile());
			Assert.Equal(7, orc.CurrentHealth);

			// Defence +50% turns a hit of 3 into 2 * 3 - round(4.5) = 2; magic ignores it.
			orc.AddAbilityHandler(shield);
			knight.ExecuteAbilities(orc.GetTile());
			Assert.Equal(5, orc.CurrentHealth);
			shaman.ExecuteAbilities(orc.GetTile());
			Assert.Equal(2, orc.CurrentHealth);
		}

		[Fact]
		public void ACardFromTheHandActsOnTheTileItself()
		{
			BaseUnit knight = Unit(1, 2, Own);
			BaseUnit orc = Unit(2, 2, Other);
			Ability thunderbolt = new Ability { expression = "true", directView = false };
			thunderbolt.effects.Add(new AbilityEffect { effectType = AbilityEffectType.MagicalDamage, value = new ApplicationValue { Value = 4 } });
			Ability regeneration = new Ability { expression = "true", directView = false };
			regeneration.effects.Add(new AbilityEffect { effectType = AbilityEffectType.HealthModifier, value = new ApplicationValue { Value = 3 } });
			// Only this effect's target rule is checked; it is never applied.
			AbilityEffect deploy = new AbilityEffect { effectType = AbilityEffectType.CreateUnit, value = new ApplicationValue { Value = 11 } };
			bool done = false;

			thunderbolt.Init();
			// With a null caster the ability still runs, and the callback fires before
			// ApplyAbility returns; 4 magical damage takes the orc from 10 to 6, and the heal of 3
			// brings it to 9.
			thunderbolt.ApplyAbility(null, orc.GetTile(), () => done = true);
			Assert.True(done);
			Assert.Equal(6, orc.CurrentHealth);
			regeneration.Init();
			regeneration.ApplyAbility(null, orc.GetTile(), null);
			Assert.Equal(9, orc.CurrentHealth);
			// Damage goes only to the other team; a unit card only onto an empty tile.
			Assert.False(thunderbolt.effects[0].IsValidTarget(knight.GetTile()));
			Assert.True(thunderbolt.effects[0].IsValidTarget(orc.GetTile()));
			Assert.False(deploy.IsValidTarget(orc.GetTile()));
			Assert.True(deploy.IsValidTarget(grid.GetCell(3, 3)));
		}

		// Job 9: the teleporter card from the hand goes on one's own character, which can then teleport to a free tile.
		[Fact]
		public void TheTeleporterCardLetsAnOwnCharacterTeleport()
		{
			Play.Make<InGameCamera>("Camera"); // the match's camera follows a teleport
			Character knight = Put<Character>(1, 2, Own, 10);
			BaseUnit orc = Unit(2, 2, Other);
			Ability teleporter = CardDataCacheManager.Instance.GetCachedCardById(301).card_ability.Clone();
			teleporter.Init();

			// The card accepts only the own character's tile, not an empty tile and not an enemy.
			Assert.False(teleporter.IsValidTarget(grid.GetCell(3, 3)));
			Assert.False(teleporter.IsValidTarget(orc.GetTile()));
			Assert.True(teleporter.IsValidTarget(knight.GetTile()));
			teleporter.ApplyAbility(null, knight.GetTile(), null);
			// The teleport plays out over frames, so the player loop runs for three seconds before
			// the knight's tile is checked.
			Assert.True(knight.ExecuteAbilities(grid.GetCell(4, 4)));
			UnityEngine.Internal.PlayerLoop.RunSeconds(3f);
			Assert.Equal(grid.GetCell(4, 4), knight.GetTile());
		}

		[Fact]
		public void UndoingTheLastActionGivesBackTheDamage()
		{
			BaseUnit knight = Unit(1, 2, Own);
			BaseUnit orc = Unit(2, 2, Other);

			// Two hits of 3 leave 4 and record two actions; each undo gives back one hit, 4 to 7,
			// then 7 to 10.
			knight.ExecuteAbilities(orc.GetTile());
			knight.ExecuteAbilities(orc.GetTile());
			Assert.Equal(4, orc.CurrentHealth);
			Assert.Equal(2, controller.GetDoableCount());

			controller.UndoLastAction();
			Assert.Equal(7, orc.CurrentHealth);
			controller.UndoActions(1);
			Assert.Equal(10, orc.CurrentHealth);
		}

		[Fact]
		public void LastEnemyDownWinsAndUndoReopensTheGame()
		{
			BaseUnit knight = Unit(1, 2, Own);
			BaseUnit orc = Unit(2, 2, Other);
			Flag(0, 0, Own);
			Flag(4, 4, Other);
			// At 3 health the knight's single hit of 3 kills the orc, which ends the game as Won;
			// undo revives it and returns the state to Playing.
			orc.SetCurrentHealthBase(3);

			knight.ExecuteAbilities(orc.GetTile());
			Assert.True(orc.IsDead);
			Assert.Equal(GameState.Won, controller.CurrentGameState);

			controller.UndoLastAction();
			Assert.True(orc.IsAlive);
			Assert.Equal(GameState.Playing, controller.CurrentGameState);
		}

		[Fact]
		public void LosingTheLastOwnUnitLosesTheGame()
		{
			BaseUnit knight = Unit(1, 2, Own);
			BaseUnit orc = Unit(2, 2, Other);
			Flag(0, 0, Own);
			Flag(4, 4, Other);
			// At 2 health the orc's hit of 3 is lethal to the last own fighter.
			knight.SetCurrentHealthBase(2);

			orc.ExecuteAbilities(knight.GetTile());
			Assert.Equal(GameState.Lost, controller.CurrentGameState);
		}

		[Fact]
		public void SideWithNothingToTargetHasNoUnitLeftToAct()
		{
			Unit(1, 2, Own);
			BaseUnit orc = Unit(2, 2, Other);
			// Only the knight counts while the orc lives; with the orc at 0 health the knight has
			// no valid target and the count drops to 0.
			Assert.Equal(1, controller.GetRemainingUnitCount());

			orc.SetCurrentHealthBase(0);
			Assert.Equal(0, controller.GetRemainingUnitCount());
		}

		[Fact]
		public void AiAttacksTheHighestRankedTargetInReach()
		{
			Unit(1, 2, Own);
			BaseUnit weak = Unit(2, 2, Other);
			BaseUnit prized = Unit(1, 1, Other);
			// The rank-9 unit at (4, 4) is out of the knight's reach, so of the two adjacent
			// enemies the AI picks rank 5 over the unranked one.
			Unit(4, 4, Other).targetRank = 9;
			prized.targetRank = 5;

			AISimple ai = new GameObject("AI").AddComponent<AISimple>();
			// Each tick is passed null and must succeed in turn: pick the target, find it in
			// range, attack it.
			Assert.Equal(BehaveResult.Success, ai.TickDefineTargetAction(null));
			Assert.Equal(BehaveResult.Success, ai.TickTargetInAttackRangeAction(null));
			Assert.Equal(BehaveResult.Success, ai.TickAttackTargetAction(null));
			Assert.Equal(10, weak.CurrentHealth);
			Assert.Equal(7, prized.CurrentHealth);
		}

		[Fact]
		public void AbilityTargetsNeedRangeAndCondition()
		{
			BaseUnit knight = Put<BaseUnit>(1, 2, Own, 10);
			BaseUnit orc = Put<BaseUnit>(2, 2, Other, 10);
			BaseUnit goblin = Put<BaseUnit>(4, 2, Other, 10);
			BaseUnit ally = Put<BaseUnit>(1, 1, Own, 10);
			// The ranged ability needs range 2 to 3 and a distance of at least 3, so the adjacent
			// orc fails and the goblin at (4, 2) passes.
			Ability melee = Melee(AbilityEffectType.PhysicalDamage), ranged = Melee(AbilityEffectType.PhysicalDamage, 2, 3, "IsAliveMortalEnemy && DISTANCE >= 3");
			foreach (Ability ability in new[] { melee, ranged })
			{
				ability.Init();
				// The abilities are not added to the knight as handlers; setting the owner is what
				// makes range and enemy checks measure from the knight.
				ability.unitOwner = knight;
			}

			Assert.True(melee.IsValidTarget(orc.GetTile()));
			Assert.False(melee.IsValidTarget(goblin.GetTile()));
			Assert.False(melee.IsValidTarget(ally.GetTile()));
			Assert.False(ranged.IsValidTarget(orc.GetTile()));
			Assert.True(ranged.IsValidTarget(goblin.GetTile()));

			// At 0 health the orc no longer meets the alive condition even though it is in range.
			orc.SetCurrentHealthBase(0);
			Assert.False(melee.IsValidTarget(orc.GetTile()));
		}

		[Fact]
		public void VictoryUnitsAreCountedPerTeamWhileAlive()
		{
			Flag(0, 0, Team.TEAM_1);
			VictoryUnit second = Flag(4, 0, Team.TEAM_1);
			Flag(0, 4, Team.TEAM_2);
			// The plain unit on TEAM_2 does not count, so TEAM_2 has exactly one flag; killing the
			// second TEAM_1 flag leaves TEAM_1 with one as well.
			Put<BaseUnit>(2, 2, Team.TEAM_2, 5);

			Assert.Equal(2, VictoryUnit.CountAlive(Team.TEAM_1));
			Assert.True(VictoryUnit.HasUniqueVictoryUnit(Team.TEAM_2));

			second.SetCurrentHealthBase(0);
			Assert.Equal(1, VictoryUnit.CountAlive(Team.TEAM_1));
			Assert.True(VictoryUnit.HasUniqueVictoryUnit(Team.TEAM_1));
		}
	}
}
