/*
 * Keeps this GameObject alive when a new scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

    public void Awake() {
        DontDestroyOnLoad(gameObject);
    }

}
