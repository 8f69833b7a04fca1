/// <summary>
/// Both Create and Destroy use this one signature, so handlers must branch on theEvent.
/// </summary>
public delegate void AudioComponentListener(AudioComponent theComponent, AudioComponentEvent theEvent);

/// <summary>
/// Sits on a GameObject that plays a sound or music: tells its listeners when it is created and when
/// it is destroyed, and keeps the sound's own volume (BaseVolume) for later master-volume changes.
/// </summary>
public class AudioComponent : UnityEngine.MonoBehaviour
{
	public event AudioComponentListener Listner;

	public float BaseVolume = 1f;

	void Start()
	{
		if (Listner != null)
			Listner(this, AudioComponentEvent.Create);
	}

	void OnDestroy()
	{
		if (Listner != null)
			Listner(this, AudioComponentEvent.Destroy);
	}
}
