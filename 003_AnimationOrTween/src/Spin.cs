using UnityEngine;

[AddComponentMenu("NGUI/Examples/Spin")]
public class Spin : MonoBehaviour
{
	/// <summary>
	/// Measured in full turns per second, so 0.1 on y is 36 degrees per second.
	/// </summary>
	public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);

	Rigidbody mRb;
	Transform mTrans;

	void Start ()
	{
		mTrans = transform;
		mRb = GetComponent<Rigidbody>();
	}

	void Update ()
	{
		// When a Rigidbody is present, rotation runs in FixedUpdate through MoveRotation so it
		// interacts with physics.
		if (mRb == null) Rotate(Time.deltaTime);
	}

	void FixedUpdate ()
	{
		if (mRb != null) Rotate(Time.deltaTime);
	}

	/// <summary>
	/// Rotate the transform by the specified time-based delta.
	/// </summary>

	public void Rotate (float delta)
	{
		// Convert the time-based delta back into 0-1 space
		delta *= 360f;

		Quaternion q = Quaternion.Euler(rotationsPerSecond * delta);

		if (mRb == null)
			mTrans.rotation = mTrans.rotation * q;
		else
			mRb.MoveRotation(mRb.rotation * q);
	}
}
