/*
 * Removes its own GameObject as soon as the object wakes.
 */
using UnityEngine;

public class SteamExitButtonController : MonoBehaviour {

	void Awake () {
        Destroy(gameObject);
	}
}
