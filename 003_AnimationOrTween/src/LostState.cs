/*
 * Holds the character in a final pose: the loss animation if its controller has one, otherwise the
 * plain idle. Run always reports success and never requests another state.
 */
using UnityEngine;

public class LostState : StateBase
{
    #region Setter/Getter

    public override string GetName()
    {
        return ToString();
    }

    #endregion

    #region Interface implementation of IState

    public override void Enter(FiniteStateAutomaton fsaOwner)
    {
        base.Enter(fsaOwner);
        CharacterAnimation controller = ((BaseCharacter) fsaOwner.Owner).animationController;
        // The check lets characters without a loss animation still show something.
        if (controller.HasAnimation(AnimationType.LOSS))
        {
            controller.PlayAnimation(AnimationType.LOSS);
        }
        else
        {
            controller.PlayAnimation(AnimationType.IDLE);
        }
    }

    public override StateResult Run(FiniteStateAutomaton fsaOwner)
    {
        return StateResult.success;

    }

    #endregion

    /// <summary>
    /// This is empty, so interruptions are ignored and base.OnInterrupted is not called.
    /// </summary>
    public override void OnInterrupted(FiniteStateAutomaton fsaOwner)
    {

    }
}
