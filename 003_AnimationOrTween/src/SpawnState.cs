/*
 * Plays the owner's SPAWN animation on entry. On start it may play a spawn sound and run a linear
 * spawn tween, and it may start a named spawn effect. Run polls the animation and returns RUNNING
 * until it stops, then hands over to the owner's idle state. The sound and the tween are skipped
 * while replay is being skipped. Leaving the state fires onSpawnFinish.
 */
using UnityEngine;

public class SpawnState : StateBase
{
    public SpawnState()
    {
    }

    public override string GetName()
    {
        return ToString();
    }

    public override void Enter(FiniteStateAutomaton machine)
    {
        base.Enter(machine);
        BaseCharacter owner = (BaseCharacter) machine.Owner;
        owner.animationController.PlayAnimation(AnimationType.SPAWN);
    }

    public override void Leave(FiniteStateAutomaton machine)
    {
        base.Leave(machine);
        // Runs on every exit path, including being left early via OnInterrupted.
        if (onSpawnFinish != null)
        {
            onSpawnFinish();
        }
    }

    public override void OnStart(FiniteStateAutomaton machine)
    {
        base.OnStart(machine);
        BaseCharacter owner = (BaseCharacter) machine.Owner;
        if (owner.spawnSound != null && !GameController.Instance.SkipReplay)
        {
            Audio.SoundManager.instance.Play(new Audio.Sound(owner.spawnSound));
        }
        // A spawnTweenTime of exactly zero means no tween and no health bar are shown.
        if (owner.spawnTweenTime != 0f && !GameController.Instance.SkipReplay)
        {
            BaseUnitTweener.Tween(owner, owner.spawnTweenTime, owner.spawnDelay, true);
            owner.GetComponent<BaseUnitTweener>().method = UITweener.Method.Linear;
            Utils.TryShowHealthBar(owner);
            // The final true registers the handler as one-shot, so it removes itself after firing
            // and repeated spawns do not stack handlers on the tweener.
            EventDelegate.Add(owner.GetComponent<BaseUnitTweener>().onFinished, () => {
                Utils.TryHideHealthBar(owner);
                owner.HighlightableComponent.ReinitMaterials();
            }, true);
        }
        if (!string.IsNullOrEmpty(owner.spawnEffect) && owner.gameObject.GetComponent<EffectsContainer>() != null)
        {
            EffectData data = owner.gameObject.GetComponent<EffectsContainer>().GetEffectByName(owner.spawnEffect);
            if (data != null)
            {
                owner.EffectManager.StartEffect(data);
            }
        }
        // If the spawn clip is not playing by now, this goes to idle from OnStart instead of
        // waiting for Run.
        if (!owner.animationController.IsPlaying(AnimationType.SPAWN))
        {
            machine.ChangeState(owner.stateIdle);
        }
    }

    public override StateResult Run(FiniteStateAutomaton machine)
    {
        BaseCharacter owner = (BaseCharacter) machine.Owner;
        // The loop returns on its first pass, so it acts as a plain if.
        while (owner.animationController.IsPlaying(AnimationType.SPAWN))
        {
            return StateResult.RUNNING;
        }
        return new StateResult(StateResult.Code.RunNewState, owner.stateIdle);
    }

    public override void OnInterrupted(FiniteStateAutomaton machine)
    {
        BaseCharacter owner = (BaseCharacter) machine.Owner;
        machine.ChangeState(owner.stateIdle);
    }

    /// <summary>
    /// This is never cleared, so once set it fires on every later Leave as well.
    /// </summary>
    public Callback onSpawnFinish;
}
