using System;
using System.Collections;
using MiniJSON;

/// <summary>
/// Tutorial setup with short JSON keys: "u" team id, "n" team config name, "c" game data.
/// </summary>
public class TutorialConfig : JsonInterface
{
    public int TeamId;
    public string TeamConfigName;
    public GameData2 gameData;

    public override void FromJson(System.Collections.Hashtable json)
    {
        if (json.Contains("u")) { TeamId = (int)json["u"]; }
        if (json.Contains("n")) { TeamConfigName = (string)json["n"]; }
        // "c" must hold a JSON object; FromJson reads it back as GameData2.
        if (json.Contains("c")) { gameData = ((Hashtable)json["c"]).toObject<GameData2>(); }
    }

    public override void ToJsonObject(System.Collections.Hashtable json)
    {
        json["u"] = TeamId;
        json["n"] = TeamConfigName;
        json["c"] = gameData;
    }
}
