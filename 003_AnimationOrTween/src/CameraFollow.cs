/*
 * Decides whether the in-game camera should follow a unit's move, spawn, teleport, attack, heal or
 * custom action, and starts and ends that follow. Each start method checks
 * IsCameraFollowingApplicable and its own settings flag; if either fails, it runs the caller's
 * callback at once. Otherwise it stores the state name in startPos, sets followCamera and hands
 * InGameCamera a completion delegate that runs onCameraFinished and then the caller's callback.
 * The matching Finished method repeats the same checks before calling EndFollow, so a start and
 * its finish must agree on whether a follow is running. Attacks also share attackCount, so
 * overlapping attacks end the follow together.
 */
using UnityEngine;

public class CameraFollow
{
    /// <summary>
    /// Name of the state whose follow was started most recently.
    /// </summary>
    public static string startPos = null;
    /// <summary>
    /// Counts attacks that begin while the camera is already following, so that only the last
    /// finish ends the follow.
    /// </summary>
    public static int attackCount;
    /// <summary>
    /// Completion delegate for spawn follows, created once and reused, since spawns take no caller
    /// callback.
    /// </summary>
    private static EventDelegate.Callback spawnFinish;

    /// <summary>
    /// Shared completion step for every StartFollow and EndFollow: clears the follow flag, then
    /// lets InGameCamera restrict its state.
    /// </summary>
    private static void onCameraFinished()
    {
        followCamera = false;
        InGameCamera.Instance.RestrictCameraState();
    }

    /// <summary>
    /// Set true just before each StartFollow or EndFollow call, and cleared only by
    /// onCameraFinished.
    /// </summary>
    public static bool followCamera = false;

    public static bool CameraFollowEnabled()
    {
        return GameSettings.instance.GetBoolOption(GameSettings.Options.CAMERA_FOLLOW_ON_ACTION);
    }

    /// <summary>
    /// The checks run in order, and the first match decides the result.
    /// </summary>
    public static bool IsCameraFollowingApplicable()
    {
        // An action other than an ability or a card as the last undoable action blocks following.
        if (GameController.Instance.CurrentTurn.LastUndoableAction != null
            && !(GameController.Instance.CurrentTurn.LastUndoableAction is ApplyUnitAbilitiesAction)
            && !(GameController.Instance.CurrentTurn.LastUndoableAction is UseCardAction))
        {
            return false;
        }

        if (GameController.Instance.IsMyActionsReplay)
        {
            return false;
        }

        // A follow that is already running returns true before the user option and the skip-replay
        // checks, so it can still be ended after the option is switched off.
        if (InGameCamera.Instance.IsCameraFollowing())
        {
            return true;
        }

        if (CameraFollowEnabled() == false)
        {
            return false;
        }

        if (GameController.Instance != null && GameController.Instance.SkipReplay)
        {
            return false;
        }

        return true;
    }

    public static void CameraFollowMove(WalkState state, BaseCharacter character, Callback callback)
    {
        // With no follow, the callback runs here so the caller's sequence still moves on.
        if (IsCameraFollowingApplicable() == false || GameSettings.instance.CameraFollowMove == false)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        startPos = state.GetName();
        // The caller's callback runs only after the camera reports that it has finished.
        EventDelegate.Callback cameraFinished = () =>
        {
            CameraFollow.onCameraFinished();
            if (callback != null)
            {
                callback();
            }
        };
        followCamera = true;
        InGameCamera.Instance.StartFollow(character.gameObject, cameraFinished);
    }
    public static void CameraFollowMoveFinished(WalkState state, BaseCharacter character)
    {
        // Uses the same conditions as CameraFollowMove, so EndFollow is only called when a follow
        // could have started.
        if (IsCameraFollowingApplicable() == false || GameSettings.instance.CameraFollowMove == false)
            return;
        followCamera = true;
        InGameCamera.Instance.EndFollow(CameraFollow.onCameraFinished);
    }
    public static void CameraFollowSpawn(SpawnState state, BaseCharacter character)
    {
        if (IsCameraFollowingApplicable() == false || GameSettings.instance.CameraFollowSpawn == false)
            return;
        startPos = state.GetName();
        // Built lazily the first time it is needed, so every spawn passes the same delegate
        // instance.
        if (spawnFinish == null)
            spawnFinish = new EventDelegate.Callback(onCameraFinished);
        EventDelegate.Callback cameraFinished = spawnFinish;

        followCamera = true;
        InGameCamera.Instance.StartFollow(character.gameObject, cameraFinished);
    }
    public static void CameraFollowSpawnFinished(SpawnState state, BaseCharacter character)
    {
        if (IsCameraFollowingApplicable() == false || GameSettings.instance.CameraFollowSpawn == false)
            return;
        followCamera = true;
        InGameCamera.Instance.EndFollow(CameraFollow.onCameraFinished);
    }
    public static void CameraFollowTeleport(TeleportingState state, BaseCharacter character, Callback callback)
    {
        if (IsCameraFollowingApplicable() == false || GameSettings.instance.CameraFollowTeleport == false)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        startPos = state.GetName();
        EventDelegate.Callback cameraFinished = () =>
        {
            CameraFollow.onCameraFinished();
            if (callback != null)
            {
                callback();
            }
        };
        followCamera = true;
        InGameCamera.Instance.StartFollow(character.gameObject, cameraFinished);
    }
    public static void CameraFollowTeleportFinished(TeleportingState state, BaseCharacter character)
    {
        if (IsCameraFollowingApplicable() == false || GameSettings.instance.CameraFollowTeleport == false)
            return;
        followCamera = true;
        InGameCamera.Instance.EndFollow(CameraFollow.onCameraFinished);
    }

