/*
 * Keeps a living character idling, choosing the selected idle animation for the selected unit of
 * the current team and the plain idle otherwise. Each Run sends a dead character to its die state.
 * It then compares GameAction.TimeOfChange with timeToCharacterSleep to start or stop resting.
 * While resting, an idle insertion plays each time restingTime passes, and the next one is
 * scheduled after it. Enter subscribes to OnUnitSelected and Leave unsubscribes, so those two
 * calls must stay paired.
 */
using UnityEngine;

public class IdleState : StateBase
{

    /// <summary>
    /// This is an absolute Time.time value. The next idle insertion may play once the clock reaches
    /// it, but only while isResting is true.
    /// </summary>
    private float restingTime = 0.0f;
    private bool isResting = false;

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

        BaseCharacter character = (BaseCharacter) fsaOwner.Owner;
        if (character.IsSelected && character.team == GameController.Instance.CurrentTeam && character.IsAlive)
        {
            character.animationController.PlayAnimation(AnimationType.IDLE_SELECTED);
        }
        else if (character.IsAlive)
        {
            // Passing zero delays the first insertion by the random gap alone.
            StartResting(0);
            character.animationController.PlayAnimation(AnimationType.IDLE);
        }
        character.RegisterForEvent<BaseUnit>("OnUnitSelected", Callback_OnUnitSelected);
    }

    public override StateResult Run(FiniteStateAutomaton fsaOwner)
    {

        BaseCharacter character = (BaseCharacter) fsaOwner.Owner;
        if (!character.IsAlive)
        {
            DieState state = (DieState) character.stateDie;
            // Set on the die state before switching to it: the death animation is played.
            state.forceDead = false;                           
            return new StateResult(StateResult.Code.RunNewState, state);
        }
        // Resting starts once the sleep timeout has passed since the last game action. The
        // TimeOfChange > 0 check keeps it off until any action has happened. For example, with
        // TimeOfChange 10 and timeToCharacterSleep 5, resting can begin after Time.time 15.
        if (!character.IsSelected && !isResting && GameAction.TimeOfChange > 0f  
            && Time.time > GameAction.TimeOfChange + GameSettings.instance.timeToCharacterSleep  
            && !GameController.Instance.IsBusy())
        {
            StartResting(0);

        }
        else if (!character.IsSelected && GameAction.TimeOfChange > 0f
            && Time.time < GameAction.TimeOfChange + GameSettings.instance.timeToCharacterSleep
            && !GameController.Instance.IsBusy())
        {
            isResting = false;
        }

        if (!character.IsSelected && isResting && Time.time >= restingTime && !GameController.Instance.IsBusy())
        {
            // The insertion's length is added to the next wait, so the random gap counts from the
            // end of this insertion.
            float animationTime = character.animationController.PlayIdleInsertion();
            StartResting(animationTime);
        }

        return StateResult.success;
    }
    #endregion

    public override void Leave(FiniteStateAutomaton fsaOwner)
    {

        base.Leave(fsaOwner);
        BaseCharacter character = (BaseCharacter) fsaOwner.Owner;
        character.UnregisterForEvent<BaseUnit>("OnUnitSelected", Callback_OnUnitSelected);
    }

    private void Callback_OnUnitSelected(BaseUnit unit)
    {
        // The handler updates the unit it is passed, cast to BaseCharacter, which is not
        // necessarily this state's owner. It acts only on units of the current team.
        if (unit.IsAlive || unit.IsImmortal)
        {
            if (unit.team == GameController.Instance.CurrentTeam)
            {
                BaseCharacter character = (BaseCharacter) unit;
                if (character.IsSelected)
                {
                    character.animationController.PlayAnimation(AnimationType.IDLE_SELECTED);
                }
                else if (!CameraFollow.followCamera)
                {
                    StartResting(0);
                    character.animationController.PlayAnimation(AnimationType.IDLE);
                }
            }
        }
    }

    private void StartResting(float animationTime)
    {
        // For example, with Time.time 20, an animation time of 2 and a range of 3 to 6,
        // restingTime falls between 25 and 28.
        restingTime = Time.time + animationTime + Random.Range(GameSettings.instance.minTimeToRepeatIdle, GameSettings.instance.maxTimeToRepeatIdle);
        isResting = true;
    }

    /// <summary>
    /// This is left empty on purpose, so base.OnInterrupted is not called and the event
    /// subscription stays in place.
    /// </summary>
    public override void OnInterrupted(FiniteStateAutomaton fsaOwner)
    {

    }
}
