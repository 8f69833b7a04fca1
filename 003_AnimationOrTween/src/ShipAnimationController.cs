/*
 * When Start runs and the camera exists, starts the camera shake named by animationName, and
 * restarts it on every "OnShakeEnded" broadcast while enabled.
 */
using UnityEngine;

public class ShipAnimationController : MonoBehaviour {

    public string animationName;

    private void OnEnable()
    {
        Messenger.AddListener("OnShakeEnded", PlayAnim);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("OnShakeEnded", PlayAnim);
    }

    private void PlayAnim()
    {
        InGameCamera.StartShakeByIndex(animationName);
    }

     void Start() {
		if (InGameCamera.Instance != null) {
			PlayAnim ();
		}
     }
}
