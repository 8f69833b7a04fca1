/*
 * Plays a clip on OnPlayActiveSoundEvent when this object's ActiveAnimation is playing or
 * ignoreActiveAnimation is set. The returned sound object is destroyed when StopAllMenuEffects is
 * sent.
 */
using System;
using Audio;

public class PlaySound : UnityEngine.MonoBehaviour
{
    public UnityEngine.AudioClip audioClip;
    UnityEngine.GameObject audioRef;

	public bool ignoreActiveAnimation;

	public void OnEnable()
	{
		Messenger.AddListener("StopAllMenuEffects", new Callback(OnStopAllEffectsEvent));
    }

    public void OnDisable()
    {
        Messenger.RemoveListener("StopAllMenuEffects", new Callback(OnStopAllEffectsEvent));
    }

	void OnPlayActiveSoundEvent()
	{
        Audio.Sound theSound = new Audio.Sound(audioClip);

		// Without an ActiveAnimation component, the sound plays only if ignoreActiveAnimation is
		// true.
		if ((GetComponent<ActiveAnimation>() != null && GetComponent<ActiveAnimation>().isPlaying) || ignoreActiveAnimation)
		{
            audioRef = Audio.SoundManager.instance.PlaySound(theSound);	
		}
	}

	public void OnStopAllEffectsEvent()
	{
        if (audioRef != null) UnityEngine.Object.Destroy(audioRef);
        return;
	}


}
