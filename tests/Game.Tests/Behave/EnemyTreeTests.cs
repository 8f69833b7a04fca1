/*
 * Runs the challenge enemy tree from BLEnemyBehaveLibrary against a scripted agent and checks
 * which leaves fire for each combination of target flags. Every leaf call is appended to a trace,
 * so the test can assert the exact order, the number of ticks and the number of resets.
 */
using System.Collections.Generic;
using Behave.Runtime;
using Xunit;

namespace Game.Tests
{
	public class EnemyTreeTests
	{
		/// <summary>
		/// An agent with AISimple's forward names over a scripted target; it records each leaf.
		/// </summary>
		class ScriptedAgent : IAgent
		{
			/// <summary>
			/// These flags script each leaf's outcome; targetDefined is set by DefineTarget,
			/// cleared by ResetTargetAttacker, and also read by IsAttackerDefined.
			/// </summary>
			public bool attackable, inRange, alive = true, targetDefined;
			public readonly List<string> leaves = new List<string>();
			public int resets;

			BehaveResult Leaf(string name, bool success)
			{
				leaves.Add(name);
				return success ? BehaveResult.Success : BehaveResult.Failure;
			}

			public BehaveResult TickIsTargetDefinedAction(Tree sender) { return Leaf("IsTargetDefined", targetDefined); }
			public BehaveResult TickDefineTargetAction(Tree sender) { targetDefined = true; return Leaf("DefineTarget", true); }
			public BehaveResult TickIsAttackerDefinedAction(Tree sender) { return Leaf("IsAttackerDefined", targetDefined); }
			public BehaveResult TickIsTargetAttackableAction(Tree sender) { return Leaf("IsTargetAttackable", attackable); }
			public BehaveResult TickTargetInAttackRangeAction(Tree sender) { return Leaf("TargetInAttackRange", inRange); }
			public BehaveResult TickAttackTargetAction(Tree sender) { return Leaf("AttackTarget", true); }
			public BehaveResult TickIsTargetAliveAction(Tree sender) { return Leaf("IsTargetAlive", alive); }
			public BehaveResult TickResetTargetAttackerAction(Tree sender) { targetDefined = false; return Leaf("ResetTargetAttacker", true); }
			public BehaveResult TickApproachTargetAction(Tree sender) { return Leaf("ApproachTarget", true); }
			/// <summary>
			/// This is the fallback for any action that has no method of its own: it records "Tick"
			/// plus the active action type and fails, so such a leaf would stand out in the trace.
			/// </summary>
			public BehaveResult Tick(Tree sender) { return Leaf("Tick " + (BLEnemyBehaveLibrary.ActionType)sender.ActiveID, false); }
			public void Reset(Tree sender) { resets++; }
			/// <summary>
			/// Always picks the first ID, which makes the choice predictable.
			/// </summary>
			public int SelectTopPriority(Tree sender, params int[] IDs) { return IDs[0]; }
		}

		[Theory]
		[InlineData(true, true, true, "IsTargetAttackable TargetInAttackRange AttackTarget")]
		[InlineData(true, false, true, "IsTargetAttackable TargetInAttackRange IsTargetAlive ApproachTarget")]
		[InlineData(false, false, false, "IsTargetAttackable IsTargetAlive ResetTargetAttacker")]
		public void EnemyTurnChoosesItsBranchFromTheTarget(bool attackable, bool inRange, bool alive, string branch)
		{
			ScriptedAgent agent = new ScriptedAgent { attackable = attackable, inRange = inRange, alive = alive };
			Tree tree = BLEnemyBehaveLibrary.InstantiateTree(BLEnemyBehaveLibrary.TreeType.ChallengeEnemyAI, agent);

			BehaveResult result;
			int ticks = 0;
			// Ticks until the tree stops returning Running, counting each Running tick.
			while ((result = tree.Tick()) == BehaveResult.Running) { ticks++; }
			tree.Reset();

			Assert.Equal(BehaveResult.Success, result);
			// Every case starts with the same target setup; for example, an unattackable, dead
			// target runs IsTargetAttackable, then IsTargetAlive, then ResetTargetAttacker.
			Assert.Equal("ResetTargetAttacker IsTargetDefined DefineTarget IsAttackerDefined " + branch, string.Join(" ", agent.leaves));
			// One leaf runs per tick: the first case traces 7 leaves over 6 Running ticks plus the
			// final Success.
			Assert.Equal(agent.leaves.Count, ticks + 1);
			// The agent is reset once for each leaf that ran.
			Assert.Equal(agent.leaves.Count, agent.resets);
			Assert.Equal(BLEnemyBehaveLibrary.TreeType.ChallengeEnemyAI, BLEnemyBehaveLibrary.Type(tree));
		}
	}
}
