using UnityEngine;

/// <summary>
/// Keeps a UI object over a world object (balloons, pointers, the move popup). With NeedZoom the
/// object also scales with the game camera's zoom: nearer camera, bigger object.
/// </summary>
public class UIFollow2 : MonoBehaviour {
	public Transform target;
	public bool NeedZoom = false;

	Vector3 baseScale;
	float baseDistance;

	void Awake() {
		baseScale = transform.localScale;
	}

	void LateUpdate() {
		if (target == null)
			return;
		Camera gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
		Camera uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		if (gameCamera == null || uiCamera == null)
			return;
		Vector3 world = uiCamera.ViewportToWorldPoint(gameCamera.WorldToViewportPoint(target.position));
		transform.position = new Vector3(world.x, world.y, transform.position.z);

		if (NeedZoom) {
			float distance = Vector3.Distance(gameCamera.transform.position, target.position);
			if (baseDistance <= 0f)
				baseDistance = distance;
			if (distance > 0f)
				transform.localScale = baseScale * (baseDistance / distance);
		}
	}
}
