/*
 * Lets the user spin a target model around its Y axis by dragging. Each drag turns the target at
 * once, turns off its Spin auto-rotation and starts a SpringRotation toward a further angle. Spin
 * is turned back on when that spring finishes, or on release if no spring is running. Show resets
 * the rotation, restarts Spin and reveals the balloons.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Spin With Mouse")]
public class SpinWithMouse : MonoBehaviour
{
	public Transform target;
	public GameObject balloons;
	public float speed = 1f;
	public Vector3 defaultRotation = Vector3.zero;

	public void Show()
	{
		if (target != null) target.localRotation = Quaternion.Euler(defaultRotation);
		TurnOnSpin();
        if (balloons != null) balloons.SetActive(true);
	}

	void OnDrag(Vector2 delta)
	{
		// Clearing the click notification keeps a drag from also counting as a click.
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;

		if (target != null)
		{
			SpringRotation tar = target.GetComponent<SpringRotation>();
			if (tar != null) tar.enabled = false;
			target.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * target.localRotation;
			target.GetComponent<Spin>().enabled = false;
			// Example: a delta.x of 10 at speed 1 turns the target -5° at once, then springs it a
			// further -30°.
			SpringRotation sr = SpringRotation.Begin(target.gameObject, Quaternion.Euler(0f, -3f  * delta.x * speed, 0f) * target.localRotation, 10f);
			sr.onFinished = OnationFinished;
		}
	}

	public void TurnOffSpin()
	{
		target.GetComponent<Spin>().enabled = false;
	}

	public void TurnOnSpin()
	{
		target.GetComponent<Spin>().enabled = true;
	}

	void OnationFinished(SpringRotation rot)
	{
		
		target.GetComponent<Spin>().enabled = true;
	}

	public void OnPress(bool pressed)
	{
		if(pressed)
			target.GetComponent<Spin>().enabled = false;
		else
		{
			SpringRotation tar = target.GetComponent<SpringRotation>();
			// Turning Spin back on during an active spring would fight the spring's rotation, so
			// it waits for the spring's onFinished instead.
			if (tar == null || (tar != null && !tar.enabled))
				target.GetComponent<Spin>().enabled = true;
		}
	}
}
