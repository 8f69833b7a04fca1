using UnityEngine;

public class ObjectRotating : MonoBehaviour {
	public float x, y, z;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// x, y, z are degrees per second, scaled by frame time so the speed does not depend on
		// frame rate.
		transform.Rotate(new Vector3(x, y, z) * Time.deltaTime);
	}
}
