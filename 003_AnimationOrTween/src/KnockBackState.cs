/*
 * Plays the knock-back animation on entry. It reports success while the animation plays, then
 * requests nextState.
 */
using UnityEngine;

public class KnockBackState : ApplicableState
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
        ((BaseCharacter) fsaOwner.Owner).animationController.PlayAnimation(AnimationType.KNOCK_BACK);
    }

    public override StateResult Run(FiniteStateAutomaton fsaOwner)
    {
        BaseCharacter character = (BaseCharacter) fsaOwner.Owner;
        // The loop returns on its first pass, so it works as a plain if check.
        while (character.animationController.IsPlaying(AnimationType.KNOCK_BACK))
        {
            return StateResult.success;
        }
        return new StateResult(StateResult.Code.RunNewState, nextState);
    }
    #endregion
}
