/*
 * One match environment read from JSON (UID, type text and scene name), plus the map configs
 * registered to it through AddEnvironment; those configs are not serialised. It picks random
 * default maps and tells whether a map UID belongs to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapEnvironment : JsonInterface
{
    public static int DEFAULT_ENVIRONMENT_UID = 1;

    public int UID;
    public string TypeText;
    /// <summary>Scene that is loaded for a match in this environment.</summary>
    public string sceneName = string.Empty;

    List<MapConfig> mapConfigs = new List<MapConfig>();

    public MapConfig GetRandomMapConfig()
    {
        // Needs at least one config with isDefault set; Random.Range with int bounds excludes the
        // upper bound, so with three defaults the index is 0, 1 or 2.
        var configs = mapConfigs.FindAll(cfg => cfg.isDefault == true);
        return configs[Random.Range(0, configs.Count)];
    }

    /// <summary>This environment when the map config with that UID belongs to it, else null.</summary>
    public MapEnvironment GetMapByUID(int mapUID)
    {
        // Returns the environment itself, not the config, so a caller scanning several
        // environments gets the owner or null.
        return mapConfigs.Exists(cfg => cfg.uid == mapUID) ? this : null;
    }

    public void AddEnvironment(MapConfig mapConfig)
    {
        // Adding a config that is already in the list does nothing.
        if(!mapConfigs.Contains(mapConfig))
        {
            mapConfigs.Add(mapConfig);
        }
    }

    public override void FromJson(System.Collections.Hashtable json)
	{
        if (json.Contains("u"))
        {
            UID = (int)json["u"];
        }
        if (json.Contains("s"))
        {
            TypeText = (string)json["s"];
        }
        if (json.Contains("sceneName"))
        {
            sceneName = (string)json["sceneName"];
        }
    }

	public override void ToJsonObject(System.Collections.Hashtable json)
	{
        json["u"] = UID;
        json["s"] = TypeText;
        json["sceneName"] = sceneName;
    }
}
