using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Environment and the map configs that belong to it.
/// </summary>
public class MapEnvironment : JsonInterface
{
    public static int DEFAULT_ENVIRONMENT_UID = 1;

    public int UID;
    public string TypeText;

    List<MapConfig> mapConfigs = new List<MapConfig>();

    public MapConfig GetRandomMapConfig()
    {
        var configs = mapConfigs.FindAll(cfg => cfg.isDefault == true);
        // Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can be
        // picked.
        return configs[Random.Range(0, configs.Count)];
    }

    public void AddEnvironment(MapConfig mapConfig)
    {
        // Duplicates are ignored, so adding a config twice does not make it more likely to be
        // picked.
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
    }

	public override void ToJsonObject(System.Collections.Hashtable json)
	{
        json["u"] = UID;
        json["s"] = TypeText;
    }
}
