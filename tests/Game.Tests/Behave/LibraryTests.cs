/*
 * Round-trip tests for the Serializer. The first builds a library whose trees, connections,
 * parameters and blueprints share references, saves it, loads it back and checks that shared
 * objects come back as single instances. The second does the same for a debugger message in its
 * container.
 */
using System.IO;
using Behave.Debugger;
using Behave.NewAssets;
using Xunit;
using Action = Behave.NewAssets.Action;

namespace Game.Tests
{
	public class LibraryTests
	{
		static byte[] Save(object value)
		{
			MemoryStream stream = new MemoryStream();
			new Serializer().Serialize(stream, value);
			return stream.ToArray();
		}

		static T Load<T>(byte[] bytes)
		{
			// Reads back an object of the requested type; the second argument is passed as null.
			return (T)new Serializer().Deserialize(new MemoryStream(bytes), null, typeof(T));
		}

		[Fact]
		public void LibrarySavesAndLoadsBackWithSharedObjects()
		{
			Library library = new Library();
			Tree enemy = library.Add(new Tree("Enemy", library));
			Tree patrol = library.Add(new Tree("Patrol", library));
			Sequence root = new Sequence(enemy);
			enemy.BaseConnection = new Connection(null, root);
			Action attack = new Action(enemy) { Name = "Attack", StringParameter = "melee", FloatParameter = 2.5f };
			new Connection(root, attack);
			Parallel parallel = new Parallel(enemy) { m_ComponentCompletion = ComponentCompletionType.All, m_ChildCompletion = ChildCompletionType.Failure };
			// The link is disabled so the test can check that Enabled survives loading.
			new Connection(root, parallel).Enabled = false;
			PrioritySelector priority = new PrioritySelector(enemy);
			priority.m_OutputNames.Add("first");
			new Connection(parallel, priority);
			Repeater repeater = new Repeater(enemy);
			new Connection(priority, repeater);
			new Connection(repeater, new Decorator(enemy), true);
			Action walk = new Action(patrol) { Name = "Walk" };
			patrol.BaseConnection = new Connection(null, walk);
			walk.Add(new Parameter { m_Name = "Speed", m_Type = ParameterType.Float, m_Component = walk });
			// The Reference targets patrol and is wired into enemy below the repeater. It picks up
			// walk's Speed parameter, so its first parameter value exists before 3 is set.
			Reference reference = new Reference(patrol, enemy);
			new Connection(repeater, reference);
			reference.m_ParameterValues[0].m_FloatValue = 3;
			AgentBlueprint blueprint = library.Add(new AgentBlueprint("Soldier") { BaseClass = "MonoBehaviour" });
			blueprint.Add(enemy);
			library.m_MandatoryActions.Add("Attack");

			byte[] saved = Save(library);
			// Saving clears the dirty flag.
			Assert.False(library.IsDirty);
			Library loaded = Load<Library>(saved);

			Tree loadedEnemy = loaded.Trees[0], loadedPatrol = loaded.Trees[1];
			Assert.Same(loaded, loadedEnemy.Library);
			// Seven components: root, attack, parallel, priority selector, repeater, decorator and
			// reference.
			Assert.Equal(7, loadedEnemy.Components.Count);
			Sequence loadedRoot = Assert.IsType<Sequence>(loadedEnemy.BaseConnection.To);
			Action loadedAttack = Assert.IsType<Action>(loadedRoot.Output[0].To);
			Assert.Equal(new object[] { "Attack", "melee", 2.5f }, new object[] { loadedAttack.Name, loadedAttack.StringParameter, loadedAttack.FloatParameter });
			// The same Connection object serves as the parent's output and the child's input, so
			// links are not duplicated on load.
			Assert.Same(loadedRoot.Output[0], loadedAttack.Input);
			Assert.Same(loadedEnemy, loadedAttack.Tree);
			Assert.False(loadedRoot.Output[1].Enabled);
			Parallel loadedParallel = Assert.IsType<Parallel>(loadedRoot.Output[1].To);
			Assert.Equal(ComponentCompletionType.All, loadedParallel.m_ComponentCompletion);
			Assert.Equal(ChildCompletionType.Failure, loadedParallel.m_ChildCompletion);
			PrioritySelector loadedPriority = Assert.IsType<PrioritySelector>(loadedParallel.Output[0].To);
			Assert.Equal(new[] { "first" }, loadedPriority.m_OutputNames);
			Repeater loadedRepeater = Assert.IsType<Repeater>(loadedPriority.Output[0].To);
			Assert.IsType<Decorator>(loadedRepeater.Control.To);
			Reference loadedReference = Assert.IsType<Reference>(loadedRepeater.Output[0].To);
			Assert.Same(loadedPatrol, loadedReference.Target);
			Parameter speed = loadedPatrol.Components[0].Parameters[0];
			// The reference's value points at the very Parameter owned by patrol's walk action,
			// even across trees.
			Assert.Same(speed, loadedReference.m_ParameterValues[0].m_Parameter);
			Assert.Same(loadedPatrol.Components[0], speed.Component);
			Assert.Equal(3f, loadedReference.m_ParameterValues[0].m_FloatValue);
			Assert.Same(loadedEnemy, loaded.m_AgentBlueprints[0].SupportedTrees[0]);
			Assert.Equal(new[] { "Attack" }, loaded.m_MandatoryActions);
			// Saving leaves the original graph's back-links intact.
			Assert.Same(walk, walk.Parameters[0].Component);
			// Saving the loaded copy gives identical bytes.
			Assert.Equal(saved, Save(loaded));
		}

		[Fact]
		public void DebuggerMessagesRoundTripInTheirContainer()
		{
			MessageContainer message = new MessageContainer { Type = MessageType.UpdateTree, UpdateTree = new UpdateTree { ID = 4, ActiveComponentID = 7, Plugged = true, SubtreeUpdate = new UpdateTree { ID = 5 } } };

			MessageContainer loaded = Load<MessageContainer>(Save(message));

			Assert.Equal(MessageType.UpdateTree, loaded.Type);
			Assert.Equal(new object[] { 4, 7, true, 5 }, new object[] { loaded.UpdateTree.ID, loaded.UpdateTree.ActiveComponentID, loaded.UpdateTree.Plugged, loaded.UpdateTree.SubtreeUpdate.ID });
			// Message branches that were never set load as null.
			Assert.Null(loaded.AddTree);
		}
	}
}
