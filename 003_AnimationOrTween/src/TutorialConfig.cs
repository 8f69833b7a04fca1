/*
 * Holds one tutorial's setup (team id, team config name, game data, UID and loading-title key) and
 * moves it to and from a hashtable under short keys.
 */
using System;
using System.Collections;

public class TutorialConfig : JsonInterface
{
    public int TeamId;
    public string TeamConfigName;
    public GameData2 gameData;
    /// <summary>UID of the tutorial (its map UID); "uid" in the data.</summary>
    public int uid;
    /// <summary>Localization key of the loading screen title.</summary>
    public string mode = string.Empty;

    /// <summary>
    /// Only keys present in the table are read, so absent ones keep their current values; for
    /// example, mode stays empty.
    /// </summary>
    public override void FromJson(System.Collections.Hashtable json)
    {
        if (json.Contains("u")) { TeamId = (int)json["u"]; }
        if (json.Contains("n")) { TeamConfigName = (string)json["n"]; }
        if (json.Contains("c")) { gameData = ((Hashtable)json["c"]).toObject<GameData2>(); }
        if (json.Contains("uid")) { uid = (int)json["uid"]; }
        if (json.Contains("mode")) { mode = (string)json["mode"]; }
    }

    public override void ToJsonObject(System.Collections.Hashtable json)
    {
        json["u"] = TeamId;
        json["n"] = TeamConfigName;
        // Stored as the GameData2 object itself, while FromJson expects a nested Hashtable under
        // "c".
        json["c"] = gameData;
        json["uid"] = uid;
        json["mode"] = mode;
    }
}
