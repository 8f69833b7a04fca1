using UnityEngine;

/// <summary>
/// Builds a new map from a random environment and one of its default map configs.
/// </summary>
public static class MapHelper
{
    public static Map GetDefaultMap(TeamConfig config)
    {
        Map map = new Map();

        // Throws if the chosen environment has no default config, because the random index would
        // fall outside an empty list.
        MapEnvironment environment = config.GetRandomEnv();

        MapConfig mapconfig = environment.GetRandomMapConfig();
        map.mapEnvUID = mapconfig.UID;
        map.environmentUID = environment.UID;
        return map;
    }

    public static string GetDefaultMapString(TeamConfig config)
    {
        Map map = GetDefaultMap(config);
        return MiniJSON.jsonEncode(map);
    }

}
