using System;
using UnityEngine;
using System.Xml.Serialization;

/**
 * Этот тип комманд исполняется в момент когда комманда создается,
 * и имеет механизм вызова revert() для того чтоб отменить действие комманды.
 * Примером такой комманды может служить создание и уничтожения юнита.
 */
public class CreateUnitCommand:GameCommand
{
    public string identifier;
    public Tile tile;
    public Callback OnComplete;
    /// <summary>
    /// Off: the unit appears without its spawn animation.
    /// </summary>
    public bool ShowAnimation = true;
    protected GameObject instance;

    protected override void ExecuteInternal(Callback pOnComplete)
    {
        instance = ResourcesHelper.LoadInst(identifier);
        var unit = instance.GetComponent<BaseUnit>();
        if (unit == null)
        {
            unit = instance.AddComponent<BaseUnit>();
        }
        // The counter is raised to at least lastUID so pointer and damager IDs never fall below
        // the IDs of real units.
        if ( BaseUnit.uidCounter < BaseUnit.lastUID )
        {
            BaseUnit.uidCounter = BaseUnit.lastUID;
        }
        BaseUnit.uidCounter++;
        // Pointers and artifact damagers take IDs from uidCounter alone, so lastUID stays the ID
        // of the newest ordinary unit, which Revert relies on. Example: lastUID 5, counter 3 gives
        // a counter of 6, and an ordinary unit then gets 6.
        if ( unit is UnitPointer || unit.identifier == "artifactdamager" )
        {
            unit.ID = BaseUnit.uidCounter;
        }
        else
        {
            unit.ID = ++BaseUnit.lastUID;
        }
        if ( unit as BoostUnit == null )
        {
            unit.team = GameController.Instance.CurrentTeam;
        }
        else
        {
            unit.team = Team.NONE;
        }
        unit.AddTile(tile);

        if (unit as BaseCharacter != null && unit.team != Team.NONE)
        {
            // Characters face their own side: +90° for the first team, −90° for the other.
            unit.transform.Rotate( Vector3.up * 90 * (unit.team == Team.TEAM_1 ? 1 : -1) );
        }
        if ( unit as EntrancePoint != null && unit.team != Team.NONE )
        {
            unit.transform.localEulerAngles = ( Vector3.up * 180 * ( unit.team == Team.TEAM_1 ? 1 : 0 ) );
        }

        Messenger.Broadcast<BaseUnit>("OnUnitCreated", unit);
        if (!ShowAnimation)
        {
            if (OnComplete != null)
                OnComplete();
        }
        else if (unit as BaseCharacter != null)
        {
            (unit as BaseCharacter).Fade(OnComplete);
        }
        else if (unit as BoostUnit != null || unit as EntrancePoint != null)
        {
            unit.Fade(OnComplete);
        }
        else
        {
            // Other units report completion from OnVisible; skipped replays call it at once.
            unit.Started = OnComplete;
            if (GameController.Instance.SkipReplay)
            {
                unit.OnVisible();
            }
        }
        StatsController.Instance.RegisterChestOpen(null, unit);
        pOnComplete();
    }

    protected override void RevertInternal(Callback pOnComplete)
    {
        if (instance != null)
        {
            var unit = instance.GetComponent<BaseUnit>();
            if (unit != null && !(unit is UnitPointer || unit.identifier == "artifactdamager"))
            {
                // Undo must run newest-first: only the most recent ordinary unit may be reverted,
                // and anything else throws. Pointers and damagers took their IDs from uidCounter
                // and leave lastUID alone.
                if (unit.ID == BaseUnit.lastUID)
                {
                    BaseUnit.lastUID -= 1;
                }
                else
                {
                    throw new Exception("UID ERROR.");
                }
            }
            Messenger.Broadcast<BaseUnit>("OnUnitDestroyed", unit);
            GameObject.Destroy(instance);
        }
        pOnComplete();
    }
}
