using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The actions a unit performs when an ability hits it or it moves. BaseUnit applies each at once;
/// BaseCharacter overrides them to play the animation state first and then calls the base to
/// apply the result.
/// </summary>
public partial class BaseUnit
{
	public delegate void AttackerAndTargetSelector(ref BaseUnit bestTarget, BaseUnit candidateTarget, ref BaseUnit bestAttacker, BaseUnit candidateAttacker);

	/// <summary>
	/// Offers every (target, attacker) pair of units on the field to select, which keeps the best
	/// pair in target and attacker. A dead unit (it stays on its tile until resurrected) is no target.
	/// </summary>
	public static void GetAttackerAndTarget(AttackerAndTargetSelector select, ref BaseUnit target, ref BaseUnit attacker)
	{
		List<BaseUnit> units = new List<BaseUnit>(AllUnits);
		foreach (BaseUnit candidateTarget in units)
		{
			foreach (BaseUnit candidateAttacker in units)
			{
				if (candidateTarget.IsAlive && !candidateTarget.IsMarkedAsRemoved && !candidateAttacker.IsMarkedAsRemoved)
					select(ref target, candidateTarget, ref attacker, candidateAttacker);
			}
		}
	}

	/// <summary>
	/// The units on the field that are alive.
	/// </summary>
	public static List<BaseUnit> GetAliveUnits()
	{
		return AllUnits.FindAll(unit => unit.IsAlive && !unit.IsMarkedAsRemoved);
	}

	/// <summary>
	/// A unit that can be attacked: alive and not being removed.
	/// </summary>
	public static bool SelectIfCanAttackStatic(BaseUnit unit)
	{
		return unit != null && unit.IsAlive && !unit.IsMarkedAsRemoved;
	}

	/// <summary>
	/// A tile this unit may land on when it jumps: nothing blocks it.
	/// </summary>
	public bool IsTileForJump(Tile tile)
	{
		return tile != null && tile.isClosed && !tile.IsBlocked;
	}

	/// <summary>
	/// This unit (an entrance point) stands on a tile that holds a boost for a unit other than
	/// the given one.
	/// </summary>
	public bool ContainsBoostTile(BaseUnit unit)
	{
		Tile tile = GetTile();
		return tile != null && tile.ContainsBoostTile && unit != this;
	}

	/// <summary>
	/// The units of the local player.
	/// </summary>
	public static List<BaseUnit> unitsOwnedByLocalPlayer
	{
		get { return AllUnits.FindAll(unit => GameController.Instance != null && unit.team == GameController.Instance.OwnTeam); }
	}

	/// <summary>
	/// The unit is not being replayed from cached logic (it acts live).
	/// </summary>
	public bool IsNotCached(BaseUnit unit)
	{
		return !GameController.IsReplayingCachedLogic();
	}

	/// <summary>
	/// The unit stands on the field (not being removed).
	/// </summary>
	public bool IsInGame(BaseUnit unit)
	{
		return !IsMarkedAsRemoved && GetTile() != null;
	}

	/// <summary>
	/// Shows the move and attack range of the selected unit, or clears it.
	/// </summary>
	public static void ShowUnitRange(bool show)
	{
		if (GridManager.Instance == null)
			return;
		BaseUnit selected = GameController.Instance.SelectedUnit;
		if (show && selected != null)
			GridManager.Instance.ShowAvailableMoveAndAttack(selected);
		else
			GridManager.Instance.ClearAll();
	}

