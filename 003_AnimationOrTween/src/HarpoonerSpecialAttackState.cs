/*
 * Moves the harpoon's target along a fixed direction while the attacker's attack animation plays,
 * then records the target's move to a new grid cell. Enter caches the owner, a normalized
 * direction from AbilityNode.BestDirection, the target, and a pull distance taken from the move
 * cost between the two tiles. Run advances the target only while isHitting is set, and requests
 * nextState once the animation stops. Leave and OnInterrupted each queue a
 * TilePropertyChangeCommand through GameController, holding the target's current tile as value2
 * and the destination cell as value1.
 */
using UnityEngine;


public class HarpoonerSpecialAttackState : SpecialAttackState
{

    private BaseCharacter enemyUnit;
    private Vector3 direction;
    private BaseCharacter target;
    private float pullDistance;

    #region Setter/Getter

    public override string GetName()
    {
        return ToString();
    }

    #endregion

    #region Interface implementation of IState

    public override void Enter(FiniteStateAutomaton fsaOwner)
    {
        enemyUnit = ((BaseCharacter) fsaOwner.Owner);
        // The direction is normalized so that the per-frame step in Run is scaled only by
        // pullDistance and hitDuration.
        direction = AbilityNode.BestDirection(enemyUnit.GetTile()).normalized;

        target = (BaseCharacter) AbilityNode.GetTarget();

        // For example, a move cost of 3 gives (3 - 1) * 1.7 = 3.4 units, and a cost of 1 gives 0,
        // so the target does not move.
        pullDistance = (target.GetTile().GetMoveCost(enemyUnit.GetTile()) - 1) * 1.7f;

        base.Enter(fsaOwner);

    }

    public override StateResult Run(FiniteStateAutomaton fsaOwner)
    {
        if (enemyUnit.animationController.IsPlaying(AnimationType.ATTACK))
        {
            if (isHitting)
            {
                // Each frame moves the target by direction * deltaTime * pullDistance /
                // hitDuration, so it covers pullDistance over hitDuration seconds of hitting. For
                // example, 3.4 units over 0.5 s is 6.8 units per second.
                target.transform.position += direction * Time.deltaTime * (pullDistance / hitDuration);
            }
            return StateResult.success;
        }
        else
        {
            return new StateResult(StateResult.Code.RunNewState, nextState);
        }
    }

    public override void Leave(FiniteStateAutomaton fsaOwner)
    {
        // The flag is cleared so a later interruption does not treat the hit as still running.
        isHitting = false;
        Tile tile = target.GetTile();
        TilePropertyChangeCommand command = new TilePropertyChangeCommand();
        command.value2 = target.GetTile();
        // The destination is worked out from the tile's grid position, not from the transform. The
        // result therefore does not depend on how far the per-frame pull actually got.
        command.value1 = GridManager.Instance.Grid.GetCell(tile.GetPosition() + direction * (float) (tile.GetMoveCost(enemyUnit.GetTile()) - 1) * 1.7f);
        command.SetValues(new Callback<Tile>(target.AddTile));

        GameController.Instance.PerformCommand(command);

        base.Leave(fsaOwner);
    }

    public override void OnInterrupted(FiniteStateAutomaton fsaOwner)
    {
        // Only an interruption during the hit queues the tile change.
        if (isHitting)
        {
            Tile tile = target.GetTile();
            TilePropertyChangeCommand command = new TilePropertyChangeCommand();
            command.value2 = target.GetTile();
            // Unlike Leave, this path reuses the pullDistance cached in Enter instead of
            // recomputing it from the current move cost.
            command.value1 = GridManager.Instance.Grid.GetCell(tile.GetPosition() + direction * pullDistance);
            command.SetValues(new Callback<Tile>(target.AddTile));

            GameController.Instance.PerformCommand(command);
        }
        base.OnInterrupted(fsaOwner);
    }

    #endregion
}
