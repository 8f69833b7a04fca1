/*
 * Scrolls this renderer's material texture offset by offsetVector units per second.
 */
using UnityEngine;

public class ShiftUV : MonoBehaviour {
	
	public Vector2 offsetVector;
	public Vector2 initialOffset;
	
	void Start () {
		renderer.material.mainTextureOffset = initialOffset;
	}
	
	void Update () {
		renderer.material.mainTextureOffset += Time.deltaTime * offsetVector;
	}
	
}
