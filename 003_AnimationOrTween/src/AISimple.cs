using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Behave.Runtime;
using Tree = Behave.Runtime.Tree;

public class AISimple : MonoBehaviour, IAgent
{
	private Tree behaviorTree;

	private BaseUnit attackingTroop;
	private BaseUnit targetTroop;
	public float actionDelay = 0.25f;
	private int targetDistance = int.MaxValue;
	private float updateCDTimer = 0.5f;
	private Dictionary<Tile, Dictionary<Tile, List<Tile>>> m_cachedPathFinding = new Dictionary<Tile, Dictionary<Tile, List<Tile>>>();
	private Dictionary<BaseUnit, Dictionary<Tile, bool>> cachedMoveToObservations = new Dictionary<BaseUnit, Dictionary<Tile, bool>>();

	// Use this for initialization
	void Start ()
	{
		StartCoroutine("SC_Start");
	}

	/// <summary>
	/// Coroutine creates the behavior tree and runs the enemy actions while the game is going on.
	/// </summary>
	/// <returns>Step of the enemy loop.</returns>
	IEnumerator SC_Start()
	{
		behaviorTree = BLEnemyBehaveLibrary.InstantiateTree(BLEnemyBehaveLibrary.TreeType.ChallengeEnemyAI, this);
		// The loop runs only while the game is being played; a win or loss ends this coroutine
		// for good.
		while (Application.isPlaying && GameController.Instance.CurrentGameState == GameState.Playing)
		{
			// Waits until it is the AI's turn and no animation is playing, so a new action never
			// begins during a previous move.
			while(!GameController.Instance.IsAITurn || GameController.Instance.IsActionAnimationPlaying())
			{
				yield return null;
			}
			yield return new WaitForSeconds(actionDelay);
			// With no units left to act, the round is ended instead of ticking the tree.
			if (GameController.Instance.GetRemainingUnitCount() == 0)
			{
				GameController.Instance.OnEndTurnClick();
			}
			else if(GameController.Instance.IsSelectionAllowed())
			{
				// A tree that ends with Success or Failure is reset, which clears both caches and
				// starts the next decision round.
				if (behaviorTree.Tick() != BehaveResult.Running)
				{
					behaviorTree.Reset();
				}
			}
		}
	}

	/// <summary>
	/// Ticks the tree.
	/// </summary>
	/// <returns>The tree tick result.</returns>
	/// <param name="sender">The subject to act upon.</param>
	public BehaveResult Tick(Tree sender)
	{
		Debug.Log("Tick: " + (BLEnemyBehaveLibrary.ActionType)sender.ActiveID);
		// Only reached for actions with no handler of their own; it logs the action and fails.
		return BehaveResult.Failure;
	}

	/// <summary>
	/// Resets the tree.
	/// </summary>
	/// <param name="sender">The tree to reset.</param>
	public void Reset(Tree sender)
	{
		// Both caches describe unit positions, so they must be dropped after units have moved.
		this.m_cachedPathFinding.Clear();
		this.cachedMoveToObservations.Clear();
		RecalculateTargetDistance();
	}

	/// <summary>
	/// Selects the top priority.
	/// </summary>
	/// <returns>The top priority.</returns>
	/// <param name="sender">The subject to act upon.</param>
	/// <param name="ids">The ids to choose from.</param>
	public int SelectTopPriority(Tree sender, params int[] ids)
	{
		// Always picks the first id, so the tree's own order sets priority.
		return ids[0];
	}

	/// <summary>
	/// Update the distance value between current attacking troop and target troop.
	/// </summary>
	private void RecalculateTargetDistance()
	{
		// Any missing unit or tile sets the distance to int.MaxValue, which makes the in-range
		// checks fail and the not-in-range check succeed.
		if (attackingTroop != null && attackingTroop.GetTile() != null && targetTroop != null && targetTroop.GetTile() != null)
		{
			targetDistance = attackingTroop.GetTile().GetMoveCost(targetTroop.GetTile());
		}else{
			targetDistance = int.MaxValue;
		}
	}

	/// <summary>
	/// Ticks the is target defined action.
	/// </summary>
	/// <returns>The is target defined action.</returns>
	/// <param name="sender">The subject to act upon.</param>
	public BehaveResult TickIsTargetDefinedAction(Tree sender)
	{
		if (targetTroop == null || !targetTroop.IsAlive || attackingTroop == null || !attackingTroop.IsAlive)
		{
			return BehaveResult.Failure;
		}else
		{
			return BehaveResult.Success;
		}
	}

