/// <summary>
/// Both Create and Destroy use this one signature, so handlers must branch on theEvent.
/// </summary>
public delegate void AudioComponentListener(AudioComponent theComponent, AudioComponentEvent theEvent);
