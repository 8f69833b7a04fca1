/*
 * Registers this object in GUIController's static screen or subScreen slot while enabled;
 * disabling a main screen empties both slots.
 */
using UnityEngine;

public class ScreenIdentifier : MonoBehaviour {

	public string			idName;
	public GUIController	gui;
	public bool 			isMain = true;

	void OnEnable() {
		if (isMain) {
			GUIController.screen = this;
		} else {
			GUIController.subScreen = this;
		}
	}

	void OnDisable() {
		if (isMain) {
			GUIController.screen = null;
			GUIController.subScreen = null;
		} else {
			GUIController.subScreen = null;
		}
	}
}
