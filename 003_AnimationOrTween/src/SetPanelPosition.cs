using UnityEngine;

/// <summary>
/// Puts a scrolled panel back at a saved position: the panel moves to position and its clip offset
/// moves the other way, as scrolling does, so the same content shows again.
/// </summary>
public class SetPanelPosition : MonoBehaviour
{
	public Vector3 position
	{
		get { return transform.localPosition; }
		set
		{
			Vector3 delta = value - transform.localPosition;
			transform.localPosition = value;
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null)
			{
				Vector2 clipOffset = panel.clipOffset;
				panel.clipOffset = new Vector2(clipOffset.x - delta.x, clipOffset.y - delta.y);
			}
		}
	}
}
