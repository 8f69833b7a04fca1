using System.Collections.Generic;
using SimpleJSON;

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
        if (json.Contains("td"))
        {
            // "td" stores the action history as a JSON array of GameActionData entries.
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
    }
}
