/*
 * Undoable command that removes a unit from play. It marks the unit removed, remembers its tile,
 * may play a scale or fade tween and then deactivates the object and signals completion. Revert
 * clears the mark, reactivates the unit and puts it back on the remembered tile.
 */
using UnityEngine;

public class RemoveUnit : GameCommand
{
    public BaseUnit unit;
    
    private Tile prevTile;

    protected override void ExecuteInternal(Callback callback)
    {
        Messenger.Broadcast<BaseUnit>("OnUnitRemoving", unit);
        unit.IsMarkedAsRemoved = true;
        // Saved for RevertInternal, which re-adds the unit to this tile.
        prevTile = unit.GetTile();

        // The tween is skipped when replay is being skipped, when the unit is not a BaseCharacter,
        // or when its remove tween time is not positive; removal then completes within this call.
        if (!GameController.Instance.SkipReplay && unit is BaseCharacter && (unit as BaseCharacter).removeTweenTime > 0)
        {
            BaseCharacter character = unit as BaseCharacter;
            if (character.useRemoveScaleEffect)
            {
                BaseUnitScaleTweener.DoStartScaleTween(character, character.removeTweenTime, character.removeDelay, false);
                BaseUnitScaleTweener tweener = character.GetComponent<BaseUnitScaleTweener>();
                // Registered to run once when the tween ends; it then finishes the removal and
                // drops the tweener component.
                EventDelegate.Add(tweener.onFinished, () =>
                {
                    // Restores full scale before deactivating, so that a revert shows the unit at
                    // normal size.
                    tweener.Scale = tweener.fromScale;
                    ProcessUnitRemove(callback);
                    GameObject.Destroy(tweener);
                }, true);
            }
            else
            {
                BaseUnitTweener.Tween(character, character.removeTweenTime, character.removeDelay, false);
                BaseUnitTweener tweener = character.GetComponent<BaseUnitTweener>();
                EventDelegate.Add(tweener.onFinished, () =>
                {
                    // Restores alpha and shadow scale for the same reason, so that a reverted unit
                    // is fully visible.
                    tweener.unitAlpha = 1;
                    tweener.shadowScale = tweener.fromScaleShadow;
                    ProcessUnitRemove(callback);
                    GameObject.Destroy(tweener);
                }, true);
            }
        }
        else
        {
            ProcessUnitRemove(callback);
        }
    }

    void ProcessUnitRemove(Callback callback)
    {
        unit.gameObject.SetActive(false);
        if (unit.identifier == "artifactdamager")
        {
            GameObject.Destroy(unit.gameObject);
        }
        // callback runs on every path, after the unit has been deactivated.
        callback();
    }

    protected override void RevertInternal(Callback callback)
    {
        // A unit destroyed above compares equal to null in Unity, so revert skips restoring it but
        // still signals completion.
        if (unit != null)
        {
            unit.IsMarkedAsRemoved = false;
            unit.gameObject.SetActive(true);
            unit.AddTile(prevTile);
        }
        callback();
    }
}
