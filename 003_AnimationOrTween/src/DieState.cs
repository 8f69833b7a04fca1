/// <summary>
/// Plays the DIE clip on entry, passing forceDead to the animation controller, and returns Empty
/// from every Run so the automaton stays here. Interrupts are ignored; onDie fires only on Leave,
/// after the base Leave.
/// </summary>
public class DieState : StateBase
{
    public Callback onDie;
    public bool forceDead;

    public DieState() {}

    public override string GetName()
    {
        return ToString();
    }

    public override void Enter(FiniteStateAutomaton Owner)
    {
        base.Enter(Owner);
        (Owner.Owner as BaseCharacter).animationController.PlayAnimation(AnimationType.DIE, forceDead);
    }

    public override StateResult Run(FiniteStateAutomaton Owner)
    {
        return StateResult.Empty;
    }


    public override void Leave(FiniteStateAutomaton Owner)
    {
        base.Leave(Owner);
        if (onDie != null)
            onDie();
    }

    public override void OnInterrupted(FiniteStateAutomaton Owner)
    {
		// not possible
    }
}
