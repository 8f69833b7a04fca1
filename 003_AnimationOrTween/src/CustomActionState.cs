using UnityEngine;

/// <summary>
/// Plays the custom action animation and returns to the previous state when it ends.
/// </summary>
public class CustomActionState : ApplicableState
{
    public CustomActionState() {}

    public override string GetDebugString()
    {
        return ToString();
    }

    public override void Enter(FiniteStateAutomaton Owner)
    {
        base.Enter(Owner);
        (Owner.Owner as BaseCharacter).animationController.RunAnimation(AnimationType.CUSTOM_ACTION);
    }

    public override StateResult Act(FiniteStateAutomaton Owner)
    {
        BaseCharacter character = (Owner.Owner as BaseCharacter);
        
        // Acts as an if: the state waits while the animation is still playing.
        while (character.animationController.IsAnimationPlaying(AnimationType.CUSTOM_ACTION))
            return StateResult.Empty;
        
        return new StateResult(StateResult.Code.RunNewState, prevState);    
    }
}
