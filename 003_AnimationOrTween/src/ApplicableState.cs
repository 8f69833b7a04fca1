/// <summary>
/// State whose effects are applied at most once, either from an animation event or on exit when it
/// cannot be interrupted.
/// </summary>
public class ApplicableState : StateBase
{
    public EffectTargets AffectedObject;
	public StateBase nextState;
    private Callback applyDelegate;
    private bool applyStarted, characterDestroyed;
    private Tile target;
    public bool interruptable;
    /// <summary>
    /// Runs once when the state is left, after its effects have been applied.
    /// </summary>
    public Callback onCompletedCallback;
    /// <summary>
    /// Runs once if the character is destroyed while the state is applying.
    /// </summary>
    public Callback destroyDelegate;
    /// <summary>
    /// Set when the state's projectile applies the effects on its hit.
    /// </summary>
    public bool applyActionOnghostKill;

    public Callback OnApply { set { applyDelegate = value; } }

    public Tile attackTarget {
        get { return target; }
        set {
            if (target != value) {
                target = value;
            }
        }
    }

    public override string GetName()
    {
        return ToString();
    }

    public override void Enter(FiniteStateAutomaton Owner)
    {
        base.Enter(Owner);
        applyStarted = false;
        characterDestroyed = false;
    }

    public override StateResult Run(FiniteStateAutomaton Owner)
    {
        return StateResult.None;
    }

    public virtual void ApplyEffects(bool skipAnim)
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

    public override void Leave(FiniteStateAutomaton Owner)
    {
        base.Leave(Owner);
        // An interruptable state skips its effects when left early.
        if (!interruptable)
            ApplyEffects(false);
        if (onCompletedCallback != null)
        {
            Callback completed = onCompletedCallback;
            onCompletedCallback = null;
            completed();
        }
    }

    public virtual void OnDestroyCharacter(FiniteStateAutomaton Owner)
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

    public void FinishStateImmediate()
    {
        target = null;
        interruptable = false;
		if (AffectedObject != null)
			AffectedObject.OnApplyStateCompleted();
    }

	public override void OnInterrupted(FiniteStateAutomaton Owner)
	{
		// Cancelling moves on to the state that follows this one.
		Owner.ChangeState(nextState);
	}
}
