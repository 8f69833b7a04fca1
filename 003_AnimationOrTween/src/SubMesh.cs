/*
 * Serializable record of one named, indexed material slot of a mesh, holding an enabled flag and a
 * link back to its SubMeshController. Changing the flag makes the controller rebuild at once, or
 * only marks it for a rebuild when atOverlay is set.
 */
using UnityEngine;

[System.Serializable]
public class SubMesh {
	public string	name;
	public int		index;
	public Material material;

	[SerializeField]
	SubMeshController _controller;
	
	[SerializeField]
	bool _enabled = true;

	public SubMesh (SubMeshController controller, string name, int index, Material material) {
		_controller = controller;
		this.name = name;
		this.index = index;
		this.material = material;
	}

	public bool Enabled {
		get {
			return this._enabled;
		}
		set {
			if (value != this._enabled) {
				SetEnabled (value, false);
			}
		}
	}

	public void SetEnabled (bool enabled, bool atOverlay) {
		if (enabled != _enabled) {
			_enabled = enabled;
			if (_controller != null) {
				if (atOverlay) {
					_controller.needRebuild = true;
				} else {
					_controller.Rebuild();
				}
			}
		}
	}
}
