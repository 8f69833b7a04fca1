/*
 * Plays a sheep bleat while making sure only one sheep bleats at a time across all instances,
 * using a shared static flag. Starting a bleat sets the flag and a timer of clip length plus a
 * random pause; Update counts the timer down and clears the flag. TryToBleat only starts a bleat
 * while the in-game camera is active, and ForceToBleat skips every check.
 */
using UnityEngine;
using Audio;

public class SheepBleater : MonoBehaviour {

	public	AudioClip sound;
	public 	float minDelay;
	public	float maxDelay;
	
	private				Sound		bleatSound;
	/// <summary>
	/// Only the instance that started the current bleat has a positive timer, so only that instance
	/// clears the shared flag.
	/// </summary>
	private				float		timeUntilNextBleat = 0;
	private static		bool		isPlayingBleat = false;			// STATIC SO ONLY ONE SHEEP CAN BLEAT AT A TIME

	public static	bool IsPlayingBleat
	{
		get
		{
			return isPlayingBleat;
		}
	}

	void Awake()
	{
		bleatSound = new Sound(sound);
	}

	void OnDestroy()
	{
		// Release the shared flag if this instance still holds it.
		if (timeUntilNextBleat > 0)
		{
			isPlayingBleat = false;
			timeUntilNextBleat = 0;
		}
	}

	public void TryToBleat()
	{
		if (!IsPlayingBleat)
		{
			if (HUD.Instance != null && 
				HUD.Instance.inGameCameraObj != null &&
				HUD.Instance.inGameCameraObj.activeSelf &&
				sound != null)
			{
				
				// Example: a 1.5 s clip with delays from 2 to 4 blocks every sheep for 3.5 to 5.5
				// s.
				timeUntilNextBleat = sound.length + Random.Range(minDelay,maxDelay);
				isPlayingBleat = true;
				SoundManager.instance.Play(bleatSound);
			}
		}
	}

	public void ForceToBleat()
	{
		timeUntilNextBleat = sound.length + Random.Range(minDelay,maxDelay);
		isPlayingBleat = true;
		SoundManager.instance.Play(bleatSound);
	}
	
	void Update () 
	{
		if (timeUntilNextBleat > 0)
		{
			timeUntilNextBleat -= Time.deltaTime;
			if (timeUntilNextBleat <= 0)
			{
				isPlayingBleat = false;
				timeUntilNextBleat = 0;
			}
		}
	}

}
