/*
 * Resets the attached UIScrollView's position on Start and on each later enable. Setting skipOnce
 * skips exactly one reset, and the flag then clears itself.
 */
using UnityEngine;

[RequireComponent(typeof(UIScrollView))]
public class ResetPosition : MonoBehaviour
{
	private
	bool mStarted;
	public bool Started { get { return mStarted; } }
 
	[System.NonSerialized]
	[HideInInspector]
	public bool skipOnce = false;
	
	#region MonoBehaviour
		
	void Start()
	{
		mStarted = true;
		ResetTime();
	}
	
	void OnEnable()
	{
		if (mStarted) 
		{
			ResetTime();
		}
	}
	
	void ResetTime()
	{
		if (skipOnce) 
		{
			skipOnce = false;
			return;
		}
		
		GetComponent<UIScrollView>().ResetPosition();	
	}
	#endregion
}
