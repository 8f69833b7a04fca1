using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class is used at runtime to keep track of loadd maps in memory
/// So that we know if we should create a new map config or not
/// </summary>
public class GameMapCacheManager {

	private static GameMapCacheManager _instance;
	public static GameMapCacheManager Instance {
		get {
			return _instance;
		}
	}

	/// <summary>
	/// Creates and loads the instance only once; Instance stays null until this is called.
	/// </summary>
	public static void CreateSingleton() {
		if (_instance == null) {
			_instance = new GameMapCacheManager();
            _instance.LoadData();
		}
	}

	private List<MapConfig>				mapConfigPool = new List<MapConfig>();
	private List<MapEnvironment>		mapEnvCfgPool = new List<MapEnvironment>();
	
	public void Reset() {
		mapConfigPool.Clear();
		mapEnvCfgPool.Clear();
	}

	// load all map configs from resources and into memory
    public void LoadData() {
        // Clears both pools and the resources cache first, so a reload replaces earlier entries
        // instead of adding to them.
        Reset();
        ResourcesHelper.UnloadUnused();
		mapEnvCfgPool		= ResourcesHelper.LoadCachedModel<MapEnvironment>("EnvironmentCache");
		mapConfigPool		= ResourcesHelper.LoadCachedModel<MapConfig>("GameMapCache");

        // Only map configs are initialized here; environment configs are used as loaded.
        foreach (MapConfig mapConfig in mapConfigPool) {
            mapConfig.AttachThisBoardToEnvironments();
        }
    }

	public void AddToCache(MapConfig mapCgf) {
		// Entries with a negative uid are logged and left out; duplicate uids are not checked, and
		// lookups return the first match.
		if (mapCgf.uid >= 0) {
			mapConfigPool.Add(mapCgf);
		} else {
			DebugUtils.LogError("Trying to cache Game Map without UID");
		}
	}

	public void AddToCache(MapEnvironment mapEnvCfg) {
		if (mapEnvCfg.UID >= 0) {
			mapEnvCfgPool.Add(mapEnvCfg);
		} else {
			DebugUtils.LogError("Trying to cache Game Environment without UID");
		}
	}

	/// <summary>
	/// Linear search; returns null when no config has this uid.
	/// </summary>
	public MapConfig getMapCfgById(int _goID) {
		foreach (MapConfig cfg in mapConfigPool) {
			if (cfg.uid == _goID) {
				return cfg;
			}
		}
		return null;
	}

	public MapEnvironment getMapEnvById(int _goID) {
		foreach (MapEnvironment cfg in mapEnvCfgPool) {
			if (cfg.UID == _goID) {
				return cfg;
			}
		}
		return null;
	}
	
	public bool containsMapCfgId(int _goID) {
		return getMapCfgById(_goID) != null;
	}
}
