/*
 * Moves the object away from its start position according to device tilt on each physics step.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
	public float sensitivityX = 1.0f;
	public float sensitivityY = 1.0f;
	public float smoothSpeed = 0.5f;
	private Vector3 origDude = Vector3.zero;
	private Vector3 destDude = Vector3.zero;
	private float accelX, accelY;


	void Start()
	{
		origDude = gameObject.transform.position;
	}


	void FixedUpdate()
	{
		accelX = Input.acceleration.x;
		accelY = -Input.acceleration.y;

		destDude = new Vector3(origDude.x + accelX * sensitivityX,
								origDude.y + accelY * sensitivityY,
								origDude.z);

		// Lerps from the fixed origin rather than the current position. With smoothSpeed 0.5 and
		// tilt x 0.4, it sits 0.2 right of the origin on every step, with no easing over time.
		gameObject.transform.position = Vector3.Lerp(origDude, destDude, smoothSpeed);
	}
}