	/// <summary>
	/// Ticks the define target action.
	/// Define targetTroop and attackingTroop.
	/// </summary>
	/// <returns>The define target action.</returns>
	/// <param name="sender">The subject to act upon.</param>
	public BehaveResult TickDefineTargetAction(Tree sender)
	{
		// Fills targetTroop and attackingTroop through the ranking callback; the distance must be
		// recalculated right after, because the range checks read the stored value.
		BaseUnit.GetAttackerAndTarget(SelectAttackerAndTarget, ref targetTroop, ref attackingTroop);
		RecalculateTargetDistance();
		if (targetTroop == null || attackingTroop == null)
		{
			return BehaveResult.Failure;
		}else
		{
			return BehaveResult.Success;
		}
	}

	/// <summary>
	/// Calculates rank value between aggressor and target troops.
	/// </summary>
	/// <returns>The rank value.</returns>
	/// <param name="aggressor">Aggressor.</param>
	/// <param name="target">Target.</param>
	private float CalculateAttackRank(BaseUnit aggressor, BaseUnit target)
	{
		// The false argument gives a looser check; failing it rules the pair out with rank 0
		// before any pathfinding.
		if(!aggressor.CanExecuteAnyAttackAbility(target.GetTile(), false))
		{
			return 0;
		}
		bool isAttackable = aggressor.GetTile().GetMoveCost(target.GetTile()) <= aggressor.AttackRange &&
			aggressor.CanExecuteAnyAttackAbility(target.GetTile());
		float attackerRank = aggressor.AttackerRank;
		float targetRank = target.targetRank;
		if (!isAttackable)
		{
			List<Tile> path = GetMinimumPath(aggressor, target);
			if (path != null)
			{
				int totalStepsRequired = 0;
				if (aggressor.FlyRange > 0)
					totalStepsRequired = path.Count;
				else
					totalStepsRequired = (int)System.Math.Ceiling((double)path.Count / aggressor.Speed) + 1;
				// The division is done in float because AttackerRank is a float, so a distant pair
				// keeps a small nonzero rank.
				attackerRank = aggressor.AttackerRank / totalStepsRequired;
			}
			// With no path, the target rank is dropped as well, so an unreachable pair ranks 0,
			// below any reachable one.
			if (path == null)
			{
				attackerRank = 0;
				targetRank = 0;
			}
		}
		return attackerRank + targetRank;
	}

	/// <summary>
	/// Ticks the is attacker defined action.
	/// </summary>
	/// <returns>The is attacker defined action.</returns>
	/// <param name="sender">The subject to act upon.</param>
	public BehaveResult TickIsAttackerDefinedAction(Tree sender)
	{
		if (attackingTroop == null || !attackingTroop.IsAlive)
		{
			return BehaveResult.Failure;
		}else
		{
			return BehaveResult.Success;
		}
	}

	/// <summary>
	/// Ticks the target in attack range action.
	/// </summary>
	/// <returns>The target in attack range action.</returns>
	/// <param name="sender">The subject to act upon.</param>
	public BehaveResult TickTargetInAttackRangeAction(Tree sender)
	{
		// This check relies on targetDistance from the last recalculation, not the current tile
		// positions, and expects both troops to be set.
		if (targetDistance <= attackingTroop.AttackRange && attackingTroop.CanExecuteAnyAttackAbility(targetTroop.GetTile()))
		{
			return BehaveResult.Success;
		}else
		{
			return BehaveResult.Failure;
		}
	}

	/// <summary>
	/// Ticks the target not in range action.
	/// </summary>
	/// <returns>The target not in range action.</returns>
	/// <param name="sender">The subject to act upon.</param>
	public BehaveResult TickTargetNotInRangeAction(Tree sender)
	{
		// This check tests distance only; the attack direction is checked in
		// TickTargetInAttackRangeAction.
		if (targetDistance <= attackingTroop.AttackRange)
		{
			return BehaveResult.Failure;
		}else
		{
			return BehaveResult.Success;
		}
	}

	/// <summary>
	/// Ticks the is target alive action.
	/// </summary>
	/// <returns>The is target alive action.</returns>
	/// <param name="sender">The subject to act upon.</param>
	public BehaveResult TickIsTargetAliveAction(Tree sender)
	{
		if (targetTroop != null && targetTroop.IsAlive)
		{
			return BehaveResult.Success;
		}else
		{
			return BehaveResult.Failure;
		}
	}

	public BehaveResult TickTargetIsDeadAction(Tree sender)
	{
		if (targetTroop != null && targetTroop.IsDead)
		{
			return BehaveResult.Success;
		}else
		{
			return BehaveResult.Failure;
		}
	}

