/*
 * Lazily creates a single keeper from a loaded prefab and looks up the UI atlases it holds by
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtlasKeeper : MonoBehaviour {

	private static AtlasKeeper _instance = null;
	public static AtlasKeeper Instance {
		get {
			if(_instance == null) {
				GameObject tmp = (GameObject)Instantiate(ResourcesHelper.Load("Hud/AtlasKeeper", typeof(GameObject)) as GameObject);
				_instance = tmp.GetComponent<AtlasKeeper>();
			}
			return _instance;
		}
	}

	public List<UIAtlas> atlases = new List<UIAtlas>();

	public UIAtlas GetAtlas(string atlasName)
	{
		// Skips destroyed or null entries and returns null when no atlas name matches.
		return atlases.Find(item=>item != null && item.name == atlasName);
	}
}
