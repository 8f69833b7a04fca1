using UnityEngine;

public class SpecialAttackState : AttackState
{
    /// <summary>
    /// Stored here only; this class does not read the flag itself.
    /// </summary>
    public virtual void SetFinishOnTriggerFinal(bool value)
    {
        finishOnTriggerFinal = value;
    }

    protected bool finishOnTriggerFinal;
    public float finishDelay = 0.4f;
}
