/// <summary>
/// Plays the attack animation and returns to the previous state once it ends.
/// </summary>
public class AttackState : ApplicableState
{

    public AttackState() {}

    public override string GetDebugString()
    {
        return ToString();
    }

    public override void Enter(FiniteStateAutomaton Owner)
    {
        base.Enter(Owner);
        (Owner.Owner as BaseCharacter).animationController.RunAnimation(AnimationType.ATTACK);

    }

    public override StateResult Act(FiniteStateAutomaton Owner)
    {
        BaseCharacter character = (Owner.Owner as BaseCharacter);

        // Acts as an if: the state waits while the attack animation is still playing.
        while (character.animationController.IsAnimationPlaying(AnimationType.ATTACK))
            return StateResult.Empty;

        return new StateResult(StateResult.Code.RunNewState, prevState);
    }
}
