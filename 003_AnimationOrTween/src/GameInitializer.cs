/*
 * Creates the controller and HUD prefabs on Awake, except when the editor has loaded the Game
 * scene.
 */
using UnityEngine;

public class GameInitializer : MonoBehaviour {
    public GameObject gameControllerPrefab;
    public GameObject gameHUDPrefab;

    void Awake() {
        if (Application.isEditor && Application.loadedLevelName == "Game") return;
        Instantiate(gameControllerPrefab);
        Instantiate(gameHUDPrefab);
    }
}