	/// <summary>
	/// Ticks the is target attackable action, mainly for defending group.
	/// </summary>
	/// <returns>The is target attackable action.</returns>
	/// <param name="sender">The subject to act upon.</param>
	public BehaveResult TickIsTargetAttackableAction(Tree sender)
	{
		if (attackingTroop != null && targetTroop != null && targetTroop.GetTile() != null && attackingTroop.CanExecuteAnyAttackAbility(targetTroop.GetTile(), false))
		{
			return BehaveResult.Success;
		}else
		{
			return BehaveResult.Failure;
		}
	}

	/// <summary>
	/// Ticks the reset target attacker action.
	/// </summary>
	/// <returns>The reset target attacker action.</returns>
	/// <param name="sender">The subject to act upon.</param>
	public BehaveResult TickResetTargetAttackerAction(Tree sender)
	{
		targetTroop = null;
		attackingTroop = null;
		RecalculateTargetDistance();
		return BehaveResult.Success;
	}

	public BehaveResult TickAttackTargetAction(Tree sender)
	{
		if (attackingTroop != null && targetTroop != null){
			// The attack is made by moving toward the target's own tile.
			attackingTroop.ExecuteAbilities(targetTroop.GetTile());
			return BehaveResult.Success;
		}else
		{
			return BehaveResult.Failure;
		}
	}


	public BehaveResult TickApproachTargetAction(Tree sender)
	{
		if (attackingTroop == null || targetTroop == null)
		{
			return BehaveResult.Failure;
		}
		Tile destination = targetTroop.GetTile();
		List<Tile> path = GetMinimumPath(attackingTroop, targetTroop);
		if (path == null)
		{
			return BehaveResult.Failure;
		}
		// Drops the first tile when it is the attacker's own tile; the rest of the path is counted
		// back from the end.
		if (path[0] == attackingTroop.GetTile())
		{
			path.RemoveAt(0);
		}
		if (attackingTroop.FlyRange > 0 )
		{
			// Flying units stop one tile before the last path tile (their own), so they make the
			// first jump. The path is at least 3 tiles long when cached.
			destination = path[path.Count - 2];
		}else
		{
			// The path runs from the target back to the attacker, so walking units stop Speed tiles
			// short of the last path tile (their own), clamped to the target's. Example: with 7 tiles
			// and Speed 3 this picks index 7 - 4 = 3; with 3 tiles and Speed 5 it picks index 0.
			destination = path[path.Count - System.Math.Min(path.Count, (attackingTroop.Speed + 1))];
		}
		attackingTroop.ExecuteAbilities(destination);
		return BehaveResult.Success;
	}

    /// <summary>
    /// Get minimum path between given troops.
    /// </summary>
    /// <returns>The minimum path.</returns>
    /// <param name="attackingTroop">Attacking troop.</param>
    /// <param name="targetTroop">Target troop.</param>
	private List<Tile> GetMinimumPath(BaseUnit attackingTroop, BaseUnit targetTroop)
	{
        if (attackingTroop == null || targetTroop == null)
        {
            return null;
        }
		Tile start = attackingTroop.GetTile();
		Tile end = targetTroop.GetTile();
		// Check cache.
		if (m_cachedPathFinding.ContainsKey(start) && m_cachedPathFinding[start].ContainsKey(end))
		{
			return m_cachedPathFinding[start][end];
		}
		List<Tile> path = null;
		if (attackingTroop.FlyRange > 0)
		{
			path = PathFinder.FindPath(attackingTroop, start, end, attackingTroop.FlyRange, cachedMoveToObservation);
		}else
		{
			path = PathFinder.FindPath(attackingTroop, start, end, cachedMoveToObservation);
		}
		// See if reaches target.
		if (path == null || path.Count== 0)
		{
			// Null is cached on purpose, so an unreachable pair is not searched again until Reset
			// clears the cache.
			CacheEntry(start, end, null);
			return null;
		}else
		{
			// Flying paths shorter than 3 tiles are cached and returned as null, so they rank and
			// approach the same as unreachable targets.
			if (attackingTroop.FlyRange > 0 && path.Count < 3)
			{
				CacheEntry(start, end, null);
				return null;
			}
			CacheEntry(start, end, path);
			return path;
		}
	}

	/// <summary>
	/// Cache the entry from start to end tile.
	/// </summary>
	/// <param name="s">Start tile.</param>
	/// <param name="t">End tile.</param>
	/// <param name="path">Path.</param>
	private void CacheEntry(Tile s, Tile t,List<Tile> path)
	{
		if (!m_cachedPathFinding.ContainsKey(s))
		{
			m_cachedPathFinding[s] = new Dictionary<Tile, List<Tile>>();
		}
		m_cachedPathFinding[s][t] = path;
	}

