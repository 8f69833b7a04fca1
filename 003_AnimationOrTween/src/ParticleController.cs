/*
 * Plays a particle effect with a looping sound in response to clicks and to the
 * StartAllMenuEffects and StopAllMenuEffects messages. A Toggle effect flips on and off with each
 * click, and a Play effect starts on OnPlayParticleEvent. When repeatTime is positive, the start
 * message schedules IM_PlayAnim to repeat until the stop message arrives or the component is
 * disabled.
 */
using System;
using Audio;


public class ParticleController : UnityEngine.MonoBehaviour
{
	public UnityEngine.ParticleSystem particle;
    public UnityEngine.AudioClip audioClip;
	public enum EffectType
	{
		Play,
		Toggle
	};
	public float repeatTime;
	public EffectType type;
    /// <summary>
    /// Holds the sound object returned by the sound manager; the stop paths destroy it.
    /// </summary>
    UnityEngine.GameObject audioRef;
    public void OnEnable()
    {
		Messenger.AddListener("StartAllMenuEffects", new Callback(OnStartAllEffectsEvent));
		Messenger.AddListener("StopAllMenuEffects", new Callback(OnStopAllEffectsEvent));

    }

    public void OnDisable()
    {
        Messenger.RemoveListener("StartAllMenuEffects", new Callback(OnStartAllEffectsEvent));
        Messenger.RemoveListener("StopAllMenuEffects", new Callback(OnStopAllEffectsEvent));
        CancelInvoke("IM_PlayAnim");
    }

    void IM_PlayAnim()
    {
        Audio.Sound theSound = new Audio.Sound(audioClip);
        theSound.isLooped = true;
        audioRef = Audio.SoundManager.instance.Play(theSound, 5);
        particle.Play();
	}

	public void OnClick()
	{
        // Play-type effects ignore clicks.
        if (type == EffectType.Toggle)
        {

            if (particle.isPlaying)
            {
                particle.Stop();
                if (audioRef != null) UnityEngine.Object.Destroy(audioRef);
            }
            else
            {
                particle.Play();
                Audio.Sound theSound = new Audio.Sound(audioClip);
                theSound.isLooped = true;
                audioRef = Audio.SoundManager.instance.Play(theSound, 5);
            }

            return;

        }


	}


	public void OnPlayParticleEvent()
	{
		if (type == EffectType.Play)
		{
			particle.Play();
		}
	}


	public void OnStopAllEffectsEvent()
	{
        CancelInvoke("IM_PlayAnim");
		if (particle != null && particle.isPlaying)
		{
			particle.Stop();
			particle.Clear();
		}
        // Also removes any sound started by a click or by IM_PlayAnim.
        if (audioRef != null) UnityEngine.Object.Destroy(audioRef);
        return;
	}


	public void OnStartAllEffectsEvent()
	{
		if (repeatTime > 0)
		{
			// The first run comes after repeatTime seconds, then every repeatTime plus the
			// particle duration. For example, 2 and 3 give runs at 2, 7 and 12 seconds.
			InvokeRepeating("IM_PlayAnim", repeatTime, repeatTime + particle.duration);
		}
	}
}
