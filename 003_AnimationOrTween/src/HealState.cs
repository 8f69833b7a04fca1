/*
 * Plays the heal animation on entry and moves on to nextState once it stops. FixedUpdate switches
 * state directly through ChangeState, while Run returns a RunNewState result, so either path can
 * end the state first.
 */
using UnityEngine;

public class HealState : ApplicableState
{

    #region Setter/Getter

    public override string GetName()
    {
        return ToString();
    }

    #endregion

    #region Interface implementation of IState

    public override void Enter(FiniteStateAutomaton fsaOwner)
    {
        base.Enter(fsaOwner);
        ((BaseCharacter) fsaOwner.Owner).animationController.PlayAnimation(AnimationType.HEAL);
    }

    public override void FixedUpdate(FiniteStateAutomaton fsaOwner)
    {
        base.FixedUpdate(fsaOwner);
        BaseCharacter character = (BaseCharacter) fsaOwner.Owner;
        if (!character.animationController.IsPlaying(AnimationType.HEAL))
        {
            fsaOwner.ChangeState(nextState);
        }
    }

    public override StateResult Run(FiniteStateAutomaton fsaOwner)
    {
        BaseCharacter character = (BaseCharacter) fsaOwner.Owner;
        // The loop returns on its first pass, so it behaves as an if: the state reports success
        // for as long as HEAL is still playing.
        while (character.animationController.IsPlaying(AnimationType.HEAL))
        {
            return StateResult.success;
        }
        return new StateResult(StateResult.Code.RunNewState, nextState);
    }

    #endregion
}
