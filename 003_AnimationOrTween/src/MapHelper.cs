/*
 * Builds a fresh Map from the team config's environment and a randomly picked default map config
 * of it, choosing anew on each call. It also offers that map's UID or its MiniJSON encoding.
 */
using UnityEngine;

public static class MapHelper
{
    public static Map GetDefaultMap(TeamConfig config)
    {
        Map map = new Map();

        MapEnvironment environment = config.GetEnvironment();

        MapConfig mapconfig = environment.GetRandomMapConfig();
        map.mapEnvUID = mapconfig.uid;
        map.environmentUID = environment.UID;
        return map;
    }

    /// <summary>UID of a random default map config of one of the team's environments.</summary>
    public static int GetRandomMapID(TeamConfig config)
    {
        // Builds a whole map only to read its UID, so two calls may return different UIDs.
        return GetDefaultMap(config).mapEnvUID;
    }

    public static string GetDefaultMapString(TeamConfig config)
    {
        Map map = GetDefaultMap(config);
        return MiniJSON.jsonEncode(map);
    }

}
