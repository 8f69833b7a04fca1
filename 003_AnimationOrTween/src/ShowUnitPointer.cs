#pragma warning disable
using System.Collections;
using UnityEngine;
using System;

public class ShowUnitPointer : UnitEventAction
{
	public int col;
	public int row;

    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);

        // The pointer is spawned as a non-enemy unit placed on the tile at col, row.
        CreateUnitCommand command = new CreateUnitCommand();
        command.unitBundleName = "Tiles/TilePointer";
        command.position = GridManager.Instance.Grid.GetTile(col, row);
        command.isEnemy = false;

        GameController.Instance.AddCommand(command);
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
