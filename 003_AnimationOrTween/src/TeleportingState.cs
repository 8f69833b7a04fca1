/*
 * Teleports a character to targetTile as a timed sequence measured from Enter. The steps are a
 * start effect, a flatten tween, removal from the old tile with a position tween, placement on the
 * target tile with an end effect, and a restoring tween. Run is polled each frame and fires each
 * step at most once, guarded by its played flag, once Time.time passes that step's offset.
 * Skipping replay and interruption both snap the character straight onto the target tile.
 */
using UnityEngine;

public class TeleportingState : ApplicableState
{

    /// <summary>
    /// Holds the step offsets in seconds after Enter, the move duration and the optional start and
    /// end effect prefab paths.
    /// </summary>
    public TeleportState parameters;

    public Tile targetTile;
    public Tile newTile;
    private float effectStartTime;
    public Callback callback;
    private bool isT;
    private bool playedShortFlattenScale;
    private bool playedMoving;
    private bool playedHide;
    private bool playedUnHide;
    /// <summary>
    /// This is set only when this state turned the occluder on itself, so unhide undoes only its
    /// own change.
    /// </summary>
    private bool m_bRestoreOccluder;
    
    public TeleportingState() { }

    public override string GetName()
    {
        return ToString();
    }

    public override void Enter(FiniteStateAutomaton machine)
    {
        BaseCharacter owner = (BaseCharacter) machine.Owner;
        nextState = owner.stateIdle;
        
        base.Enter(machine);
        
        // Every step threshold below is an offset from this timestamp.
        effectStartTime = Time.time;
        playedShortFlattenScale = false;
        playedMoving = false;
        playedHide = false;
        playedUnHide = false;
        isT = true;
        if (!string.IsNullOrEmpty(parameters.prefEffectTeleportStart))
        {
            EffectData data = new EffectData();
            data.name = "TeleportStart";
            data.prefabPath = parameters.prefEffectTeleportStart;
            owner.EffectManager.StartEffect(data);
        }
        // The character shows idle throughout; the visible motion comes only from tweens.
        owner.animationController.PlayAnimation(AnimationType.IDLE);
    }

    public override StateResult Run(FiniteStateAutomaton machine)
    {
        BaseCharacter owner = (BaseCharacter) machine.Owner;
        if (GameController.Instance.SkipReplay)
        {
            // The position tween is removed so it cannot keep moving the unit after the snap
            // below.
            GameObject.Destroy(owner.gameObject.GetComponent<TweenPosition>());
            BaseUnitTweener bse = owner.GetComponent<BaseUnitTweener>();
            if (bse != null)
            {
                bse.isUp = true;
            }

            BaseUnitTweener.DestroyBaseUnitTweener(owner);
            owner.SetTileWithCoords(targetTile);
            return new StateResult(StateResult.Code.RunNewState, owner.stateIdle);
        }
        // isT is set in Enter and cleared in Leave, so a run with no Enter since the last
        // Leave exits to idle at once.
        if (!isT)
        {
            return new StateResult(StateResult.Code.RunNewState, owner.stateIdle);
        }
        // Example: with Enter at t=10 and effShortFlattenScale 0.2, this step fires on the first
        // frame at or after t=10.2.
        if (Mathf.Abs(effectStartTime + parameters.effShortFlattenScale) <= Time.time && !playedShortFlattenScale)
        {
            playedShortFlattenScale = true;
            // This uses the spawn tween time, with its direction flag opposite to the call made at
            // unhide.
            BaseUnitTweener.Tween(owner, owner.spawnTweenTime, 0f, false, false);
            if (owner.gameObject.GetComponent<HighlightableObject>() != null)
            {
                if (!owner.gameObject.GetComponent<HighlightableObject>().IsOclluder)
                {	
                    owner.gameObject.GetComponent<HighlightableObject>().OccluderOn();
                    m_bRestoreOccluder = true;
                }
            }
        }
        if (Mathf.Abs(effectStartTime + parameters.effWaitBeforeHide) <= Time.time && !playedHide)
        {
            Utils.TryShowHealthBar(owner);
            playedHide = true;
            // The unit leaves its old tile here and is not put on any tile until the landing step.
            owner.GetTile().RemoveUnit(owner);
            // The move lasts delayTeleport, so it ends just as the landing step's threshold is
            // reached.
            TweenPosition.Begin(owner.gameObject, parameters.delayTeleport, targetTile.GetPosition());
        }
        if (Mathf.Abs(effectStartTime + parameters.effWaitBeforeHide + parameters.delayTeleport) <= Time.time && !playedMoving)
        {
            playedMoving = true;
            owner.SetTileWithCoords(targetTile);
            if (!string.IsNullOrEmpty(parameters.prefEffectTeleportEnd))
            {
                EffectData data1 = new EffectData();
                data1.name = "TeleportEnd";
                data1.prefabPath = parameters.prefEffectTeleportEnd;
                owner.EffectManager.StartEffect(data1);
            }
        }
        // Example: with Enter at 10, effWaitBeforeHide 0.5, delayTeleport 0.3 and
        // teleportEffectTime 0.2, the hide fires at 10.5, the landing at 10.8 and this at 11.0.
        if (Mathf.Abs(effectStartTime + parameters.effWaitBeforeHide + parameters.delayTeleport + parameters.teleportEffectTime) <= Time.time && !playedUnHide)
        {
            playedUnHide = true;
            BaseUnitTweener.Tween(owner, owner.spawnTweenTime, 0f, true);
            Utils.TryHideHealthBar(owner);
            if ((owner.gameObject.GetComponent<HighlightableObject>()) != null && m_bRestoreOccluder)
            {
                owner.gameObject.GetComponent<HighlightableObject>().OccluderOff();
            }
            // The flag is reset whether or not the occluder was switched off, so the next teleport
            // starts fresh.
            m_bRestoreOccluder = false;
        }
        // The finish time does not include teleportEffectTime, so the state also waits until the
        // unhide step has run.
        if (Mathf.Abs(effectStartTime + parameters.effWaitBeforeHide + parameters.delayTeleport + parameters.effWaitAfterHide) <= Time.time && playedUnHide)
        {
            return new StateResult(StateResult.Code.RunNewState, owner.stateIdle);
        }
        return StateResult.RUNNING;
    }

    public override void Leave(FiniteStateAutomaton machine)
    {
        base.Leave(machine);
        isT = false;
    }

    public override void OnStart(FiniteStateAutomaton machine)
    {
        base.OnStart(machine);
    }

    public override void OnInterrupted(FiniteStateAutomaton machine)
    {
        BaseCharacter owner = (BaseCharacter) machine.Owner;
        // An interrupted teleport still ends on targetTile, even if it is cut off before the
        // landing step.
        GameObject.Destroy(owner.gameObject.GetComponent<TweenPosition>());
        owner.SetTileWithCoords(targetTile);
        base.OnInterrupted(machine);
    }

}
