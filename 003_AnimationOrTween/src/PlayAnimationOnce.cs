/// <summary>
/// Unit event action that plays a named animation once on a character unit with the given fade-in
/// and fade-out times. It logs a warning for units that are not characters and an error when the
/// name is missing.
/// </summary>
public class PlayAnimationOnce : UnitEventAction
{
	public string animationName;
	public float fadeInTime;
	public float fadeOutTime;

	protected override void Invoke (BaseUnit unit)
	{
		base.Invoke (unit);
		if (!(unit is BaseCharacter))
		{
			DebugUtils.LogWarning("Animation cannot be played on non character units.");
			return;
		}

		if (!string.IsNullOrEmpty(animationName))
		{
			((BaseCharacter)unit).animationController.PlayAnimationOnce(animationName,fadeInTime,fadeOutTime);
		}
		else
		{
			DebugUtils.LogError("Cannot play animation with undefined animation name.");
		}
	}

	public override void FromJson(System.Collections.Hashtable json)
	{
		base.FromJson(json);

		
		if (json.Contains("an")) { animationName = (string)json["an"]; }
		// If a fade key is absent, that time keeps its current value, which is 0 on a new
		// instance.
		if (json.Contains("fi")) { fadeInTime = json.GetFloat("fi"); }
		if (json.Contains("fo")) { fadeOutTime = json.GetFloat("fo"); }
	}
	
	public override void ToJsonObject(System.Collections.Hashtable json)
	{
		base.ToJsonObject(json);
		
		json["an"] = animationName;
		json["fi"] = fadeInTime;
		json["fo"] = fadeOutTime;
	}
}
