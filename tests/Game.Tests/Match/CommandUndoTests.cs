/*
 * Checks the undo contract that match actions rely on. Each command type applies its new state on
 * Execute and puts back the old state on Undo. It reports the change through callbacks supplied by
 * the caller rather than through shared state. A GameAction that runs several commands undoes them
 * in reverse order when cancelled.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	// Undo, which every match action rests on: each command gives back what it changed, and an action
	// undoes its commands newest first.
	public class CommandUndoTests
	{
		[Fact]
		public void PropertyChangeCommandAppliesTheNewValueAndUndoRestoresTheOld()
		{
			int health = 10;
			IntPropertyChangeCommand command = new IntPropertyChangeCommand();
			// value2 holds the old value that Undo restores, and value1 holds the new one that
			// Execute applies: 10 - 4 gives 6.
			command.value2 = health;
			command.value1 = health - 4;
			command.SetValues(value => health = value);
			List<GameCommandState> reported = new List<GameCommandState>();
			// The callback fires after Execute and again after Undo, so it records Finished and
			// then Idle.
			command.commandFinished = c => reported.Add(c.State);

			command.Execute();
			Assert.Equal(6, health);
			command.Undo();
			Assert.Equal(10, health);
			Assert.Equal(new[] { GameCommandState.Finished, GameCommandState.Idle }, reported);
		}

		[Fact]
		public void SetCustomVariableUndoGivesBackTheOldValue()
		{
			Dictionary<string, object> variables = new Dictionary<string, object> { { "KEYS", 1 } };
			SetCustomVariable command = new SetCustomVariable { key = "KEYS", oldValue = 1, newValue = 2 };
			// The command changes nothing itself; both Execute and Undo push key and value through
			// this callback.
			command.SetOnUpdatedCallback((key, value) => variables[key] = value);

			command.Execute();
			Assert.Equal(2, variables["KEYS"]);
			command.Undo();
			Assert.Equal(1, variables["KEYS"]);
		}

		[Fact]
		public void AbilityCommandsAddAndRemoveAndUndoTheOpposite()
		{
			List<string> abilities = new List<string>();
			Ability melee = new Ability { name = "melee" };
			Callback<Ability> add = a => abilities.Add(a.name);
			Callback<Ability> remove = a => abilities.Remove(a.name);
			AddAbilityCommand adding = new AddAbilityCommand { ability = melee };
			adding.SetValues(add, remove);
			RemoveAbilityCommand removing = new RemoveAbilityCommand { ability = melee };
			// Both commands share the same add and remove callbacks, so each Undo calls the
			// callback opposite to its Execute.
			removing.SetValues(add, remove);

			adding.Execute();
			Assert.Equal(new[] { "melee" }, abilities);
			removing.Execute();
			Assert.Empty(abilities);
			removing.Undo();
			Assert.Equal(new[] { "melee" }, abilities);
			adding.Undo();
			Assert.Empty(abilities);
		}

		/// <summary>
		/// Has empty overrides so that a GameAction can be built and reach RunCommand and Cancel.
		/// </summary>
		class RecordingAction : GameAction
		{
			public override void ActionStartInternal() { }
			public override GameActionData GetActionData() { return null; }
			public override void SetupActionFromData(GameActionData actionData) { }
		}

		[Fact]
		public void UndoingAnActionUndoesItsCommandsNewestFirst()
		{
			List<string> log = new List<string>();
			RecordingAction action = new RecordingAction();
			for (int i = 1; i <= 3; i++)
			{
				int n = i;
				// Running logs n, and undoing logs -n, so the log shows the order in which
				// commands were undone.
				FloatPropertyChangeCommand command = new FloatPropertyChangeCommand { value1 = n, value2 = -n };
				command.SetValues(value => log.Add(value.ToString()));
				action.RunCommand(command);
			}

			action.Cancel();

			// 1, 2, 3 come from running the commands; -3, -2, -1 from Cancel, newest command
			// first.
			Assert.Equal(new[] { "1", "2", "3", "-3", "-2", "-1" }, log);
		}
	}
}