    public static void CameraFollowAttack(AttackState state, BaseCharacter character, Callback callback)
    {
        // A null character or a "cannoneer" gets no follow, only its callback.
        if (IsCameraFollowingApplicable() == false || GameSettings.instance.CameraFollowAttack == false || character == null || (character != null && character.identifier == "cannoneer"))
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        attackCount++;
        // Another attack is already being followed, so this one keeps its increment and continues
        // without a new follow.
        if (InGameCamera.Instance.IsCameraFollowing())
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        // A new follow starts with the count at 0, so for a lone attack the finish takes it to -1
        // and ends the follow.
        attackCount = 0;
        startPos = state.GetName();
        EventDelegate.Callback cameraFinished = () =>
        {
            CameraFollow.onCameraFinished();
            if (callback != null)
            {
                callback();
            }
        };
        followCamera = true;
        // Aims at the midpoint between attacker and target: an attacker at (0,0,0) and a target at
        // (4,0,2) give (2,0,1).
        InGameCamera.Instance.StartFollow((state.attackTarget.GetPosition() - character.transform.position) * 0.5f + character.transform.position, cameraFinished);

    }
    public static void CameraFollowAttackFinished(AttackState state, BaseCharacter character)
    {
        if (IsCameraFollowingApplicable() == false || GameSettings.instance.CameraFollowAttack == false || character == null || (character != null && character.identifier == "cannoneer"))
            return;
        // For example, after one extra overlapping attack the first finish takes the count from 1
        // to 0 and ends the follow.
        --attackCount;
        if (attackCount > 0)
            return;

        followCamera = true;
        InGameCamera.Instance.EndFollow(CameraFollow.onCameraFinished);
    }

    public static void CameraFollowHeal(HealState state, BaseCharacter character, Callback callback)
    {
        if (IsCameraFollowingApplicable() == false || GameSettings.instance.CameraFollowHealing == false)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        startPos = state.GetName();
        EventDelegate.Callback cameraFinished = () =>
        {
            CameraFollow.onCameraFinished();
            if (callback != null)
            {
                callback();
            }
        };
        followCamera = true;
        // Frames the point halfway between the healer and its target, the same way as an attack.
        InGameCamera.Instance.StartFollow((state.attackTarget.GetPosition() - character.transform.position) * 0.5f + character.transform.position, cameraFinished);

    }
    public static void CameraFollowHealFinished(HealState state, BaseCharacter character)
    {
        if (IsCameraFollowingApplicable() == false || GameSettings.instance.CameraFollowHealing == false)
            return;
        followCamera = true;
        InGameCamera.Instance.EndFollow(CameraFollow.onCameraFinished);
    }
    public static void CameraFollowCustomAction(CustomActionState state, BaseCharacter character, Callback callback)
    {
        // Skips "cannoneer" the same way CameraFollowAttack does.
        if (IsCameraFollowingApplicable() == false || GameSettings.instance.CameraFollowCustomAction == false || character.identifier == "cannoneer")
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        startPos = state.GetName();
        EventDelegate.Callback cameraFinished = () =>
        {
            CameraFollow.onCameraFinished();
            if (callback != null)
            {
                callback();
            }
        };
        followCamera = true;
        // Also frames the midpoint between the character and its target.
        InGameCamera.Instance.StartFollow((state.attackTarget.GetPosition() - character.transform.position) * 0.5f + character.transform.position, cameraFinished);

    }
    public static void CameraFollowCustomActionFinished(CustomActionState state, BaseCharacter character)
    {
        if (IsCameraFollowingApplicable() == false || GameSettings.instance.CameraFollowCustomAction == false || character.identifier == "cannoneer")
            return;
        followCamera = true;
        InGameCamera.Instance.EndFollow(CameraFollow.onCameraFinished);
    }
    /// <summary>
    /// Resets the overlap counter, so the next finish does not wait for attacks that are no longer
    /// counted.
    /// </summary>
    public static void CameraFollowAttackClearCount()
    {
        attackCount = 0;
    }



}
