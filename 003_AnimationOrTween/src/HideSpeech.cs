/// <summary>
/// Unit event action that calls the HUD speech tween callback if a HUD exists.
/// </summary>
public class HideSpeech : UnitEventAction
{

	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.TweenSpeechCallback();
		}
	}
}
