/// <summary>
/// State whose effects are applied at most once, either from an animation event or on exit when it
/// cannot be interrupted.
/// </summary>
public class ApplicableState : StateBase
{
    public EffectTargets AffectedObject;
	public StateBase prevState;
    private Callback applyDelegate;
    private bool applyStarted, characterDestroyed;
    private Tile target;
    public bool interruptable;

    public Callback OnApply { set { applyDelegate = value; } }

    public Tile attackTarget {
        get { return target; }
        set {
            if (target != value) {
                target = value;
            }
        }
    }

    public override string GetDebugString()
    {
        return ToString();
    }

    public override void Enter(FiniteStateAutomaton Owner)
    {
        base.Enter(Owner);
        applyStarted = false;
        characterDestroyed = false;
    }

    public override StateResult Act(FiniteStateAutomaton Owner)
    {
        return StateResult.None;
    }

    public void ApplyEffects()
    {
        // Guards against a second apply, for example from both the animation event and Exit.
        if (applyStarted)
            return;

        applyStarted = true;
        if (applyDelegate != null)
        {
            applyDelegate();
        }
        // If the character was destroyed before apply, its destroy callback runs now and the state
        // ends.
        if (characterDestroyed)
        {
            if (destroyDelegate != null)
            {
                destroyDelegate();
                // Cleared so the callback fires only once.
                destroyDelegate = null;
            }
            FinishStateImmediate();
        }
    }

    public override void Exit(FiniteStateAutomaton Owner)
    {
        base.Exit(Owner);
        // An interruptable state skips its effects when left early.
        if (!interruptable)
            ApplyEffects();
    }

    public override void OnDestroyCharacter(FiniteStateAutomaton Owner)
    {
        // Before apply starts, destruction is only recorded and handled later in ApplyEffects.
        if (applyStarted && destroyDelegate != null)
        {
            destroyDelegate();
            destroyDelegate = null;
        }
        characterDestroyed = true;
        if (applyStarted)
        {
            FinishStateImmediate();
        }
    }

    protected void FinishStateImmediate()
    {
        target = null;
        interruptable = false;
		if (AffectedObject != null)
			AffectedObject.OnApplyStateCompleted();
    }

	public override void OnCancel (FiniteStateAutomaton Owner)
	{
		// Cancelling returns to the state that was active before this one.
		Owner.SwitchState(prevState);
	}
}
