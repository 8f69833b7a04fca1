// This is an automatically generated file.
// It is recommended to not modify this file unless absolutely necessary.

public class BLEnemyBehaveLibrary {
	public enum TreeType {
		ChallengeEnemyAI,
		Unknown,
	}

	#pragma warning disable 219

	/// <summary>
	/// Only ChallengeEnemyAI builds a tree, a new BTEnemyBehaveLibraryT0 bound to the given agent;
	/// any other value, Unknown included, returns null, so callers must check the result.
	/// </summary>
	public static Behave.Runtime.Tree InstantiateTree(TreeType treeType, Behave.Runtime.IAgent agent) {
		switch( treeType ) {
			case TreeType.ChallengeEnemyAI: return new BTEnemyBehaveLibraryT0(agent);
		}
		return null;
	}

	/// <summary>
	/// Inverse of InstantiateTree: a BTEnemyBehaveLibraryT0 instance maps back to ChallengeEnemyAI,
	/// while anything else, null included, gives Unknown.
	/// </summary>
	public static TreeType Type(Behave.Runtime.Tree tree) {
		if( tree is BTEnemyBehaveLibraryT0 ) return TreeType.ChallengeEnemyAI;
		return TreeType.Unknown;
	}

	public enum ContextType {
		EnemyTurnAction,
		ChooseTarget,
		ChooseAttacker,
		ChooseAction,
		Unknown,
	}

	public enum ActionType {
		IsTargetDefined = 1,
		DefineTarget = 2,
		IsAttackerDefined = 3,
		DefineAttacker = 4,
		AttackTarget = 5,
		ResetTargetAttacker = 6,
		TargetInAttackRange = 7,
		ApproachTarget = 8,
		IsTargetAttackable = 9,
		IsTargetAlive = 10,
		Unknown = 11,
	}

	/// <summary>
	/// Action ids run without gaps from 1 to 11, so a range test suffices; Unknown (11) also counts
	/// as an action.
	/// </summary>
	public static bool IsAction(int id) {
		return id >= (int)BLEnemyBehaveLibrary.ActionType.IsTargetDefined && id <= (int)BLEnemyBehaveLibrary.ActionType.Unknown;
	}

	public enum DecoratorType {
		/// <summary>
		/// Decorator ids begin at 12, right after the action range, so the two checks never
		/// overlap.
		/// </summary>
		Unknown = 12,
	}

	public static bool IsDecorator(int id) {
		// Both bounds are 12, so only id 12 passes.
		return id >= (int)BLEnemyBehaveLibrary.DecoratorType.Unknown && id <= (int)BLEnemyBehaveLibrary.DecoratorType.Unknown;
	}

	public enum PriorityType {
		Unknown,
	}
}
