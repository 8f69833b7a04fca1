/*
 * Grid coordinate with value equality, JSON round-tripping, and a helper that turns an angle into
 * a world-space direction on the hex grid. Setting Y also recomputes XType and RowType from it
 * through MathUtils. Every path that assigns Y, including the copy constructor and FromJson,
 * therefore keeps those two in step; X has no derived fields.
 */
using System;
using System.Collections;
using UnityEngine;

public class Point : JsonInterface
{
  public int X;
  private int y;
  public int XType;
  public int RowType;

  public Point()
  {

  }

  public Point(Point p) : this()
  {
    X = p.X;
    Y = p.Y;
  }

  public Point(int x, int y) : this()
  {
    X = x;
    Y = y;
  }

  public Point(Hashtable jsonObject) : base(jsonObject)
  {
  }

  public int Y
  {
    get { return y; }
    set
    {
      y = value;
      XType = MathUtils.Mod2(y);
      RowType = MathUtils.Div2(y);
    }
  }

  public override string ToString()
  {
    return string.Format("({0}, {1})", X, Y);
  }

  public Vector3 DirectionVecFrom(int ang)
  {
    // Uses operator ==, so any point at (0, 0) gives a zero vector.
    if (this == zero)
      return Vector3.zero;

    ang = Utils.GetAnglePositive(ang);
    HexGrid hexGrid = GridManager.Instance.Grid;

    Point pointToPlaceAt;
    // In a shifted row on a grid that shifts its first row, the offset is measured from the tile
    // one column to the right (one is (1, 0)).
    if (GridManager.Instance.Grid.IsInShiftedRow(this.Y) && GridManager.Instance.Grid.ShiftFirstRow)
    {
      pointToPlaceAt = this + one;
    }
    else
    {
      pointToPlaceAt = this;
    }
    Vector3 dir = hexGrid.GetPositionForTile(pointToPlaceAt) - GridManager.Instance.Grid.GetPositionForTile(zero);

    int baseAngle = ang;
    // Vector3.Angle is unsigned, from 0 to 180. Adding 0.5 and truncating rounds it, and dir.z
    // supplies the side.
    int shift = (int)(Vector3.Angle(dir, Vector3.right) + 0.5f);

    int sign = (dir.z < 0) ? -1 : 1;

    ang = baseAngle + shift * sign;

    // Rotates ang by dir's heading in the XZ plane and keeps dir's length. With dir along +x and
    // ang 90, the result is (0, 0, |dir|).
    return new Vector3(Mathf.Cos(ang * Mathf.Deg2Rad), 0, Mathf.Sin(ang * Mathf.Deg2Rad)) * dir.magnitude;
  }

  public override bool Equals(object obj)
  {
    if (object.ReferenceEquals(obj, null))
      return false;

    Point point = obj as Point;

    if (object.ReferenceEquals(point, null))
      return false;

    return X == point.X && Y == point.Y;
  }

  public bool Equals(Point point)
  {
    if (object.ReferenceEquals(point, null))
      return false;

    return X == point.X && Y == point.Y;
  }

  public override int GetHashCode()
  {
    return X ^ Y;
  }

  /// <summary>
  /// Each access returns a new instance, so mutating one never changes later values.
  /// </summary>
  public static Point zero
  {
    get { return new Point(0, 0); }
  }

  public static Point one
  {
    get { return new Point(1, 0); }
  }

  /// <summary>The point off the grid (-1, -1): "no location".</summary>
  public static Point Cross
  {
    get { return new Point(-1, -1); }
  }

  /// <summary>Same coordinates; two nulls are equal, a null and a point are not.</summary>
  public static bool IsEqual(Point p0, Point p1)
  {
    if (object.ReferenceEquals(p0, null) || object.ReferenceEquals(p1, null))
      return object.ReferenceEquals(p0, p1);
    return p0.X == p1.X && p0.Y == p1.Y;
  }

  public static bool IsDifferent(Point p0, Point p1)
  {
    return !IsEqual(p0, p1);
  }

  public override void FromJson(Hashtable json)
  {
    if (json.Contains("X"))
    {
      // A missing key leaves its field as it is, and the values must be boxed ints for these
      // casts.
      X = (int)json["X"];
    }

    if (json.Contains("Y"))
    {
      Y = (int)json["Y"];
    }
  }

  public override void ToJsonObject(Hashtable json)
  {
    json["X"] = X;
    json["Y"] = Y;
  }

  public static Point operator +(Point p0, Point p1)
  {
    return new Point(p0.X + p1.X, p0.Y + p1.Y);
  }

  public static bool operator ==(Point p0, Point p1)
  {
    return p0.X == p1.X && p0.Y == p1.Y;
  }

  public static bool operator !=(Point p0, Point p1)
  {
    return p0.X != p1.X || p0.Y != p1.Y;
  }
}
