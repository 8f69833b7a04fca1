/*
 * Unit event action that destroys the game object of every UnitPointer in grid cell (x, y); the
 * coordinates are stored under the "x" and "y" JSON keys.
 */
using System.Collections.Generic;
public class HideUnitPointer : UnitEventAction
{

    public int x;
    public int y;

    protected override void Invoke(BaseUnit unit)
    {
        base.Invoke(unit);

        // The result of GetCell is used directly, so (x, y) must address a cell that GetCell
        // returns. FindAll builds a new list that holds only UnitPointer units.
        List<BaseUnit> units = GridManager.Instance.Grid.GetCell(x, y).GetAllUnits().FindAll(delegate(BaseUnit _unit)
        {
            return _unit is UnitPointer;
        });
        
        foreach (BaseUnit _unit in units)
        {
            if (_unit is UnitPointer)
            {
                // Destroys the whole game object that carries the pointer unit, not only the unit
                // component.
                UnityEngine.Object.Destroy(_unit.gameObject);
            }
        }
    }

    public override void FromJson(System.Collections.Hashtable json)
    {
        base.FromJson(json);

        if (json.Contains("x")) { x = (int)json["x"]; }
        if (json.Contains("y")) { y = (int)json["y"]; }
    }

    public override void ToJsonObject(System.Collections.Hashtable json)
    {
        base.ToJsonObject(json);

        json["x"] = x;
        json["y"] = y;
    }
}
