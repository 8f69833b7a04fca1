/*
 * At Start, applies animationSpeed to this object's water_bottom_layer_anim clip.
 */
using UnityEngine;

public class AnimationSpeed : MonoBehaviour
{
	Animation anim;
	public float animationSpeed = 1f;
	// Use this for initialization
	void Start ()
	{
		anim = GetComponent<Animation> ();
		anim ["water_bottom_layer_anim"].speed = animationSpeed;
	}
}
