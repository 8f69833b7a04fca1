using UnityEngine;

/// <summary>
/// Sizes the balloon (UIBalloon on the same object) around the widgets under its content:
/// their bounds plus offset.
/// </summary>
public class BalloonResizer : MonoBehaviour {
	public Transform content;
	public Vector2 offset;

	public void Resize() {
		UIBalloon balloon = GetComponent<UIBalloon>();
		if (balloon == null || content == null)
			return;
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(content, content);
		balloon.width = Mathf.RoundToInt(bounds.size.x + offset.x);
		balloon.height = Mathf.RoundToInt(bounds.size.y + offset.y);
	}
}
