using UnityEngine;

/// <summary>
/// The hexagon sprite of a tile.
/// </summary>
public class UIHexSprite : UISprite {
	/// <summary>
	/// The size of the hexagon on the board, which lies flat: width along x, height along z (widget
	/// size times the local scale); HexGrid spaces the tiles by it.
	/// </summary>
	public Vector3 GetSize() {
		Vector3 scale = transform.localScale;
		return new Vector3(width * scale.x, 0f, height * scale.y);
	}
}
