/*
 * The captain's hook special attack. Enter records the hook's start position, a target point 1.2
 * above the attack tile, the unit direction to it and a travel distance one cell short of the move
 * cost. While the attack clip plays, Run flies the hook along that direction when moveHook is set,
 * and once isHitting it slides the captain after it and pins the hook on the target point. Skipped
 * replays, interrupts and effects applied during a hit instead call SkipAnimations, which snaps
 * the hook back and puts the captain straight on the landing tile.
 */
using UnityEngine;


public class CaptainSpecialAttackState : SpecialAttackState
{
	Vector3 initHookPos;
	BaseCharacter captain;
	Vector3 initPos;
	Vector3 direction;
	float distance;
	bool knockBackTrigger = false;
	
	public CaptainSpecialAttackState() {}
	
	public override string GetName()
	{
		return ToString();
	}
	
	public override void Enter(FiniteStateAutomaton Owner)
	{
		specialAttackSpeedPerMap = 0.3f;
		captain = (Owner.Owner as BaseCharacter);
		initHookPos = (captain as Captain).hook.localPosition;
		(captain as Captain).moveHook = false;
		initPos = attackTarget.GetPosition() + new Vector3(0, 1.2f, 0);
		direction = captain.GetTile().VectorTo(attackTarget).normalized;
		// A move cost of 4 with a FullCellDistance of 2 gives (4 - 1) * 2 = 6 units, stopping one
		// cell before the target.
		distance = (captain.GetTile().GetMoveCost(attackTarget) - 1) * GridManager.Instance.Grid.FullCellDistance;
		knockBackTrigger = false;

		// Removing before adding keeps OnKnockBack from being registered twice when this state is
		// entered again.
		captain.knockBackDelegate -= OnKnockBack;
		captain.knockBackDelegate += OnKnockBack;
		if (GameController.Instance.SkipReplay)
		{
			SkipAnimations();
		}
		base.Enter(Owner);
	}

	void OnKnockBack()
	{
		knockBackTrigger = true;
	}

	void SkipAnimations()
	{
		(captain as Captain).hook.localPosition = initHookPos;
		// After a knockback the captain is not moved to the landing tile.
		if (!knockBackTrigger)
		{
			Tile oldTile = captain.GetTile();
			// The landing cell lies the same distance along direction as in Enter, so the snapped
			// result matches where the sliding animation would end.
			Tile t = GridManager.Instance.Grid.GetCell(oldTile.GetPosition() + direction * (oldTile.GetMoveCost(attackTarget) - 1) * GridManager.Instance.Grid.FullCellDistance);
			captain.SetTileWithCoords(t);
		}
	}

	public override StateResult Run(FiniteStateAutomaton Owner)
	{
		if (GameController.Instance.SkipReplay)
		{
			SkipAnimations();
		}
		// simple animation of hook fly
		else if (captain.animationController.IsPlaying(AnimationType.ATTACK))
		{
			if ((captain as Captain).moveHook && !isHitting)
			{
				Vector3 pos = (captain as Captain).hook.position;
				// Speed is distance / 0.15 per second, so the hook covers the whole gap in about
				// 0.15 seconds.
				pos += direction * UnityEngine.Time.deltaTime * ((distance / 0.15f));
				(captain as Captain).hook.position = new Vector3(pos.x, 1.2f, pos.z);
			}
			if (isHitting)
			{
				// specialAttackSpeedPerMap is 0.3 from Enter, so the captain covers distance in
				// about 0.3 seconds.
				captain.transform.position += direction * UnityEngine.Time.deltaTime * ((distance / specialAttackSpeedPerMap));
				(captain as Captain).hook.position = initPos;
			}
			return StateResult.Empty;
		}
		
		return new StateResult(StateResult.Code.RunNewState, nextState);	
	}
	
	public override void OnInterrupted(FiniteStateAutomaton Owner)
	{
		isHitting = false;
		(captain as Captain).moveHook = false;
		SkipAnimations();
		base.OnInterrupted(Owner);
	}

	public override void ApplyEffects(bool skipAnim)
	{
		(captain as Captain).moveHook = false;
		if (isHitting && !skipAnim)
		{
			SkipAnimations();
		}
		base.ApplyEffects(skipAnim);
	}
}
