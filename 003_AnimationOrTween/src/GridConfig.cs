using System;
using System.Collections;

/// <summary>
/// Defaults give an 11 by 9 mirrored grid when the JSON omits those keys.
/// </summary>
public class GridConfig : JsonInterface
{

    /// <summary>
    /// the width of the grid
    /// </summary>
    public int Width = 11;

    /// <summary>
    /// the height of the grid
    /// </summary>
    public int Height = 9;

    /// <summary>
    /// if we should mirror the grid to both sides
    /// </summary>
    public bool Symmetry = true;

    /// <summary>
    /// the items placed on the grid
    /// </summary>
    public GridItem[] Items;

    /// <summary>
    /// the custom sizes
    /// </summary>
    public Point[] Sizes;

    /// <summary>
    /// Absent keys keep the current values, so Items and Sizes stay null unless present.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        if (json.Contains("w"))
            Width = (int) json["w"];

        if (json.Contains("h"))
            Height = (int) json["h"];

        if (json.Contains("s"))
            Symmetry = (bool) json["s"];

        if (json.Contains("i"))
            Items = ((ArrayList) json["i"]).toArray<GridItem>();

        if (json.Contains("e"))
            Sizes = ((ArrayList) json["e"]).toArray<Point>();
    }

    /// <summary>
    /// Key letters must match FromJson exactly or saved grids reload with defaults.
    /// </summary>
    public override void ToJsonObject(Hashtable json)
    {
        json["w"] = Width;
        json["h"] = Height;
        json["s"] = Symmetry;
        json["i"] = Items;
        json["e"] = Sizes;
    }
}
