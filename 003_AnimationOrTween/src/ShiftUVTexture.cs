/*
 * Scrolls an NGUI UITexture's uvRect at speed per second and destroys the game object once the x
 * offset reaches ±1.
 */
using UnityEngine;

public class ShiftUVTexture : MonoBehaviour {
	
	public Vector2 speed;
	public Vector2 initialOffset;
	
	void Start () {
		Rect val =  GetComponent<UITexture>().uvRect;
		val.x += initialOffset.x;
		val.y += initialOffset.y;
		GetComponent<UITexture>().uvRect = val;
	}
	
	void Update () {
		Rect val =  GetComponent<UITexture>().uvRect;
		val.x += Time.deltaTime * speed.x;
		val.y += Time.deltaTime * speed.y;
		// Example: a speed.x of 0.25 starting at 0 reaches 1 after 4 seconds.
		if(val.x <= -1 || val.x >= 1)
		{
			val.x = 0;
			val.y = 0;
			Destroy(this.gameObject);
		}
		GetComponent<UITexture>().uvRect = val;
	}
	
}
