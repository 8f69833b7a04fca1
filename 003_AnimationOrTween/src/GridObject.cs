/*
 * Abstract base for anything placed on the grid: it holds a mutable Point, exposes its X and Y as
 * read-only properties, and prints them as (x, y).
 */
using UnityEngine;

public abstract class GridObject
{
  public Point PositionOnGrid;

  public GridObject(Point pos)
  {
    PositionOnGrid = pos;
  }

  public GridObject(int x, int y) : this(new Point(x, y))
  {
  }

  public int X
  {
    get
    {
      return PositionOnGrid.X;
    }
  }

  public int Y
  {
    get
    {
      return PositionOnGrid.Y;
    }
  }

  public override string ToString()
  {
    return string.Format("({0}, {1})", X, Y);
  }
}