	/// <summary>
	/// Determines whether unit attacker is capable of moving to given tile.
	/// </summary>
	/// <returns><c>true</c> if this instance is capable of moving attacker to the specified Tile; otherwise, <c>false</c>.</returns>
	/// <param name="attacker">Attacker</param>
	/// <param name="t">Tile to move to.</param>
	private bool cachedMoveToObservation(BaseUnit attacker, Tile t)
	{
		if (cachedMoveToObservations.ContainsKey(attacker) && cachedMoveToObservations[attacker].ContainsKey(t))
		{
			return cachedMoveToObservations[attacker][t];
		}else
		{
			// The move check is cached per attacker and tile for the pathfinder, so repeated
			// searches in one round skip AvailableMoveToward.
			bool observation = attacker.CanExecuteAnyMoveAbility(t);
			CacheObservation(attacker, t, observation);
			return observation;
		}
	}

	/// <summary>
	/// Adds thte observation result to cache.
	/// </summary>
	/// <param name="attacker">Attacker.</param>
	/// <param name="t">Tile to move to.</param>
	/// <param name="observation">If set to <c>true</c> observation.</param>
	private void CacheObservation(BaseUnit attacker, Tile t, bool observation)
	{
		if (!cachedMoveToObservations.ContainsKey(attacker))
		{
			cachedMoveToObservations[attacker] = new Dictionary<Tile, bool>();
		}
		cachedMoveToObservations[attacker][t] = observation;
	}

	/// <summary>
	/// Compares a candidate attacker and target pair with the best pair so far and keeps the higher ranked one.
	/// </summary>
	/// <param name="bestTarget">Best target so far.</param>
	/// <param name="candidateTarget">Candidate target.</param>
	/// <param name="bestAttacker">Best attacker so far.</param>
	/// <param name="candidateAttacker">Candidate attacker.</param>
	private void SelectAttackerAndTarget(ref BaseUnit bestTarget, BaseUnit candidateTarget, ref BaseUnit bestAttacker, BaseUnit candidateAttacker)
	{
		// Only living, mortal enemy units with a positive attack range may attack, and only mortal
		// player units may be targets; every other pair leaves the best pair unchanged.
		if (candidateTarget == candidateAttacker || !candidateTarget.IsEnemy(null) || candidateTarget.IsImmortal
			|| !candidateAttacker.IsAlly(null) || candidateAttacker.IsImmortal || !candidateAttacker.IsAlive || candidateAttacker.AttackRange <= 0)
		{
			return;
		}
		// The first valid candidate fills an empty slot, so the comparison below can run against
		// itself and return early.
		if (bestTarget == null)
		{
			bestTarget = candidateTarget;
		}
		if (bestAttacker == null)
		{
			bestAttacker = candidateAttacker;
		}
		if (candidateAttacker == bestAttacker && candidateTarget == bestTarget)
		{
			return;
		}
		// When only one side differs, only that side is compared, keeping the other side fixed.
		if (candidateAttacker == bestAttacker && candidateTarget != bestTarget)
		{
			if (CalculateAttackRank(candidateAttacker, candidateTarget) > CalculateAttackRank(candidateAttacker, bestTarget))
			{
				bestTarget = candidateTarget;
			}
		}else if (candidateAttacker != bestAttacker && candidateTarget == bestTarget)
		{
			if (CalculateAttackRank(candidateAttacker, candidateTarget) > CalculateAttackRank(bestAttacker, candidateTarget))
			{
				bestAttacker = candidateAttacker;
			}
		}else if (candidateAttacker != bestAttacker && candidateTarget != bestTarget)
		{
			List<float> ranks = new List<float>();
			ranks.Add(CalculateAttackRank(candidateAttacker, candidateTarget));
			ranks.Add(CalculateAttackRank(bestAttacker, candidateTarget));
			ranks.Add(CalculateAttackRank(candidateAttacker, bestTarget));
			ranks.Add(CalculateAttackRank(bestAttacker, bestTarget));
			// IndexOf returns the first maximum, so on a tie the candidate pair wins, then the
			// candidate target, then the candidate attacker, and the current best is kept last.
			int bestIndex = ranks.IndexOf(Mathf.Max(ranks.ToArray()));
			switch (bestIndex)
			{
			case 0:
				bestTarget = candidateTarget;
				bestAttacker = candidateAttacker;
				break;
			case 1:
				bestTarget = candidateTarget;
				break;
			case 2:
				bestAttacker = candidateAttacker;
				break;
			}
		}
	}
}
