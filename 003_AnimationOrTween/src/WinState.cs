/*
 * Plays the WIN animation when the character has one, otherwise IDLE. The state then stays put
 * indefinitely: Run always returns RUNNING and interruption does nothing.
 */
using UnityEngine;

public class WinState : StateBase
{
    public WinState()
    {
    }

    public override string GetName()
    {
        return ToString();
    }

    public override void Enter(FiniteStateAutomaton machine)
    {
        base.Enter(machine);
        CharacterAnimation controller = ((BaseCharacter) machine.Owner).animationController;
        if (controller.HasAnimation(AnimationType.WIN))
        {   
            controller.PlayAnimation(AnimationType.WIN);
        }
        else
        {
            controller.PlayAnimation(AnimationType.IDLE);
        }
    }

    public override StateResult Run(FiniteStateAutomaton machine)
    {
        return StateResult.RUNNING;
    }

    /// <summary>
    /// Interruption is ignored, so the state keeps running until the machine is changed from
    /// outside.
    /// </summary>
    public override void OnInterrupted(FiniteStateAutomaton machine)
    {
    }
}
