/*
 * Plays the hit-reaction animation and reports success while it runs, then sends the owner to its
 * idle state instead of a configured nextState. Leaving calls the optional OnHit callback after
 * base.Leave. An interruption switches straight to idle without calling the base handler.
 */
using UnityEngine;

public class HitState : StateBase
{

    /// <summary>
    /// This may be null and is checked before it is called. It fires each time the state is left.
    /// </summary>
    public Callback OnHit;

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
        ((BaseCharacter) fsaOwner.Owner).animationController.PlayAnimation(AnimationType.HIT);
    }

    public override StateResult Run(FiniteStateAutomaton fsaOwner)
    {
        BaseCharacter character = (BaseCharacter) fsaOwner.Owner;
        // The loop returns on its first pass and acts as an if.
        while (character.animationController.IsPlaying(AnimationType.HIT))
        {
            return StateResult.success;
        }

        return new StateResult(StateResult.Code.RunNewState, character.stateIdle);
    }
    
    public override void Leave(FiniteStateAutomaton fsaOwner)
    {
        base.Leave(fsaOwner);
        if (OnHit != null)
            OnHit();
    }

    public override void OnInterrupted(FiniteStateAutomaton fsaOwner)
    {
        BaseCharacter character = (BaseCharacter) fsaOwner.Owner;
        fsaOwner.ChangeState(character.stateIdle);
    }

    #endregion
}
