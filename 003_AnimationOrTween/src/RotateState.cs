/*
 * Turns a character by direction from the rotation it had on entry. With a rotate animation the
 * turn follows the animation's progress; without one it is a fixed-speed turn played over the
 * selected idle animation. When either finishes, Run queues a FloatPropertyChangeCommand from
 * startRotation to startRotation + direction and requests nextState. OnInterrupted queues the same
 * command. Leave resets direction to zero, so callers must set it before each entry, and a zero
 * direction skips the turn and the command.
 */
using UnityEngine;

public class RotateState : ApplicableState {
    /// <summary>
    /// This is a signed turn amount, and its sign picks the turning side in the fallback turn.
    /// </summary>
    public float direction;
    private float startRotation;

    private bool idleSelected = false;
    private float idleSelectTime = 0f;

    /// <summary>
    /// Turn speed for the fallback turn of a character that has no rotate animation.
    /// </summary>
    public float DegreesPerSec = 270f;

    #region Setter/Getter

    public override string GetName () {
        return ToString ();
    }

    #endregion

    #region Interface implementation of IState

    public override void Enter (FiniteStateAutomaton fsaOwner) {
        base.Enter (fsaOwner);

        // This is captured once on entry so that every later rotation is applied relative to the
        // same base.
        startRotation = ((BaseCharacter) fsaOwner.Owner).Rotation;

        ((BaseCharacter) fsaOwner.Owner).animationController.PlayAnimation (AnimationType.ROTATE);
    }

    public override void OnStart (FiniteStateAutomaton fsaOwner) {
        base.OnStart (fsaOwner);
        BaseCharacter character = (BaseCharacter) fsaOwner.Owner;
        if (!character.animationController.HasAnimation(AnimationType.ROTATE))
        {
            // During a skipped replay, idleSelected stays false. Run then goes straight to the
            // command and jumps to the final rotation.
            if (GameController.Instance.SkipReplay == false)
            {
                ((BaseCharacter)fsaOwner.Owner).animationController.PlayAnimation(AnimationType.IDLE_SELECTED);
                idleSelected = true;
                idleSelectTime = 0f;
            }
        }
    }

    public override StateResult Run (FiniteStateAutomaton fsaOwner) {
        BaseCharacter character = (BaseCharacter) fsaOwner.Owner;

        if (Mathf.Abs(direction) > 0f)
        {
            while (character.animationController.IsPlaying(AnimationType.ROTATE))
            {
                // For example, a progress of 0.5 with direction 90 and a start of 10 sets the
                // rotation to 55.
                character.Rotation = character.animationController.GetRotationProgress() * direction + startRotation;

                return StateResult.success;
            }
            if (idleSelected)
            {
                // This accumulates the amount turned, not seconds. For direction -90 at 270 per
                // second, the turn lasts about a third of a second while Rotation decreases.
                idleSelectTime += Time.deltaTime*DegreesPerSec;

                character.Rotation += Time.deltaTime * DegreesPerSec * (direction > 0f ? 1f : -1f);

                // The last frame can overshoot. The command queued afterwards then sets the exact
                // end value.
                if (idleSelectTime >= Mathf.Abs(direction) - float.Epsilon)
                    idleSelected = false;

                return StateResult.success;

            }

            // This records the exact final rotation, whichever turning path was taken.
            FloatPropertyChangeCommand command = new FloatPropertyChangeCommand();
            command.value2 = startRotation;
            command.value1 = startRotation + direction;

            command.SetValues(new Callback<float>(character.SetRotation));

            GameController.Instance.PerformCommand(command);
        }

        return new StateResult(StateResult.Code.RunNewState, nextState);
    }

    public override void Leave (FiniteStateAutomaton fsaOwner) {
        base.Leave (fsaOwner);

        direction = 0f;


        idleSelected = false;
        idleSelectTime = 0f;
    }


    public override void OnInterrupted(FiniteStateAutomaton fsaOwner)
    {
        BaseCharacter character = ((BaseCharacter)fsaOwner.Owner);
        // An interruption queues the full turn, however far the turn has progressed.
        FloatPropertyChangeCommand command = new FloatPropertyChangeCommand();
        command.value2 = startRotation;
        command.value1 = startRotation + direction;

        command.SetValues(new Callback<float>(character.SetRotation));

        GameController.Instance.PerformCommand(command);

        base.OnInterrupted(fsaOwner);
    }

    #endregion
}
