/*
 * Triggers a named InGameCamera shake after a delay, unless the object is inactive and
 * shakeWhenInActive is false.
 */
using UnityEngine;

public class CameraShakeInvoker : MonoBehaviour {

	public string animationName;
	public float delay;
	public bool shakeWhenInActive = true;

	private void IM_CameraShake()
	{
		if( gameObject.activeInHierarchy || shakeWhenInActive )
		{
			InGameCamera.StartShakeByIndex(animationName);
		}
	}
	private void Start () {
		this.Invoke("IM_CameraShake", delay);
	}
}
