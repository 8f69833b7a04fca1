// Replaces the weapon-trail plug-in's WeaponTrail component: keeps the trail's samples and lifetime, draws nothing.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A trail lives for `time` seconds of samples: started from the game's WeaponTrailData (read by
/// field name, as that class belongs to the game), sampled each animation sub-step, trimmed each
/// frame, and faded out (time falls to zero over fadeOutTime) when stopped.
/// </summary>
public class WeaponTrail : MonoBehaviour
{
	struct Section
	{
		public Vector3 position;
		public Vector3 up;
		public float timeCreated;
	}

	/// <summary>Seconds of samples the trail keeps; above zero while the trail is live.</summary>
	public float time;

	readonly List<Section> sections = new List<Section>();
	float desiredTime;
	float fadeOutTime;
	float minDistance;
	float height = 1f;
	bool alwaysUp;
	bool fadingOut;

	/// <summary>Starts (or restarts) the trail with the given WeaponTrailData; the object takes the trail's name.</summary>
	public void StartTrail(object trailData)
	{
		gameObject.name = Field<string>(trailData, "name");
		desiredTime = Field<float>(trailData, "desiredTime");
		if (desiredTime <= 0f)
			desiredTime = Field<float>(trailData, "time");
		fadeOutTime = Field<float>(trailData, "fadeOutTime");
		minDistance = Field<float>(trailData, "minDistance");
		height = Field<float>(trailData, "height");
		alwaysUp = Field<bool>(trailData, "alwaysUp");
		time = desiredTime;
		fadingOut = false;
	}

	/// <summary>Stops the trail: it fades out over fadeOutTime.</summary>
	public void FadeOut()
	{
		fadingOut = true;
	}

	/// <summary>Ends the trail at once.</summary>
	public void ResetTrail()
	{
		time = 0f;
		fadingOut = false;
		sections.Clear();
	}

	/// <summary>Adds a sample at the current pose, stamped with the given time.</summary>
	public void Iterate(float sampleTime)
	{
		Vector3 position = transform.position;
		if (sections.Count > 0 && Vector3.Distance(sections[sections.Count - 1].position, position) < minDistance)
			return;
		Section section = new Section();
		section.position = position;
		section.up = (alwaysUp ? Vector3.up : transform.up) * height;
		section.timeCreated = sampleTime;
		sections.Add(section);
	}

	/// <summary>Drops every sample.</summary>
	public void ClearTrail()
	{
		sections.Clear();
	}

	/// <summary>Once a frame: advances the fade-out and drops samples older than the trail's time.</summary>
	public void UpdateTrail(float now, float deltaTime)
	{
		if (fadingOut) {
			time = fadeOutTime <= 0f ? 0f : Mathf.Max(0f, time - desiredTime * deltaTime / fadeOutTime);
			if (time <= 0f)
				fadingOut = false;
		}
		sections.RemoveAll(s => s.timeCreated < now - time);
	}

	static T Field<T>(object data, string name)
	{
		FieldInfo field = data.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
		return field == null ? default(T) : (T)field.GetValue(data);
	}
}