	/// <summary>
	/// Works the unit's damage, defence and range modifiers out again from its abilities' effects
	/// (after abilities were added or removed, or an event changed them). HealthModifier effects are
	/// left out: heal abilities use that type for the health they give.
	/// </summary>
	public static void UpdateAppliedEffects(BaseUnit unit)
	{
		if (unit == null || unit.PhysicalDamageModifier == null)
			return;
		// Modifiers of a kind no ability gives any more must go back to neutral.
		unit.PhysicalDamageModifier.Reset();
		unit.PhysicalDefenceModifier.Reset();
		unit.MagicalDamageModifier.Reset();
		unit.MagicalDefenceModifier.Reset();
		unit.SpeedModifier.Reset();
		unit.AttackRangeModifier.Reset();
		foreach (Ability ability in unit.abilities)
		{
			foreach (AbilityEffect effect in ability.effects)
			{
				switch (effect.effectType)
				{
					case AbilityEffectType.PhysicalDamageModifier:
					case AbilityEffectType.PhysicalDefenceModifier:
					case AbilityEffectType.MagicalDamageModifier:
					case AbilityEffectType.MagicalDefenceModifier:
					case AbilityEffectType.MoveRangeModifier:
					case AbilityEffectType.AttackRangeModifier:
						unit.PrepareModifierParams(effect);
						break;
					default:
						// Damage, move and teleport effects set the base values (Speed is the move range).
						unit.PrepareBaseParams(effect);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Drops the running effects of every unit (the match is left).
	/// </summary>
	public static void ResetParticle()
	{
		foreach (BaseUnit unit in AllUnits)
			unit.EffectManager = new EffectManager(unit);
	}

	// The name the ability checks (AECache) and the grid use for GetTile.
	public Tile CurrentTile
	{
		get { return GetTile(); }
	}

	/// <summary>
	/// After a grid is loaded, every unit shows its team's colours.
	/// </summary>
	public static void LoadTeamStrings()
	{
		foreach (BaseUnit unit in AllUnits)
			unit.UpdateRenderersMaterials();
	}

	public IList<Ability> GetAbility(AbilityType type)
	{
		return GetAbilitiesByType(type);
	}

	/// <summary>
	/// The team still has a living unit on the field (its victory units are counted apart).
	/// </summary>
	public static bool HasAliveUnits(Team team)
	{
		return AllUnits.Exists(unit => unit.team == team && !(unit is VictoryUnit) && unit.IsAlive && !unit.IsMarkedAsRemoved);
	}

	/// <summary>
	/// Clears the AI's target ranks, so they are worked out again after an undo.
	/// </summary>
	public static void ResetAttackedPriority()
	{
		foreach (BaseUnit unit in AllUnits)
			unit.targetRank = 0;
	}

	/// <summary>
	/// A unit that stops movement on its tile: a standing obstacle or a living character.
	/// </summary>
	public static bool IsBlockingUnit(BaseUnit unit)
	{
		if (unit == null || unit.IsMarkedAsRemoved)
			return false;
		if (unit.isObstacle)
			return unit.IsAlive || unit.IsImmortal;
		return unit is BaseCharacter && unit.IsAlive;
	}

	/// <summary>
	/// Deals the damage carried by each target (an ApplicationValue), physical or magical by type.
	/// </summary>
	public virtual void ExecuteAttack(EffectTargets effectUnits, AttackType attackType, BaseUnit attackingUnit, Callback callback)
	{
		for (int i = 0; i < effectUnits.size; i++)
		{
			EffectTarget target = effectUnits[i];
			if (target.targetUnit == null)
				continue;
			if (attackType == AttackType.Magical)
				DoMagicalAttack(target.targetUnit, (ApplicationValue)target.effectData, attackingUnit);
			else
				DoAttack(target.targetUnit, (ApplicationValue)target.effectData, attackingUnit);
		}
		if (callback != null)
			callback();
	}

	/// <summary>
	/// A special attack deals its damage like an attack; only its animation differs.
	/// </summary>
	public virtual void ExecuteSpecialAttack(EffectTargets effectUnits, AttackType attackType, BaseUnit attackingUnit, Callback callback)
	{
		ExecuteAttack(effectUnits, attackType, attackingUnit, callback);
	}

	/// <summary>
	/// Every target unit is stomped by this one and leaves the game.
	/// </summary>
	public void Stomp(EffectTargets effectUnits, Callback callback)
	{
		for (int i = 0; i < effectUnits.size; i++)
		{
			if (effectUnits[i].targetUnit != null)
				effectUnits[i].targetUnit.Stomp(this);
		}
		if (callback != null)
			callback();
	}

	/// <summary>
	/// Heals without an animation.
	/// </summary>
	public virtual void ExecuteSpecialHeal(EffectTargets units, ModifierOperation operation, Callback callback)
	{
		ExecuteHeal(units, operation, callback);
	}

	/// <summary>
	/// Moves each target unit onto its target tile (a knockback).
	/// </summary>
	public void ChangePosition(EffectTargets units, Callback callback)
	{
		for (int i = 0; i < units.size; i++)
		{
			if (units[i].targetUnit != null && units[i].targetTile != null)
				units[i].targetUnit.KnockBack(units[i].targetTile);
		}
		if (callback != null)
			callback();
	}

	/// <summary>
	/// Each target is stunned: aEffectCompletedCallback gets every target, then aAction runs.
	/// </summary>
	public virtual void PlayAnimationStun(EffectTargets aTarget, Callback aAction, Callback<EffectTarget> aEffectCompletedCallback)
	{
		if (aEffectCompletedCallback != null)
		{
			for (int i = 0; i < aTarget.size; i++)
				aEffectCompletedCallback(aTarget[i]);
		}
		if (aAction != null)
			aAction();
	}

	/// <summary>
	/// Called when an ability effect of this unit starts and ends; the base has no animation.
	/// </summary>
	public virtual void PlayAnimationStart(AbilityEffect aEffectAbility)
	{
	}

	public virtual void PlayAnimationEnd(AbilityEffect aEffectAbility)
	{
	}

	/// <summary>
	/// Shows a unit that has just been spawned; the base has no animation.
	/// </summary>
	public virtual void Fade(Callback aAction)
	{
		if (aAction != null)
			aAction();
	}

	/// <summary>
	/// Hides a unit that leaves the game; the base has no animation.
	/// </summary>
	protected virtual void FadeRemoval(bool aWaitForAnimationToFinish)
	{
	}

	/// <summary>
	/// Called once when the unit dies.
	/// </summary>
	protected virtual void OnDieInternal()
	{
	}

	/// <summary>
	/// Runs the unit's OnTeleported abilities after it has been teleported, then aAction.
	/// </summary>
	protected void CommonInternalToBeCallAtTeleportTo(ExecutionFrequency frequency, Callback aAction)
	{
		RefVal reachedTile = new RefVal();
		OnTeleportedInternal(this, reachedTile);
		ExecuteAbilities(frequency, aAction);
	}

	protected virtual void OnTeleportedInternal(BaseUnit aMovingObject, RefVal aTeleportedReachedTile)
	{
	}

	/// <summary>
	/// Takes the unit out of the game (stomped or knocked out by aOtherUnit).
	/// </summary>
	public void MarkForRemovalAndRemoveFromGame(BaseUnit aOtherUnit)
	{
		if (IsMarkedAsRemoved)
			return;
		MarkForRemovalAndRemoveFromGameInternal(aOtherUnit);
	}

	protected virtual void MarkForRemovalAndRemoveFromGameInternal(BaseUnit aOtherUnit)
	{
		FadeRemoval(true);
		RemoveSelf();
	}

	/// <summary>
	/// A move step: the unit has reached aNewTile on its way.
	/// </summary>
	protected virtual void OnReachedTileInternal(BaseUnit aMovingObject, Tile aOldTile, Tile aNewTile)
	{
	}

	/// <summary>
	/// The unit turns to face the last tile of its move.
	/// </summary>
	protected virtual void OnFacingFinalTileInternal(BaseUnit aMovingObject, Tile aOldTile, Tile aNewTile)
	{
	}

	/// <summary>
	/// The unit has stopped on aNewTile at the end of its move.
	/// </summary>
	protected virtual void OnStoppedAtTileInternal(BaseUnit aMovingObject, Tile aOldTile, Tile aNewTile)
	{
	}

	/// <summary>
	/// Puts the unit on a tile as a step of a move (the walk and teleport states call it). With
	/// save the change is an undoable command, otherwise the tile is only set.
	/// </summary>
	public void SetTileWithCoords(Tile tile, bool save = true)
	{
		Tile oldTile = GetTile();
		if (tile == null || tile == oldTile)
			return;
		if (save)
			ChangeCurrentTile(tile);
		else
			AddTile(tile);
		transform.position = tile.GetPosition();
		OnReachedTileInternal(this, oldTile, tile);
	}
}

/// <summary>
/// Keeps a unit's stats in memory in an encoded form (Encode when stored, Decode when read), so the
/// plain values are not found by scanning memory.
/// </summary>
public static class IntEncoding
{
	// A bit rotation keeps 0 as 0, so a field that was never set still reads as 0.
	public static int Encode(this int value)
	{
		uint bits = (uint)value;
		return (int)((bits << 7) | (bits >> 25));
	}

	public static int Decode(this int value)
	{
		uint bits = (uint)value;
		return (int)((bits >> 7) | (bits << 25));
	}
}

/// <summary>
/// Keeps a unit's abilities in UID order; equal UIDs keep their order, so execution order is the
/// same in live play, replay and network play.
/// </summary>
public static class AbilityListExtensions
{
	public static void StableSort(this List<Ability> abilities)
	{
		List<Ability> sorted = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(abilities, ability => ability.UID));
		abilities.Clear();
		abilities.AddRange(sorted);
	}
}
