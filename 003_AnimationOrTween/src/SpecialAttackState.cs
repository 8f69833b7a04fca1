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

    /// <summary>
    /// True while the attack animation is in its hitting phase, between its ActiveSpecialAttack
    /// and DeActiveSpecialAttack events (BaseCharacter.SpecialAttacks).
    /// </summary>
    public bool isHitting;
    /// <summary>
    /// Seconds the hitting phase lasts; a pull spreads its distance over it.
    /// </summary>
    public float hitDuration = 0.3f;
    /// <summary>
    /// Seconds a pull over one grid distance takes.
    /// </summary>
    protected float specialAttackSpeedPerMap;
}
