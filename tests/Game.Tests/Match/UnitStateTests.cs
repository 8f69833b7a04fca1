using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Rules the unit animation states rest on: an attack applies its effect and reports completion
	// once, then hands over to the state it was given (idle); with the replay skipped it does so at
	// once, without waiting for animation. Units here have no clips (blank art), as in every run
	// here. The match's GameController supplies SkipReplay.
	public class UnitStateTests : IDisposable
	{
		readonly StandaloneMatch match = new StandaloneMatch();
		readonly GameController controller;
		readonly BaseCharacter character;

		public UnitStateTests()
		{
			controller = match.controller;
			BaseCharacter made = null;
			UnityEngine.Internal.Scenes.Build(() => {
				GameObject unit = new GameObject("knight");
				unit.AddComponent<Animation>();
				unit.AddComponent<CharacterAnimation>();
				made = unit.AddComponent<BaseCharacter>();
			});
			character = made;
			character.animationController._animation = character.GetComponent<Animation>();
		}

		public void Dispose()
		{
			match.Dispose();
		}

		AttackState Attack(Func<string> read, Action<string> write)
		{
			AttackState attack = new AttackState();
			attack.nextState = character.stateIdle;
			attack.OnApply = () => write(read() + "apply;");
			attack.onCompletedCallback = () => write(read() + "completed;");
			return attack;
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void AttackAppliesThenCompletesThenGoesToItsNextState(bool skipReplay)
		{
			string log = "";
			FiniteStateAutomaton brain = new FiniteStateAutomaton(character);
			controller.SkipReplay = skipReplay;

			brain.ChangeState(Attack(() => log, s => log = s));
			// A skipped replay ends the attack at once; else it runs on the unit's next update.
			if (!skipReplay)
			{
				Assert.Equal("", log);
				brain.Update();
			}

			Assert.Equal("apply;completed;", log);
			Assert.Same(character.stateIdle, brain.State);
		}

		[Fact]
		public void TeleportPutsTheUnitOnTheTargetTile()
		{
			Tile from = match.grid.GetCell(1, 1);
			Tile to = match.grid.GetCell(3, 3);
			character.AddTile(from);
			bool applied = false;
			TeleportingState teleport = new TeleportingState();
			teleport.targetTile = to;
			teleport.parameters = new TeleportState();
			teleport.OnApply = () => applied = true;
			FiniteStateAutomaton brain = new FiniteStateAutomaton(character);

			brain.ChangeState(teleport);
			brain.Update();

			Assert.Same(to, character.GetTile());
			Assert.Empty(from.GetAllUnits());
			Assert.True(applied);
			Assert.Same(character.stateIdle, brain.State);
		}
	}
}
