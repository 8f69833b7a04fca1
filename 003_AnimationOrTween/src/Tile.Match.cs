using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tile coordinates and the tile queries the match's other parts use.
/// </summary>
public partial class Tile
{
    /// <summary>
    /// Offset coordinates of a tile (x column, y row) with the halves of the row index that turn
    /// them into axial coordinates: halfRowUp = floor(y / 2), halfRowDown = ceil(y / 2).
    /// </summary>
    public struct Axial
    {
        public int x;
        public int y;
        public int halfRowUp;
        public int halfRowDown;
    }

    public Axial ax
    {
        get
        {
            return new Axial { x = X, y = Y, halfRowUp = Mathf.FloorToInt(Y / 2f), halfRowDown = Mathf.CeilToInt(Y / 2f) };
        }
    }

    /// <summary>
    /// False for the grid's outer ring and zeroed tiles: they are not part of the board.
    /// </summary>
    public bool Enabled = true;

    /// <summary>
    /// The grid's names: SetState(false) closes a tile that is not part of the board; GetUnits is
    /// GetAllUnits.
    /// </summary>
    public void SetState(bool open)
    {
        isClosed = open;
    }

    /// <summary>
    /// Axial (cube) coordinates: the column corrected by the shifted rows, and the row.
    /// </summary>
    public int Hex_coordinatesX
    {
        get { return X - (grid != null && grid.ShiftFirstRow ? ax.halfRowDown : ax.halfRowUp); }
    }

    /// <summary>
    /// The tile's index in its grid; the same grid configuration gives the same ids, so ids can be
    /// sent in game actions.
    /// </summary>
    public int GetUID()
    {
        return grid != null ? grid.Tiles.IndexOf(this) : -1;
    }

    /// <summary>
    /// The unit on the tile (a unit being removed does not count), or null.
    /// </summary>
    public BaseUnit GetUnit()
    {
        return unitList.Find(unit => !unit.IsMarkedAsRemoved);
    }

    /// <summary>
    /// A unit that blocks the way (an obstacle or a living unit) stands here.
    /// </summary>
    public bool IsBlocked
    {
        get { return unitList.Exists(BaseUnit.IsBlockingUnit); }
    }

    /// <summary>
    /// A jump may end here: the tile can be entered and no unit that can be attacked stands on it.
    /// </summary>
    public bool CanStay(Tile fromTile)
    {
        return isClosed && GetFirstUnit() == null;
    }
}
