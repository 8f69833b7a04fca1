/*
 * Holds one map's settings, reads and writes them as a hashtable with short keys, and links the
 * map to environments looked up by id in the shared map cache. The cache must already hold the
 * listed environments when AttachThisBoardToEnvironments runs; any id it cannot resolve is only
 * logged.
 */
using System;
using System.Collections;
using UnityEngine;

public class MapConfig : JsonInterface {
    public string name;
    public int uid;
    public GridConfig grid;
    public int defaultEnv = 1;
    public int[] environments;
    public bool nextMap;
    /// <summary>The map may be picked at random for its environment.</summary>
    public bool isDefault;

    public MapConfig() {

    }

    public MapConfig(Hashtable json) : base(json) {

    }

    /// <summary>
    /// Registers this map with each environment id in environments. A null or empty array does
    /// nothing, and an unknown id logs an error without stopping the loop.
    /// </summary>
    public void AttachThisBoardToEnvironments() {
        if (environments!=null && environments.Length>0) {
            for (int i = 0; i < environments.Length; i++) {
                MapEnvironment env = GameMapCacheManager.Instance.getMapEnvById(environments[i]);
                if (env!=null) {
                    env.AddEnvironment(this);
                } else {
                    Debug.LogError("Trying to add GameBosrd " + uid + " to non-existing environment " + environments[i]);
                }
            }
        }
    }

    /// <summary>
    /// An id of 0 means "use defaultEnv", so GetThisEnv() with defaultEnv 1 looks up environment 1.
    /// The cache result is returned as is.
    /// </summary>
    public MapEnvironment GetThisEnv(int environmentUID=0) {
        if (environmentUID ==0) {
            environmentUID = defaultEnv;
        }
        return GameMapCacheManager.Instance.getMapEnvById(environmentUID);
    }

    /// <summary>
    /// Only keys present in the table overwrite fields, so absent keys keep earlier or default
    /// values, such as defaultEnv 1.
    /// </summary>
    public override void FromJson(Hashtable json) {
        if (json.Contains("n")) {
            name = (string)json["n"];
        }
        if (json.Contains("u")) {
            uid = (int)json["u"];
        }
        if (json.Contains("c")) {
            grid = MiniJsonExtensions.toObject<GridConfig>((Hashtable)json["c"]);
        }
        if (json.Contains("de")) {
            defaultEnv = (int)json["de"];
        }
        if (json.Contains("e")) {
            environments = MiniJsonExtensions.asArray<int>((ArrayList)json["e"]);
        }
        if(json.Contains("nm")){
            // "nm" holds an integer flag: 1 gives true and any other value gives false.
            nextMap = (int)json["nm"] == 1 ? true : false;
        }
        if (json.Contains("isDefault")) {
            isDefault = (bool)json["isDefault"];
        }
    }

    /// <summary>
    /// Writes every key, even when a field is null. grid and environments go in as objects, not
    /// through the helpers FromJson uses to read them.
    /// </summary>
    public override void ToJsonObject(Hashtable json) {
        json["n"] = name;
        json["u"] = uid;
        json["c"] = grid;
        json["de"] = defaultEnv;
        json["e"] = environments;
        json["nm"] = nextMap ? 1 : 0;
        json["isDefault"] = isDefault;
    }
}
