#pragma warning disable
using System.Collections;
using UnityEngine;
using System;

public class ShowUnitPointer : UnitEventAction
{
	public int col;
	public int row;

    protected override void Invoke(BaseUnit unit)
    {
        base.Invoke(unit);

        // The pointer is spawned as a unit of the current team placed on the tile at col, row.
        CreateUnitCommand command = new CreateUnitCommand();
        command.identifier = "Tiles/TilePointer";
        command.tile = GridManager.Instance.Grid.GetCell(col, row);

        GameController.Instance.PerformCommand(command);
    }

    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);

		// Missing "x" or "y" leaves the current col or row, which defaults to zero.
		if(json.Contains("x"))
		{
			col = (int)json["x"];
		}

		if(json.Contains("y"))
		{
			row = (int)json["y"];
		}
    }

    public override void ToJsonObject(Hashtable json)
    {
        base.ToJsonObject(json);

        json["x"] = col;
        json["y"] = row;
    }
}
