using System.Collections;

/// <summary>
/// Serialized under one-letter keys to keep level JSON compact; renaming a key breaks previously
/// saved levels.
/// </summary>
public class GridItem : JsonInterface
{
    /// <summary>
    /// the prefab to instantiate
    /// </summary>
    public string Prefab;

    /// <summary>
    /// to what team the item belongs
    /// </summary>
    public Team Team = Team.NONE;

    /// <summary>
    /// how the item is mirrored
    /// </summary>
    public Mirroring Mirroring = Mirroring.inverted;

    /// <summary>
    /// dynamic size of the item
    /// </summary>
    public Point[] Size;

    /// <summary>
    /// the extensions to the unit data
    /// </summary>
    public BaseUnitData Extensions;

    public int Reward;

    /// <summary>
    /// A missing key leaves the field at its default, so partial JSON only overrides what it names.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        if (json.Contains("p"))
            Prefab = (string) json["p"];

        // Team and Mirroring are stored as ints, so reordering either enum changes how saved data
        // loads.
        if (json.Contains("t"))
            Team = (Team) (int) json["t"];

        if (json.Contains("m"))
            Mirroring = (Mirroring) (int) json["m"];

        if (json.Contains("l"))
            Size = ((ArrayList) json["l"]).toArray<Point>();

        if (json.Contains("c"))
            Extensions = ((Hashtable) json["c"]).toObject<BaseUnitData>();

        if (json.Contains("r"))
            Reward = (int) json["r"];
    }

    /// <summary>
    /// Writes every key, including null Size or Extensions, so a round trip keeps all fields
    /// explicit.
    /// </summary>
    public override void ToJsonObject(Hashtable json)
    {
        json["p"] = Prefab;
        json["t"] = Team;
        json["m"] = Mirroring;
        json["l"] = Size;
        json["c"] = Extensions;
        json["r"] = Reward;
    }
}
