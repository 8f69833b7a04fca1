/*
 * A custom action state: entering resets the base apply flags and starts the CUSTOM_ACTION clip,
 * then Run holds the state while it plays.
 */
using UnityEngine;

/// <summary>
/// Plays the custom action animation and moves on to nextState when it ends.
/// </summary>
public class CustomActionState : ApplicableState
{
    public CustomActionState() {}

    public override string GetName()
    {
        return ToString();
    }

    public override void Enter(FiniteStateAutomaton Owner)
    {
        base.Enter(Owner);
        (Owner.Owner as BaseCharacter).animationController.PlayAnimation(AnimationType.CUSTOM_ACTION);
    }

    public override StateResult Run(FiniteStateAutomaton Owner)
    {
        BaseCharacter character = (Owner.Owner as BaseCharacter);
        
        // The while returns at once, acting as an if; when the clip ends nextState runs.
        while (character.animationController.IsPlaying(AnimationType.CUSTOM_ACTION))
            return StateResult.Empty;
        
        return new StateResult(StateResult.Code.RunNewState, nextState);    
    }
}
