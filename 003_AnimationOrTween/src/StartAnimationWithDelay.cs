/*
 * On Start, plays the assigned Animation after delay seconds, or after a random 0 to
 * maxValueForRandomDelay seconds when useRandomDelay is set.
 */
using UnityEngine;

public class StartAnimationWithDelay : MonoBehaviour {
	
	public float delay;
	public bool useRandomDelay;
	public Animation animation;
	public float maxValueForRandomDelay = 3f;
	// Use this for initialization
	void Start () {
		if(useRandomDelay)
		{
			delay = Random.Range(0,maxValueForRandomDelay);
		}
		// Invoke finds the method by name, so renaming IM_StartAnimation stops the animation from
		// playing.
		Invoke ("IM_StartAnimation", delay);
	}
	
	void IM_StartAnimation()
	{
		animation.Play();	
	}
}
