using UnityEngine;

/// <summary>
/// The hexagon sprite of a tile.
/// </summary>
public class UIHexSprite : UISprite {
	/// <summary>
	/// The size of the hexagon in its parent's units (widget size times the local scale).
	/// </summary>
	public Vector3 GetSize() {
		Vector3 scale = transform.localScale;
		return new Vector3(width * scale.x, height * scale.y, 0f);
	}
}
