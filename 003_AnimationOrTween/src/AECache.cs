/*
 * Holds a flat set of static yes/no tests that share one signature: a tile, the acting unit
 * (self), a candidate unit (target), a third unit (other) and a distance. Because the shape is the
 * same, any test can be passed wherever that shape of predicate is expected. Most tests read only
 * target's type, its side relative to self, whether it is alive, dead or immortal, and its health
 * percentage; a few read the tile, the distance, other, or the current team from
 * GameController.Instance. The methods keep no state and never call one another, so they can run
 * in any order. Member access on a unit is always null-guarded, but tile is dereferenced directly
 * wherever it is read.
 */
using System;
using UnityEngine;

/// <summary>
/// Parameters a test does not need are simply ignored, so callers must always supply all five
/// arguments. The `is` type tests are false for a null target, so in methods that start with one, a
/// null target fails before the repeated `target != null` guards run.
/// </summary>
public static class AECache
{

	/// <summary>
	/// Checks in this order: target is a VictoryUnit, is on the opposite side to self, and is
	/// alive. A null target stops at the type test.
	/// </summary>
	public static bool IsAliveEnemyVictoryUnit(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is VictoryUnit && target != null && target.IsEnemy(self) && target.IsAlive;
	}
	public static bool Always(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return true;
	}
	/// <summary>
	/// This is true when both self and target are null as well as when they are the same unit. The
	/// same holds for the other self-comparison tests below.
	/// </summary>
	public static bool IsSelf(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return self == target;
	}
	public static bool Never(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return false;
	}
	/// <summary>
	/// True only when target is self and it is not that unit's team's turn. A null self never
	/// counts as being on its own turn, so the test is true when both units are null.
	/// </summary>
	public static bool IsSelfOutOfTurn(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return self == target && !(self != null && self.team == GameController.Instance.CurrentTeam);
	}
	public static bool TargetIsSelf(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return self == target;
	}
	public static bool IsSelfDead(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return self == target && (target != null && target.IsDead);
	}
	/// <summary>
	/// The four self-health tests split the percentage into bands that never overlap: 100 and above
	/// is full, 51 to 99 is above half, 26 to 50 is below half, and 25 or less is critical. For
	/// example, 50 is below half, 51 is above half and 25 is critical.
	/// </summary>
	public static bool IsSelfAtFullHealth(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (self != target)
		{
			return false;
		}
		// A null target reads as 0 percent. That can only happen when self is also null, and then
		// the critical and no-health tests return true.
		int health = target != null ? target.CurrentHealthPercents : 0;
		return health >= 100;
	}
	public static bool IsSelfHealthAboveHalf(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (self != target)
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		// The upper bound of 100 keeps a full-health unit out of this band, so it matches only the
		// full-health test.
		return health < 100 && health > 50;
	}
	public static bool IsSelfHealthBelowHalf(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (self != target)
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		return health <= 50 && health > 25;
	}
	public static bool IsSelfHealthCritical(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (self != target)
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		return health <= 25;
	}
	/// <summary>
	/// Does not check alive or dead, so a dead ally still matches. IsFriendlyCharacter runs the
	/// same test.
	/// </summary>
	public static bool IsAllyCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character && (target != null && target.IsAlly(self));
	}
	public static bool IsWoundedAliveAllyCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// Each guard returns false early, so health is read only for a live allied Character. For
		// example, an allied Character at 99 percent passes, and one at 100 percent fails.
		if (!(target is Character) || !(target != null && target.IsAlly(self)) || !(target != null && target.IsAlive))
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		return health < 100;
	}
	public static bool IsAliveAllyCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character && (target != null && target.IsAlly(self)) && (target != null && target.IsAlive);
	}
	/// <summary>
	/// Ignores target and compares self's team with GameController.Instance.CurrentTeam.
	/// IsNotOwnTurn is its exact negation, including the null-self case.
	/// </summary>
	public static bool IsOwnTurn(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return self != null && self.team == GameController.Instance.CurrentTeam;
	}
	/// <summary>
	/// Runs the checks in a different order from IsUpgradableWoundedAliveAlly (type, upgradable,
	/// health, alive, then ally), but gives the same result for every input.
	/// </summary>
	public static bool IsUpgradableWoundedAlly(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (!(target is Character) || !(target != null && target.canBeUpgraded))
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		if (health >= 100 || !(target != null && target.IsAlive))
		{
			return false;
		}
		return target != null && target.IsAlly(self);
	}
	/// <summary>
	/// Unlike IsAliveAlly, this excludes self, and it does not require a Character, so any allied
	/// unit type qualifies.
	/// </summary>
	public static bool IsOtherAliveAlly(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return self != target && (target != null && target.IsAlive) && (target != null && target.IsAlly(self));
	}
	public static bool IsAliveAlly(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target != null && target.IsAlive && (target != null && target.IsAlly(self));
	}
	public static bool IsThunderbolt(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// A null target becomes an empty identifier, so it never matches. The comparison is exact
		// and case-sensitive.
		string identifier = target != null ? target.identifier : string.Empty;
		return identifier == "thunderbolt";
	}
	public static bool AlwaysTrue(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return true;
	}
	public static bool IsMortalAlive(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// A null target fails here because IsAlive cannot be confirmed, even though the
		// immortality clause alone would let it through.
		return !(target != null && target.IsImmortal) && (target != null && target.IsAlive);
	}
	public static bool IsOtherMine(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// Self is excluded first, so a unit never matches itself even when it has the "mine" or
		// "proximitymine" identifier.
		if (self == target)
		{
			return false;
		}
		string identifier = target != null ? target.identifier : string.Empty;
		return identifier == "mine" || identifier == "proximitymine";
	}
	public static bool IsMortalEnemyCharacterOutOfTurn(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// Tests type BaseCharacter rather than Character, and adds the out-of-turn condition on
		// self. Alive or dead does not matter here.
		return target is BaseCharacter && !(target != null && target.IsImmortal) && (target != null && target.IsEnemy(self)) && !(self != null && self.team == GameController.Instance.CurrentTeam);
	}
	public static bool IsMortalEnemyCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is BaseCharacter && !(target != null && target.IsImmortal) && (target != null && target.IsEnemy(self));
	}
	public static bool IsWoundedAllyCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (!(target is Character) || !(target != null && target.IsAlly(self)))
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		return health < 100;
	}
	public static bool IsWoundedAllyCharacterAlive(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (!(target is Character) || !(target != null && target.IsAlly(self)))
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		// Same result as IsWoundedAliveAllyCharacter. The only difference is that the alive check
		// happens after health is read.
		return health < 100 && (target != null && target.IsAlive);
	}
	public static bool IsAliveAllyCharacterOrVictoryUnit(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// Accepts either of two unit types. Both still need to be allied with self and alive.
		return (target is VictoryUnit || target is Character) && (target != null && target.IsAlly(self)) && (target != null && target.IsAlive);
	}
	public static bool IsNotOwnTurn(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return !(self != null && self.team == GameController.Instance.CurrentTeam);
	}
	public static bool IsAliveMortalEnemyCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is BaseCharacter && !(target != null && target.IsImmortal) && (target != null && target.IsEnemy(self)) && (target != null && target.IsAlive);
	}
	public static bool IsAllyCharacterAlive(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character && (target != null && target.IsAlly(self)) && (target != null && target.IsAlive);
	}
	/// <summary>
	/// Combines three conditions: the target is self, it is alive, and its team is the current
	/// team.
	/// </summary>
	public static bool IsSelfAliveOnOwnTurn(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return self == target && (target != null && target.IsAlive) && (self != null && self.team == GameController.Instance.CurrentTeam);
	}
	public static bool IsSelfAlive(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return (self == target && (target != null && target.IsAlive));
	}
	public static bool IsDeadAllyCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character && (target != null && target.IsAlly(self)) && (target != null && target.IsDead);
	}
	public static bool CanEnterTile(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// Needs a non-null tile. The tile must be closed and not blocked, and any entrance unit on
		// it must not be an enemy of self; a tile with no entrance unit passes that part. Target
		// is not read.
		return tile.isClosed && (!(tile.EntranceUnit != null) || !tile.EntranceUnit.IsEnemy(self)) && !tile.IsBlocked;
	}
	public static bool IsDeadCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character && (target != null && target.IsDead);
	}
	public static bool IsAliveMortalEnemy(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return !(target != null && target.IsImmortal) && (target != null && target.IsEnemy(self)) && (target != null && target.IsAlive);
	}
	public static bool IsPassableOrAlly(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// `&&` binds tighter than `||`, so a closed tile passes whatever target is. Otherwise the
		// tile passes only for a non-null allied target. Tile is read first, so it must not be
		// null even when target is an ally. IsPassableTileOrAlly runs the same test.
		return tile.isClosed || target != null && target.IsAlly(self);
	}
	public static bool IsSelfOnOwnTurn(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return (self == target && (self != null && self.team == GameController.Instance.CurrentTeam));
	}
	public static bool IsAllyCharacterExceptTeleporter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// The Teleporter type test excludes that subtype even when it is an allied Character.
		return target is Character && !(target is Teleporter) && (target != null && target.IsAlly(self));
	}
	public static bool IsAllyTeleporter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target != null && target.IsAlly(self) && target is Teleporter;
	}
	public static bool IsFriendlyCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character && (target != null && target.IsAlly(self));
	}
	public static bool IsEnemy(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target != null && target.IsEnemy(self);
	}
	public static bool IsDeadEnemyCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character && (target != null && target.IsEnemy(self)) && (target != null && target.IsDead);
	}
	/// <summary>
	/// Shares every condition with IsAliveMortalEnemyVictoryUnit except the VictoryUnit test, which
	/// is negated here. Together they split the living, mortal enemies into two groups that do not
	/// overlap.
	/// </summary>
	public static bool IsAliveMortalEnemyExceptVictoryUnit(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return !(target != null && target.IsImmortal) && !(target is VictoryUnit) && (target != null && target.IsEnemy(self)) && (target != null && target.IsAlive);
	}
	public static bool IsAliveMortalEnemyVictoryUnit(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return !(target != null && target.IsImmortal) && target is VictoryUnit && (target != null && target.IsEnemy(self)) && (target != null && target.IsAlive);
	}
	public static bool CanMoveOntoTile(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// Like CanEnterTile, but it drops the blocked check and instead needs target to be null or
		// not alive. So a dead unit on a closed, safe tile still allows the move.
		return tile.isClosed && (!(tile.EntranceUnit != null) || !tile.EntranceUnit.IsEnemy(self)) && !(target != null && target.IsAlive);
	}
	public static bool IsDeadEnemyOnEnemyEntrance(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// The entrance unit is checked against self, not against target. So this matches only dead
		// enemy Characters on a tile whose entrance belongs to self's enemy.
		return tile.EntranceUnit != null && tile.EntranceUnit.IsEnemy(self) && target is Character && (target != null && target.IsEnemy(self)) && (target != null && target.IsDead);
	}
	public static bool IsDistantAliveMortalEnemy(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// Distance 1 matches the adjacent test below and anything greater matches this one.
		// Distance 0 or less matches neither.
		return !(target != null && target.IsImmortal) && (target != null && target.IsEnemy(self)) && (target != null && target.IsAlive) && distance > 1;
	}
	public static bool IsAdjacentAliveMortalEnemy(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return !(target != null && target.IsImmortal) && (target != null && target.IsEnemy(self)) && (target != null && target.IsAlive) && distance == 1;
	}
	public static bool IsEnemyMortalCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is BaseCharacter && !(target != null && target.IsImmortal) && (target != null && target.IsEnemy(self));
	}
	public static bool IsDeadMortalEnemy(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return !(target != null && target.IsImmortal) && (target != null && target.IsEnemy(self)) && (target != null && target.IsDead);
	}
	public static bool IsAliveEnemyCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character && (target != null && target.IsEnemy(self)) && (target != null && target.IsAlive);
	}
	public static bool IsEnemyCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character && (target != null && target.IsEnemy(self));
	}
	public static bool IsHostileCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character && (target != null && target.IsEnemy(self));
	}
	public static bool IsUpgradableWoundedAliveAlly(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (!(target is Character) || !(target != null && target.canBeUpgraded) || !(target != null && target.IsAlly(self)))
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		return health < 100 && (target != null && target.IsAlive);
	}
	public static bool IsOtherUpgradableWoundedAliveAlly(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (!(target is Character) || !(target != null && target.canBeUpgraded) || !(target != null && target.IsAlly(self)))
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		return health < 100 && (target != null && target.IsAlive) && self != target;
	}
	public static bool CanHealOrReviveOtherAlly(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (!(target is Character) || !(target != null && target.IsAlly(self)))
		{
			return false;
		}
		// A dead target counts only when it is the same object as other; otherwise the code
		// continues as a heal check. For example, a dead ally passed as both target and other
		// returns true, an ally at 80 percent returns true, and one at 100 percent returns false.
		// In every case, self != target must hold at the end.
		bool revivesOther = target != null && target.IsDead && other != null && target == other;
		if (!revivesOther)
		{
			if (!(target != null && target.IsAlive))
			{
				return false;
			}
			int health = target != null ? target.CurrentHealthPercents : 0;
			if (health >= 100)
			{
				return false;
			}
		}
		return self != target;
	}
	public static bool CanPlaceOnTile(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		bool enemyEntrance = tile.EntranceUnit != null && tile.EntranceUnit.IsEnemy(self);
		// Fast path: a tile with no blocking units and no enemy entrance accepts placement without
		// looking at target.
		if (tile.GetAllUnits(new System.Predicate<BaseUnit>(BaseUnit.IsBlockingUnit)).Count == 0 && !enemyEntrance)
		{
			return true;
		}
		// Reached only when the tile has a blocking unit or an enemy entrance. It then needs a
		// closed tile, no enemy entrance, and a target that is neither alive nor allied. For
		// example, a closed tile holding a dead enemy returns true, and one holding a dead ally
		// returns false.
		if (!tile.isClosed)
		{
			return false;
		}
		if (tile.EntranceUnit != null && tile.EntranceUnit.IsEnemy(self))
		{
			return false;
		}
		if (target != null && target.IsAlive)
		{
			return false;
		}
		return !(target != null && target.IsAlly(self));
	}
	public static bool IsDeadCharacterOnSafeEntrance(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character && (target != null && target.IsDead) && !(tile.EntranceUnit != null && tile.EntranceUnit.IsEnemy(self));
	}
	public static bool IsSelfDeadTarget(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return self == target && (target != null && target.IsDead);
	}
	public static bool IsLivingEnemyCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character && (target != null && target.IsEnemy(self)) && (target != null && target.IsAlive);
	}
	public static bool IsDeadWoundedAllyCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (!(target is Character) || !(target != null && target.IsAlly(self)))
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		// Both conditions must hold: health is under 100 percent and the target is dead. A dead
		// ally that still reports 100 percent does not match.
		return health < 100 && (target != null && target.IsDead);
	}
	public static bool IsPassableTileOrAlly(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return tile.isClosed || (target != null && target.IsAlly(self));
	}
	public static bool IsEnemyCharacterMortal(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is BaseCharacter && (target != null && target.IsEnemy(self)) && !(target != null && target.IsImmortal);
	}
	public static bool IsDeadEnemyBaseCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is BaseCharacter && (target != null && target.IsEnemy(self)) && (target != null && target.IsDead);
	}
	/// <summary>
	/// Same as IsFullHealthUpgradableAlly: a live, upgradable, allied Character at 100 percent or
	/// more.
	/// </summary>
	public static bool IsHealthyUpgradableAlly(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (!(target is Character) || !(target != null && target.canBeUpgraded) || !(target != null && target.IsAlly(self)) || !(target != null && target.IsAlive))
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		return health >= 100;
	}
	public static bool IsFullHealthUpgradableAlly(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (!(target is Character) || !(target != null && target.canBeUpgraded) || !(target != null && target.IsAlly(self)) || !(target != null && target.IsAlive))
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		return health >= 100;
	}
	public static bool IsHealthyAliveAllyCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (!(target is Character) || !(target != null && target.IsAlly(self)) || !(target != null && target.IsAlive))
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		return health >= 100;
	}
	public static bool IsSelfWithoutHealth(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (self != target)
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		// Uses `<= 0`, so a negative percentage also counts. A null target reads as 0 here, as
		// described for the health bands above.
		return health <= 0;
	}
	public static bool IsWoundedUpgradableAliveAlly(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if (!(target is Character) || !(target != null && target.canBeUpgraded) || !(target != null && target.IsAlly(self)))
		{
			return false;
		}
		int health = target != null ? target.CurrentHealthPercents : 0;
		return health < 100 && (target != null && target.IsAlive);
	}
	public static bool IsAllyCharacterDead(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character && (target != null && target.IsAlly(self)) && (target != null && target.IsDead);
	}
	public static bool IsAliveEnemyNonFighter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// Also requires self to be alive, so a dead self matches nothing. Any enemy whose
		// identifier is not exactly "fighter" passes.
		if (!(target is Character) || !(target != null && target.IsEnemy(self)) || !(target != null && target.IsAlive) || !(self != null && self.IsAlive))
		{
			return false;
		}
		string identifier = target != null ? target.identifier : string.Empty;
		return identifier != "fighter";
	}
	public static bool IsAliveMortalEnemyNonTeleporter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// Immortal, non-enemy or dead targets, and a dead or null self, return false before the
		// identifier is read.
		if ((target != null && target.IsImmortal) || !(target != null && target.IsEnemy(self)) || !(target != null && target.IsAlive) || !(self != null && self.IsAlive))
		{
			return false;
		}
		string identifier = target != null ? target.identifier : string.Empty;
		return identifier != "teleporter";
	}
	public static bool IsNotAlly(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// A null target returns true, because it cannot be shown to be an ally.
		return !(target != null && target.IsAlly(self));
	}
	public static bool IsAliveMortalEnemyInLine(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		if ((target != null && target.IsImmortal) || !(target != null && target.IsEnemy(self)) || !(target != null && target.IsAlive))
		{
			return false;
		}
		// Needs both units and both tiles to be non-null. The signed angle from target's tile to
		// self's tile is made positive and must be a whole multiple of 60. For example, -120
		// becomes 120, and 120 % 60 is 0, so it is in line; 90 leaves 30, so it is not.
		return self != null && target != null && target.GetTile() != null && self.GetTile() != null && Mathf.Abs(target.GetTile().SignedAngleTo(self.GetTile())) % 60 == 0;
	}
	public static bool IsOtherEnemyCharacterOrSpirit(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// A non-Character can pass only if its identifier is exactly "spirit". After that, both
		// kinds must be enemies of self and must not be self. A null target fails on the
		// identifier.
		if (!(target is Character))
		{
			string identifier = target != null ? target.identifier : string.Empty;
			if (identifier != "spirit")
			{
				return false;
			}
		}
		return target != null && target.IsEnemy(self) && self != target;
	}
	public static bool IsDistantAliveMortalEnemyCharacterInLine(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// Combines the line test above with a Character type check and distance > 1, so an
		// adjacent enemy in line does not match.
		return !(target != null && target.IsImmortal) && (target != null && target.IsEnemy(self)) && (target != null && target.IsAlive && target is Character && self != null && target != null && target.GetTile() != null && self.GetTile() != null && Mathf.Abs(target.GetTile().SignedAngleTo(self.GetTile())) % 60 == 0) && distance > 1;
	}
	public static bool IsBaseCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is BaseCharacter;
	}
	public static bool IsAliveEnemyBaseCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is BaseCharacter && (target != null && target.IsEnemy(self)) && (target != null && target.IsAlive);
	}
	public static bool IsNonNeutralCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// Needs a BaseCharacter whose IsNeutral is false. A null target fails the type test.
		return !(target != null && target.IsNeutral) && target is BaseCharacter;
	}
	public static bool IsAliveCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character && (target != null && target.IsAlive);
	}
	public static bool IsPassablePortal(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// Reads only the tile's closed state and whether target is a Portal.
		return tile.isClosed && target is Portal;
	}
	public static bool IsCharacter(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		return target is Character;
	}
	public static bool IsNotNeutral(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// A null target returns true, the same way IsNotAlly does.
		return !(target != null && target.IsNeutral);
	}
	public static bool IsVictoryUnitEnemyOfOther(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// Compares target's side with other instead of self, and needs other to be non-null.
		return target is VictoryUnit && (target != null && other != null && target.IsEnemy(other));
	}
	public static bool IsAllyVictoryUnit(Tile tile, BaseUnit self, BaseUnit target, BaseUnit other, int distance)
	{
		// Does not read alive or dead, so a dead allied VictoryUnit also matches.
		return target is VictoryUnit && (target != null && target.IsAlly(self));
	}
}
