using UnityEngine;

/// <summary>
/// A button with several looks (children named after the states, e.g. "commit", "replay", "spin"):
/// Set shows the look of one state, Activate turns the clicks on or off.
/// </summary>
public class UIToggleButton : MonoBehaviour {
	public GameObject[] states;

	public string State { get; private set; }
	public bool IsActive { get; private set; }

	public void Activate(bool active) {
		IsActive = active;
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null)
			box.enabled = active;
		UIButton button = GetComponent<UIButton>();
		if (button != null)
			button.isEnabled = active;
	}

	public void Set(string state) {
		if (State == state)
			return;
		State = state;
		if (states == null)
			return;
		foreach (GameObject look in states) {
			if (look != null)
				look.SetActive(look.name == state);
		}
	}
}
