/// <summary>
/// Terminal state: it plays the death animation and never asks to leave.
/// </summary>
public class DieState : StateBase
{
    public Callback onDie;
    public bool forceDead;

    public DieState() {}

    public override string GetDebugString()
    {
        return ToString();
    }

    public override void Enter(FiniteStateAutomaton Owner)
    {
        base.Enter(Owner);
        (Owner.Owner as BaseCharacter).animationController.RunAnimation(AnimationType.DIE, forceDead);
    }

    public override StateResult Act(FiniteStateAutomaton Owner)
    {
        return StateResult.Empty;
    }


    public override void Exit(FiniteStateAutomaton Owner)
    {
        base.Exit(Owner);
        // The death callback fires on exit, after the state has been left.
        if (onDie != null)
            onDie();
    }

    /// <summary>
    /// Left empty so a death cannot be cancelled.
    /// </summary>
    public override void OnCancel (FiniteStateAutomaton Owner)
    {
		// not possible
    }
}
