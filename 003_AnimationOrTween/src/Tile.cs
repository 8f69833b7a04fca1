/*
 * Models a cell of a HexGrid that keeps the units standing on it, derives access and status flags
 * from them, finds its neighbours through the grid and walks straight lines across it. AddUnit and
 * RemoveUnit maintain the unit list and the die and resurrect subscriptions, and each change
 * reruns updateTileFlags so the flags follow the list. LoadNeighbors must run before Neighbours or
 * IsNeighbourOf are used, since both read the cached neighbour list. The line walks step tile by
 * tile toward a target with an integer error term, test passability at each step and report the
 * tile where the walk stopped. GetMoveCost gives the step distance between two tiles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public partial class Tile:GridObject, IHasNeighbours<Tile>
{
    /// <summary>
    /// Backs the isClosed property; updateTileFlags clears it when any obstacle unit on the tile is
    /// alive or immortal. It is a different flag from the closed field read by IsClosed().
    /// </summary>
    bool isAccessible = true;
    /// <summary>
    /// Set by updateTileFlags when at least one unit on the tile reports IsDead.
    /// </summary>
    bool isDirty = false;
    HexGrid grid;
    /// <summary>
    /// Last EntrancePoint met in unitList during updateTileFlags, or null when there is none.
    /// </summary>
    BaseUnit entraceUnit;
    bool containsBoostTile = false;
    /// <summary>
    /// Change only through AddUnit and RemoveUnit so event subscriptions and flags stay in step
    /// with the list.
    /// </summary>
    List<BaseUnit> unitList = new List<BaseUnit>(0);
    /// <summary>
    /// Filled by LoadNeighbors and null until then, so Neighbours and IsNeighbourOf throw if read
    /// earlier.
    /// </summary>
    IEnumerable<Tile> allNeighbours;
    /// <summary>
    /// Read by IsClosed() and written by SetClosed(); the callback and expression line walks count
    /// a tile as passable whenever this is false. Starts true.
    /// </summary>
    bool closed = true;

    /// <summary>
    /// The grid is needed by GetPosition, neighbour lookup and the line walks; the two setters only
    /// restore the field defaults.
    /// </summary>
    public Tile(int x, int y, HexGrid grid) : base(x, y)
    {
        EntranceUnit = null;
        ContainsBoostTile = false;
        this.grid = grid;
    }
    
    /// <summary>
    /// Reads and writes isAccessible, not the closed field; a value set here is overwritten by
    /// updateTileFlags on the next unit change.
    /// </summary>
    public bool isClosed
    {
        get { return isAccessible; }
        set { isAccessible = value; }
    }
    public bool IsDirty 
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    public BaseUnit EntranceUnit
    {
        get
        {
            return entraceUnit;
        }
        private set
        {
            entraceUnit = value;
        }
    }

    public bool ContainsBoostTile
    {
        get
        {
            return containsBoostTile;
        }
        private set
        {
            containsBoostTile = value;
        }
    }

    /// <summary>
    /// Holds every enabled adjacent tile, accessible or not.
    /// </summary>
    public IEnumerable<Tile> AllNeighbours{
        get
        {
            return allNeighbours;
        }
        set
        {
            allNeighbours = value;
        }
    }

    /// <summary>
    /// Filters on each enumeration, so it follows later changes to isAccessible on the neighbours.
    /// </summary>
    public IEnumerable<Tile> Neighbours
    {
        get
        {
            return AllNeighbours.Where(c => c.isClosed);
        }
    }
	
    public HexGrid GetHexGrid()
    {
        return grid;
    }
    public Tile GetNeighbourTile(int x, int y)
    {
        return GetNeighbourTile(new Point(x, y));
    }
    /// <summary>
    /// Scans AllNeighbours, so inaccessible neighbours still count; the line walks use it to test
    /// whether three consecutive tiles touch.
    /// </summary>
    public bool IsNeighbourOf(Tile tile)
    {
        foreach (Tile t in AllNeighbours)
        {
            if (t == tile)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Maps a NeighboursFormat offset to a cell coordinate. X == 0 swaps the components, so (0,1)
    /// and (0,-1) become a one-column step within the row. For a nonzero X only its sign counts:
    /// p.Y stays the row step and the column step is -1 or 0 to the left, 0 or 1 to the right,
    /// chosen by whether the current row is shifted. Example: p = (-1, 1) looks up (ax.x - 1, ax.y
    /// + 1) on a shifted row and (ax.x, ax.y + 1) otherwise.
    /// </summary>
    public Tile GetNeighbourTile(Point p)
    {
        int axialX = p.X, y = p.Y;

        if (axialX == 0)
        {
            axialX = p.Y;
            y = p.X;
        }
        else if (axialX < 0)
        {
            axialX = (grid.IsInShiftedRow(ax.y) ? -1 : 0);
        }
        else if (axialX > 0)
        {
            axialX = (grid.IsInShiftedRow(ax.y) ? 0 : 1);
        }

        // Returns whatever grid.GetCell gives for off-board points; LoadNeighbors and the line
        // walks treat null as "no tile".
        return grid.GetCell(new Point(ax.x + axialX, ax.y + y));
    }
    /// <summary>
    /// Rebuilds the neighbour cache from the six NeighboursFormat offsets, so it holds at most six
    /// tiles; calling it again replaces the earlier list.
    /// </summary>
    public void LoadNeighbors(List<Tile> tiles)
    {
        List<Tile> neighbours = new List<Tile>();
        foreach (Point p in NeighboursFormat)
        {
            Tile t = GetNeighbourTile(p);
            // Tiles off the board (the disabled outer ring and zeroed tiles) are no neighbours.
            if (t != null && t.Enabled)
            {
                neighbours.Add(t);
            }
        }
        allNeighbours = neighbours;
    }
    /// <summary>
    /// Creates a new list on each access, so callers may modify it freely. It holds four diagonal
    /// steps and the two (0,±1) entries that GetNeighbourTile turns into same-row column steps.
    /// </summary>
    public static List<Point> NeighboursFormat
    {
        get
        {
            return new List<Point>(new Point[]{
                    new Point(-1,1), 
                    new Point(1,1), 
                    new Point(0,1), 
                    new Point(1,-1), 
                    new Point(-1,-1), 
                    new Point(0,-1), 
            });
        }
    }
    public bool IsClosed()
    {
        return closed;
    }
    public void SetClosed(bool flag)
    {
        closed = flag;
    }

    /// <summary>
    /// Resets all four flags and recomputes them from unitList, so removing the last blocking or
    /// dead unit clears them. Because of the else-if an EntrancePoint is never also counted as a
    /// BoostUnit, and with several EntrancePoints the last one in the list wins.
    /// </summary>
    void updateTileFlags()
    {
        isAccessible = true;
        isDirty = false;
        entraceUnit = null;
        containsBoostTile = false;
        foreach (BaseUnit unit in unitList)
        {
            if (unit is EntrancePoint)
            {
                entraceUnit = unit;
            }
            else if(unit is BoostUnit)
            {
                containsBoostTile = true;
            }
            if (unit.isObstacle)
            {
                if (unit.IsAlive || unit.IsImmortal)
                {
                    isAccessible = false;
                }
            }
            if (unit.IsDead)
            {
                isDirty = true;
            }
        }
    }
    /// <summary>
    /// Re-adding a unit already on this tile does nothing. A unit on another tile is removed there
    /// first, which revokes its handlers and refreshes that tile's flags before this tile
    /// subscribes, places the unit and recomputes its own flags.
    /// </summary>
    public void AddUnit(BaseUnit unit)
    {
        if (unit.GetTile() == this)
        {
            return;
        }
        if (unit.GetTile() != null)
        {
            unit.GetTile().RemoveUnit(unit);
        }
        // RemoveUnit revokes these same two event names, so the subscriptions last exactly as long
        // as the unit is in unitList.
        unit.AttachToEventAlways<BaseUnit>("OnDie", OnBaseUnitDie);
        unit.AttachToEventAlways<BaseUnit>("OnResurrect", OnBaseUnitLive);
        unitList.Add(unit);
        // Snaps the unit to the tile's world position, Vector3.zero when the tile has no grid.
        unit.transform.position = GetPosition();
        updateTileFlags();
    }

    /// <summary>
    /// Ignored unless the unit reports this tile and is in the list, so a repeated call or a call
    /// on another tile changes nothing.
    /// </summary>
    public void RemoveUnit(BaseUnit unit)
    {
        if (unit.GetTile() == this && unitList.Contains(unit))
        {
            unit.RevokeOnceFromTargetsEventAndCallback<BaseUnit>("OnDie", OnBaseUnitDie);
            unit.RevokeOnceFromTargetsEventAndCallback<BaseUnit>("OnResurrect", OnBaseUnitLive);
            unitList.Remove(unit);
            updateTileFlags();
        }
    }

    /// <summary>
    /// Returns the internal list itself; adding or removing through it skips event wiring and
    /// updateTileFlags.
    /// </summary>
    public List<BaseUnit> GetAllUnits()
    {
        return unitList;
    }
    /// <summary>
    /// FindAll already builds a new list and ToList copies it again, so the result does not change
    /// with unitList.
    /// </summary>
    public List<BaseUnit> GetAllUnits(Predicate<BaseUnit> pred)
    {
        return unitList.FindAll(pred).ToList();
    }
    /// <summary>
    /// First unit that BaseUnit.SelectIfCanAttackStatic accepts, or null when none does.
    /// </summary>
    public BaseUnit GetFirstUnit()
    {
        return unitList.Find(BaseUnit.SelectIfCanAttackStatic) ;
    }
    public bool ContainsUnit(Predicate<BaseUnit> pred)
    {
        return unitList.Find(pred) != null;
    }

    /// <summary>
    /// Both handlers recompute everything because updateTileFlags reads IsAlive and IsDead of every
    /// unit.
    /// </summary>
    void OnBaseUnitDie(BaseUnit unit)
    {
        updateTileFlags();
    }

    void OnBaseUnitLive(BaseUnit unit)
    {
        updateTileFlags();
    }
    
    public int SignedAngleTo(Tile t2)
    {
        return SignedAngleTo(t2, Vector3.right);
    }
	
    /// <summary>
    /// Vector3.Angle gives 0 to 180 degrees; adding 0.5 before the int cast rounds to the nearest
    /// degree and a negative z flips the sign, so results lie in -180..180. Example: direction
    /// (0,0,-1) against Vector3.right gives 90, returned as -90.
    /// </summary>
    public int SignedAngleTo(Tile t2, Vector3 axis)
    {
        Vector3 direction = VectorTo(t2);
        direction.Normalize();
        int angle = (int)(Vector3.Angle(direction, axis) + .5f);
        if (direction.z < 0)
        {
            angle = -angle;
        }
        return angle;
    }
	
    public Vector3 GetPosition()
    {
        if (grid != null)
        {
            return grid.GetPositionForTile(this);
        }
        return Vector3.zero;
    }
    
    public Vector3 VectorTo(Tile t2)
    {
        return t2.GetPosition() - GetPosition();
    }
    
    /// <summary>
    /// For callers that do not need the tile where the walk stopped.
    /// </summary>
    public bool TrySelectSpacialReachableTilesAlongLine(Tile End, BaseUnit creatingUnit, BooleanCallback<Tile, BaseUnit, BaseUnit, BaseUnit, int> CheckUnitCallback)
    {
        Tile tempTile = null;
        return TrySelectSpacialReachableTilesAlongLine(End, creatingUnit, CheckUnitCallback, ref tempTile);
    }

    /// <summary>
    /// Returns true if the walk reaches End. blockedTile receives the stopping tile, or End on
    /// success; when End is this tile it returns at once and blockedTile keeps the caller's value.
    /// A tile is passable if CheckUnitCallback accepts the tile itself (unit null), accepts any
    /// unit on it, or IsClosed() is false.
    /// </summary>
    public bool TrySelectSpacialReachableTilesAlongLine(Tile End, BaseUnit creatingUnit,
                                                        BooleanCallback<Tile, BaseUnit, BaseUnit, BaseUnit, int> CheckUnitCallback, ref Tile blockedTile)
    {
        if (End == this)
        {
            return true;
        }
        // Line drawing on a hex grid
        int dx, dz, sx, sz, absdz, absdx;
        // dx doubles the column difference and corrects it by both row parities, so a half-column
        // offset between shifted and unshifted rows counts 1 and a full column 2; which parity is
        // added depends on which rows are shifted. Example: same row, two columns to the right
        // gives dx = 4.
        if (grid.ShiftFirstRow)
        {
            dx = 2 * (End.ax.x - ax.x) + Math.Abs(ax.y % 2) - Math.Abs(End.ax.y % 2);
        }
        else
        {
            dx = 2 * (End.ax.x - ax.x) + Math.Abs(End.ax.y % 2) - Math.Abs(ax.y % 2);
        }
        dz = End.ax.y - ax.y;
        sx = (dx < 0 ? -1 : 1);
        sz = (dz < 0 ? -1 : 1);


        absdz = Math.Abs(dz);
        absdx = Math.Abs(dx);

        // True when the absolute angle to End is 30, 90 or 150 degrees; for those directions the
        // checks below look at the current and next tile together instead of only the next one.
        bool isUnit60Aligned = (Math.Abs(SignedAngleTo(End)) + 30) % 60 == 0;

        Tile previousTile = null;

        Tile currentTile = this;
        Tile nextTile = null;

        // Example with dx = 4, dz = 0: err starts at -8, adding 3 * absdz leaves -8, which is
        // neither above -4 nor below -12, so every step takes the same-row (0, sx) move and err
        // stays -8 until End.
        int err = -2 * absdx;

        while (currentTile != End)
        {
            if (err >= 0)
            {
                nextTile = currentTile.GetNeighbourTile(new Point(-sx, sz));
                err = err - 3 * absdz - 3 * absdx;
            }
            else
            {
                // Example with dx = 1, dz = 1: err goes from -2 to 1, which is above -1, so the
                // walk takes the (sx, sz) diagonal and err returns to -2.
                err = err + 3 * absdz;
                if (err > -(absdx))
                {
                    nextTile = currentTile.GetNeighbourTile(new Point(sx, sz));
                    err = err - 3 * absdx;
                }
                else if (err < -3 * absdx)
                {
                    nextTile = currentTile.GetNeighbourTile(new Point(sx, -sz));
                    err = err + 3 * absdx;
                }
                else
                {
                    nextTile = currentTile.GetNeighbourTile(new Point(0, sx));
                    err = err + 3 * absdz;
                }
            }

            // Leaving the board ends the walk, reporting the last tile reached.
            if (nextTile == null)
            {
                blockedTile = currentTile;
                return false;
            }

            // End is entered without a test, so an occupied or closed target still counts as
            // reached.
            if (nextTile != End)
            {
                bool nextPassable = CheckUnitCallback(nextTile, creatingUnit, null, null, 0) ||
                    nextTile.GetAllUnits(u => CheckUnitCallback(nextTile, creatingUnit, u, null, 0)).Count() > 0 ||
                    !nextTile.IsClosed();

                // On the first step previousTile is still null, so an aligned walk tests nothing
                // there.
                if (isUnit60Aligned)
                {
                    if (previousTile != null)
                    {
                        bool currentPassable = CheckUnitCallback(currentTile, creatingUnit, null, null, 0) ||
                            currentTile.GetAllUnits(u => CheckUnitCallback(currentTile, creatingUnit, u, null, 0)).Count() > 0 ||
                            !currentTile.IsClosed();

                        // When previousTile touches both currentTile and nextTile the walk can
                        // slip between them and stops only if both are blocked; otherwise each
                        // must be passable. A blocked current tile is reported as stopping at
                        // previousTile, a blocked next tile at currentTile.
                        if (previousTile.IsNeighbourOf(currentTile) && previousTile.IsNeighbourOf(nextTile))
                        {
                            if (!currentPassable && !nextPassable)
                            {
                                blockedTile = previousTile;
                                return false; // Both tiles are blocked.
                            }
                        }
                        else
                        {
                            if (!currentPassable)
                            {
                                blockedTile = previousTile;
                                return false;
                            }
                            if (!nextPassable)
                            {
                                blockedTile = currentTile;
                                return false;
                            }
                        }
                    }
                }
                else if (!nextPassable)
                {
                    blockedTile = currentTile;
                    return false;
                }
            }

            previousTile = currentTile;
            currentTile = nextTile;
            nextTile = null;
        }

        // Setting End on success lets callers read blockedTile as the last tile reached in either
        // outcome.
        blockedTile = End;
        return true;
    }

    public bool TrySelectSpacialReachableTilesAlongLine(Tile End, BaseUnit creatingUnit,
                                                        ExpressionEvaluation.ExpressionEval eval)
    {
        Tile tempTile = null;
        return TrySelectSpacialReachableTilesAlongLine(End, creatingUnit, eval, ref tempTile);
    }

    /// <summary>
    /// Same walk as the callback overload, with passability decided by an ExpressionEval. The tile
    /// is evaluated first; only if that returns false does FindAll evaluate every unit on it, and
    /// GetReturnValue is read right after each evaluation because the same eval object is reused
    /// for every tile and unit.
    /// </summary>
    public bool TrySelectSpacialReachableTilesAlongLine(Tile End, BaseUnit creatingUnit,
                                                        ExpressionEvaluation.ExpressionEval eval, ref Tile blockedTile)
    {
        if (End == this)
        {
            return true;
        }
        // Line drawing on a hex grid
        int dx, dz, sx, sz, absdz, absdx;
        if (grid.ShiftFirstRow)
        {
            dx = 2 * (End.ax.x - ax.x) + Math.Abs(ax.y % 2) - Math.Abs(End.ax.y % 2);
        }
        else
        {
            dx = 2 * (End.ax.x - ax.x) + Math.Abs(End.ax.y % 2) - Math.Abs(ax.y % 2);
        }
        dz = End.ax.y - ax.y;
        sx = (dx < 0 ? -1 : 1);
        sz = (dz < 0 ? -1 : 1);


        absdz = Math.Abs(dz);
        absdx = Math.Abs(dx);

        bool isUnit60Aligned = (Math.Abs(SignedAngleTo(End)) + 30) % 60 == 0;

        Tile previousTile = null;

        Tile currentTile = this;
        Tile nextTile = null;

        int err = -2 * absdx;

        while (currentTile != End)
        {
            if (err >= 0)
            {
                nextTile = currentTile.GetNeighbourTile(new Point(-sx, sz));
                err = err - 3 * absdz - 3 * absdx;
            }
            else
            {
                err = err + 3 * absdz;
                if (err > -(absdx))
                {
                    nextTile = currentTile.GetNeighbourTile(new Point(sx, sz));
                    err = err - 3 * absdx;
                }
                else if (err < -3 * absdx)
                {
                    nextTile = currentTile.GetNeighbourTile(new Point(sx, -sz));
                    err = err + 3 * absdx;
                }
                else
                {
                    nextTile = currentTile.GetNeighbourTile(new Point(0, sx));
                    err = err + 3 * absdz;
                }
            }

            if (nextTile == null)
            {
                blockedTile = currentTile;
                return false;
            }

            if (nextTile != End)
            {
                ExpressionEvalUtils.Prepare(eval);
                ExpressionEvalUtils.Evaluate(eval, nextTile, creatingUnit, 0);
                bool nextPassable = eval.GetReturnValue() ||
                                   nextTile.GetAllUnits((u => { ExpressionEvalUtils.EvaluateUnit(eval, u, creatingUnit); return eval.GetReturnValue(); })).Count() > 0 ||
                                   !nextTile.IsClosed();

                if (isUnit60Aligned)
                {
                    if (previousTile != null)
                    {
                        ExpressionEvalUtils.Prepare(eval);
                        ExpressionEvalUtils.Evaluate(eval, currentTile, creatingUnit, 0);
                        bool currentPassable = eval.GetReturnValue() ||
                                                  currentTile.GetAllUnits((u => { ExpressionEvalUtils.EvaluateUnit(eval, u, creatingUnit); return eval.GetReturnValue(); })).Count() > 0 ||
                                                  !currentTile.IsClosed();

                        if (previousTile.IsNeighbourOf(currentTile) && previousTile.IsNeighbourOf(nextTile))
                        {
                            if (!currentPassable && !nextPassable)
                            {
                                blockedTile = previousTile;
                                return false; // Both tiles are blocked.
                            }
                        }
                        else
                        {
                            if (!currentPassable)
                            {
                                blockedTile = previousTile;
                                return false;
                            }
                            if (!nextPassable)
                            {
                                blockedTile = currentTile;
                                return false;
                            }
                        }
                    }
                }
                else if (!nextPassable)
                {
                    blockedTile = currentTile;
                    return false;
                }
            }

            previousTile = currentTile;
            currentTile = nextTile;
            nextTile = null;
        }

        blockedTile = End;
        return true;
    }

    /// <summary>
    /// Returns true, which the third walk reads as passable, when the tile's isClosed property
    /// (isAccessible) is true and no EntrancePoint on it answers true to
    /// ContainsBoostTile(notThisUnit). The closed field is not consulted.
    /// </summary>
    bool isRealClosed(Tile t, BaseUnit notThisUnit)
    {
        bool toRet = !t.isClosed;
        bool dirty = false;
        t.GetAllUnits().ForEach(u => { if (u is EntrancePoint && u.ContainsBoostTile(notThisUnit)) { dirty = true; } });
        return !toRet && !dirty;
    }

    /// <summary>
    /// Walk driven by isRealClosed. Unlike the other overloads it also tests End itself, so a
    /// rejected End can stop the walk like any other tile.
    /// </summary>
    public bool TrySelectSpacialReachableTilesAlongLineWithEntranceUnits(Tile End, BaseUnit creatingUnit,
                                                                         ref Tile blockedTile)
    {
        if (End == this)
        {
            return true;
        }
        // Line drawing on a hex grid
        int dx, dz, sx, sz, absdz, absdx;
        if (grid.ShiftFirstRow)
        {
            dx = 2 * (End.ax.x - ax.x) + Math.Abs(ax.y % 2) - Math.Abs(End.ax.y % 2);
        }
        else
        {
            dx = 2 * (End.ax.x - ax.x) + Math.Abs(End.ax.y % 2) - Math.Abs(ax.y % 2);
        }
        dz = End.ax.y - ax.y;
        sx = (dx < 0 ? -1 : 1);
        sz = (dz < 0 ? -1 : 1);


        absdz = Math.Abs(dz);
        absdx = Math.Abs(dx);

        bool isUnit60Aligned = (Math.Abs(SignedAngleTo(End)) + 30) % 60 == 0;

        Tile previousTile = null;

        Tile currentTile = this;
        Tile nextTile = null;

        int err = -2 * absdx;

        while (currentTile != End)
        {
            if (err >= 0)
            {
                nextTile = currentTile.GetNeighbourTile(new Point(-sx, sz));
                err = err - 3 * absdz - 3 * absdx;
            }
            else
            {
                err = err + 3 * absdz;
                if (err > -(absdx))
                {
                    nextTile = currentTile.GetNeighbourTile(new Point(sx, sz));
                    err = err - 3 * absdx;
                }
                else if (err < -3 * absdx)
                {
                    nextTile = currentTile.GetNeighbourTile(new Point(sx, -sz));
                    err = err + 3 * absdx;
                }
                else
                {
                    nextTile = currentTile.GetNeighbourTile(new Point(0, sx));
                    err = err + 3 * absdz;
                }
            }

            if (nextTile == null)
            {
                blockedTile = currentTile;
                return false;
            }

            bool nextPassable = isRealClosed(nextTile, creatingUnit);

            if (isUnit60Aligned)
            {
                if (previousTile != null)
                {
                    bool currentPassable = isRealClosed(currentTile, creatingUnit);

                    if (previousTile.IsNeighbourOf(currentTile) && previousTile.IsNeighbourOf(nextTile))
                    {
                        if (!currentPassable && !nextPassable)
                        {
                            blockedTile = previousTile;
                            return false; // Both tiles are blocked.
                        }
                    }
                    else
                    {
                        if (!currentPassable)
                        {
                            blockedTile = previousTile;
                            return false;
                        }
                        if (!nextPassable)
                        {
                            blockedTile = currentTile;
                            return false;
                        }
                    }
                }
            }
            else if (!nextPassable)
            {
                blockedTile = currentTile;
                return false;
            }

            previousTile = currentTile;
            currentTile = nextTile;
            nextTile = null;
        }

        blockedTile = End;
        return true;
    }


    /// <summary>
    /// Builds two skewed differences between the tiles. When they share a sign or are both zero the
    /// distance is the larger magnitude, with opposite signs it is their sum. Examples: diffZ = 2,
    /// diffX = 3 gives 3; diffZ = 2, diffX = -1 gives 3. Swapping the tiles negates both
    /// differences, so the cost is the same in either direction and zero for the same tile.
    /// </summary>
    public int GetMoveCost(Tile fromTile)
    {
        int diffZ, diffX;
        if (grid.ShiftFirstRow)
        {
            diffZ = fromTile.ax.x - fromTile.ax.halfRowDown - (ax.x - ax.halfRowDown);
            diffX = fromTile.ax.x + fromTile.ax.halfRowUp - (ax.x + ax.halfRowUp);
        }
        else
        {
            diffZ = fromTile.ax.x - fromTile.ax.halfRowUp - (ax.x - ax.halfRowUp);
            diffX = fromTile.ax.x + fromTile.ax.halfRowDown - (ax.x + ax.halfRowDown);
        }

        if ((diffZ == 0 && diffX == 0) || (diffZ > 0 && diffX > 0) || (diffZ < 0 && diffX < 0))
        {
            if (diffZ < 0)
            {// abs
                diffZ = -diffZ;
            }
            if (diffX < 0)
            {
                diffX = -diffX;
            }
            return diffZ > diffX ? diffZ : diffX;
        }
        else
        {
            if (diffZ < 0)
            {// abs
                diffZ = -diffZ;
            }
            if (diffX < 0)
            {
                diffX = -diffX;
            }
            return diffZ + diffX;
        }
    }
}
