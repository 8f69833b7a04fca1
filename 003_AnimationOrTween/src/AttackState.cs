/// <summary>
/// Plays the attack animation and moves on to nextState once it ends.
/// </summary>
public class AttackState : ApplicableState
{

    public AttackState() {}

    public override string GetName()
    {
        return ToString();
    }

    public override void Enter(FiniteStateAutomaton Owner)
    {
        // base.Enter clears the applied and destroyed flags before the attack clip starts.
        base.Enter(Owner);
        (Owner.Owner as BaseCharacter).animationController.PlayAnimation(AnimationType.ATTACK);

    }

    public override StateResult Run(FiniteStateAutomaton Owner)
    {
        BaseCharacter character = (Owner.Owner as BaseCharacter);

        // The while returns on its first pass, so it acts as an if: each Run returns Empty while
        // the clip plays, keeping this state, then asks for nextState.
        while (character.animationController.IsPlaying(AnimationType.ATTACK))
            return StateResult.Empty;

        return new StateResult(StateResult.Code.RunNewState, nextState);
    }
}
