/*
 * Plays the special stomp animation on entry and keeps returning RUNNING while it plays. Then it
 * hands control to nextState, which this state never sets itself.
 */
using UnityEngine;

public class SpecialStompState : ApplicableState
{
    public SpecialStompState()
    { }
    public override string GetName()
    {
        return ToString();
    }

    public override void Enter(FiniteStateAutomaton machine)
    {
        base.Enter(machine);

        BaseCharacter owner = (BaseCharacter) machine.Owner;
        owner.animationController.PlayAnimation(AnimationType.SPECIALSTOMP);
    }

    public override StateResult Run(FiniteStateAutomaton machine)
    {
        BaseCharacter owner = (BaseCharacter) machine.Owner;
        if (owner.animationController.IsPlaying(AnimationType.SPECIALSTOMP))
        {
            return StateResult.RUNNING;
        }
        // nextState is whatever was assigned to this state before it ran; if nothing was assigned,
        // the change targets null.
        return new StateResult(StateResult.Code.RunNewState, nextState);
        
    }
}
