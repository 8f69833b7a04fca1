using System.Collections.Generic;

/// <summary>
/// Saved map state: environment, action history, grid and protector hit points.
/// </summary>
public class Map : JsonInterface
{
    public int mapEnvUID;
    public int environmentUID;
    /// <summary>
    /// Last uid given out; cloned and saved along with the map.
    /// </summary>
    public int lastUID = 0;
    public List<GameActionData> history;

    public HexGridData gridData;

    public int player1ProtectorHP;
    public int player2ProtectorHP;
    /// <summary>A grid config carried by the map itself (used instead of the map config's grid).</summary>
    public GridConfig OptionalGridConfig;
    /// <summary>Hash of the grid state, sent with a turn so the server can check it.</summary>
    public string gridHash;
    /// <summary>Saved state of each team's victory units (first team, second team).</summary>
    public List<HexGridItemData> stealth;
    public List<HexGridItemData> stealth2;

    /// <summary>The units on the grid (the grid data's items).</summary>
    public List<HexGridItemData> tiles
    {
        get { return gridData != null ? gridData.items : null; }
        set
        {
            if (gridData == null)
                gridData = new HexGridData();
            gridData.items = value;
        }
    }

    public Map() : base() { }

    public Map(System.Collections.Hashtable val) : base(val) { }

    public Map Clone()
    {
        Map cloned = new Map();
        cloned.mapEnvUID = mapEnvUID;
        cloned.environmentUID = environmentUID;
        cloned.lastUID = lastUID;
        // A null history or grid stays null in the clone; otherwise each entry is deep-copied.
        if (history != null)
        {
            cloned.history = new List<GameActionData>(history.Count);
            foreach (GameActionData i in history)
            {
                cloned.history.Add(i.Clone());
            }
        }
        if (gridData != null)
        {
            cloned.gridData = gridData.Clone();
        }
        cloned.player1ProtectorHP = player1ProtectorHP;
        cloned.player2ProtectorHP = player2ProtectorHP;
        cloned.OptionalGridConfig = OptionalGridConfig;
        cloned.gridHash = gridHash;
        cloned.stealth = stealth;
        cloned.stealth2 = stealth2;
        return cloned;
    }

	/// <summary>
	/// Absent keys keep their current values; for a new map those are zero or null.
	/// </summary>
	public override void FromJson(System.Collections.Hashtable json)
	{
        if (json.Contains("mi"))
        {
            mapEnvUID = (int)json["mi"];
        }
        if (json.Contains("ei"))
        {
            environmentUID = (int)json["ei"];
        }
        if (json.Contains("lu"))
        {
            lastUID = (int)json["lu"];
        }
        if (json.Contains("td") && json["td"] != null)
        {
            // "td" stores the action history as a JSON array of GameActionData entries; a saved
            // null (no action yet) stays null, so a new game is started rather than replayed.
            history = ((System.Collections.ArrayList)json["td"]).toList<GameActionData>();
        }
        if (json.Contains("gd"))
        {
            gridData = ((System.Collections.Hashtable)json["gd"]).toObject<HexGridData>();
        }
        if (json.Contains("vh1"))
        {
            player1ProtectorHP = (int)json["vh1"];
        }
        if (json.Contains("vh2"))
        {
            player2ProtectorHP = (int)json["vh2"];
        }
        if (json.Contains("gc"))
        {
            OptionalGridConfig = ((System.Collections.Hashtable)json["gc"]).toObject<GridConfig>();
        }
        if (json.Contains("gh"))
        {
            gridHash = (string)json["gh"];
        }
        if (json.Contains("stealth"))
        {
            stealth = ((System.Collections.ArrayList)json["stealth"]).toList<HexGridItemData>();
        }
        if (json.Contains("stealth2"))
        {
            stealth2 = ((System.Collections.ArrayList)json["stealth2"]).toList<HexGridItemData>();
        }
    }

	public override void ToJsonObject(System.Collections.Hashtable json)
	{
        json["mi"] = mapEnvUID;
        json["ei"] = environmentUID;
        json["lu"] = lastUID;
        // Nested objects are given to the encoder as they are, to be serialised through their own
        // ToJsonObject.
        json["td"] = history;
        json["gd"] = gridData;
        json["vh1"] = player1ProtectorHP;
        json["vh2"] = player2ProtectorHP;
        if (OptionalGridConfig != null)
            json["gc"] = OptionalGridConfig;
        if (gridHash != null)
            json["gh"] = gridHash;
        if (stealth != null)
            json["stealth"] = stealth;
        if (stealth2 != null)
            json["stealth2"] = stealth2;
    }
}
