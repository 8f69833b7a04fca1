/*
 * Tracks which live units stand within radius tiles of the Owner's tile, and sends
 * OnHexTriggerEnter and OnHexTriggerExit, each with this trigger and the unit, as that set
 * changes. UpdateUnits does the full recompute: it compares the units now in range with
 * triggeredUnits, then replaces that list. The Messenger handlers added in OnEnable either rerun
 * that recompute or send an exit and drop a single unit. Disabling sends an exit for each tracked
 * unit and empties the list, so the next enable or Init reports them all as entering again.
 */
using UnityEngine;
using System.Collections.Generic;

public class HexTrigger : BaseMessenger
{
    /// <summary>
    /// Hex steps around the Owner's tile; 0 limits the area to that tile alone.
    /// </summary>
    public int radius;
    public BaseUnit Owner;

    /// <summary>
    /// Units that were inside at the last update; enters and exits are decided by comparing against
    /// this list.
    /// </summary>
    List<BaseUnit> triggeredUnits = new List<BaseUnit>(0);

    public void UpdateTrigger()
    {
        UpdateUnits();
    }

    /// <summary>
    /// Called once the listeners are attached: the units already in range are sent as entering.
    /// </summary>
    public void Init()
    {
        // Clearing first makes every unit already in range count as new, so each one gets an
        // enter.
        triggeredUnits.Clear();
        UpdateUnits();
    }

    void OnEnable()
    {
        Messenger.AddListener<BaseUnit>("OnUnitTileChanged", OnUnitTileChanged);
        Messenger.AddListener<BaseUnit>("OnResurrect", OnResurrect);
        Messenger.AddListener<BaseUnit>("OnUnitRemoving", OnUnitRemoving);
        Messenger.AddListener<BaseUnit>("OnUnitDestroyed", OnUnitDestroyed);
        Messenger.AddListener<BaseUnit>("OnUnitDie", OnUnitDie);
        UpdateUnits();
    }

    void OnDisable()
    {
        Messenger.RemoveListener<BaseUnit>("OnUnitTileChanged", OnUnitTileChanged);
        Messenger.RemoveListener<BaseUnit>("OnResurrect", OnResurrect);
        Messenger.RemoveListener<BaseUnit>("OnUnitRemoving", OnUnitRemoving);
        Messenger.RemoveListener<BaseUnit>("OnUnitDestroyed", OnUnitDestroyed);
        Messenger.RemoveListener<BaseUnit>("OnUnitDie", OnUnitDie);
        for (int i = 0; i < triggeredUnits.Count; i++)
        {
            if (triggeredUnits[i] != null)
                this.SendMessage("OnHexTriggerExit", this, triggeredUnits[i]);
        }
        triggeredUnits.Clear();
    }

    /// <summary>
    /// 单位的占领点发生变化
    /// </summary>
    void OnUnitTileChanged(BaseUnit unit)
    {
        // A unit with no tile is dropped from the list without an exit message; otherwise the
        // whole area is rechecked.
        if (unit.GetTile() != null)
        {
            UpdateUnits();
        }
        else
        {
            triggeredUnits.Remove(unit);
        }
    }

    /// <summary>
    /// 单位复活，需要重新判断是否位于范围内
    /// </summary>
    void OnResurrect(BaseUnit unit)
    {
        if (unit.GetTile() != null)
        {
            UpdateUnits();
        }
        else
        {
            triggeredUnits.Remove(unit);
        }
    }

    /// <summary>
    /// 单位被移除了，可以认为是超出范围了
    /// </summary>
    void OnUnitRemoving(BaseUnit unit)
    {
        // Sends the exit and removes the unit from the list, so the next UpdateUnits does not
        // send a second exit for it.
        if (triggeredUnits.Contains(unit))
        {
            this.SendMessage("OnHexTriggerExit", this, unit);
            triggeredUnits.Remove(unit);
        }
    }

    /// <summary>
    /// 单位在范围内被销毁，可以认为离开了范围
    /// </summary>
    void OnUnitDestroyed(BaseUnit unit)
    {
        if (triggeredUnits.Contains(unit))
            this.SendMessage("OnHexTriggerExit", this, unit);
    }

    /// <summary>
    /// 单位死亡
    /// </summary>
    void OnUnitDie(BaseUnit unit)
    {
        // Dead units also fail the IsAlive check in UpdateUnits, so removing the unit here keeps a
        // later recompute from sending a second exit.
        if (triggeredUnits.Contains(unit))
        {
            this.SendMessage("OnHexTriggerExit", this, unit);
            triggeredUnits.Remove(unit);
        }
    }

    /// <summary>
    /// 检查范围内的角色
    /// </summary>
    void UpdateUnits()
    {
        // Without an owner tile there is no area, so the previous list is kept as it is and no
        // messages are sent.
        if (Owner == null || Owner.GetTile() == null)
            return;

        List<Tile> regin;
        // Radius 0 skips the search, and the area is just the owner's tile added below.
        if (radius == 0)
            regin = new List<Tile>(1);
        else
            regin = GridHelper.BreadthFirstSearch(Owner.GetTile(), radius);
        regin.Add(Owner.GetTile());
        List<BaseUnit> units = new List<BaseUnit>(0);
        for (int i = 0; i < regin.Count; i++)
        {
            List<BaseUnit> inRegin = regin[i].GetAllUnits();
            for (int j = 0; j < inRegin.Count; j++)
            {
                // Dead or removed units and units flagged ignoreTrigger never count as inside.
                if (inRegin[j].ignoreTrigger || !inRegin[j].IsAlive || inRegin[j].IsMarkedAsRemoved)
                    continue;

                units.Add(inRegin[j]);
                // An enter goes only to units not already tracked, so a unit that stays inside
                // gets no repeat enter.
                if (!triggeredUnits.Contains(inRegin[j]))
                    this.SendMessage("OnHexTriggerEnter", this, inRegin[j]);
            }
        }
        // Anything tracked before but absent from this pass has left; null entries are skipped.
        for (int i = 0; i < triggeredUnits.Count; i++)
        {
            if (!units.Contains(triggeredUnits[i]) && triggeredUnits[i] != null)
                this.SendMessage("OnHexTriggerExit", this, triggeredUnits[i]);
        }
        // The new list replaces the old one, so the next pass compares against this one.
        triggeredUnits = units;
    }
}
