// Replaces the HighlightingSystem plug-in's HighlightableObject: keeps the highlight state (no outline is drawn).
using UnityEngine;

public class HighlightableObject : MonoBehaviour
{
	bool occluder;
	bool constantlyOn;
	Color constantColor;

	/// <summary>True while the object is an occluder (it hides highlights behind it).</summary>
	public bool IsOclluder { get { return occluder; } }

	public void OccluderOn() { occluder = true; }

	public void OccluderOff() { occluder = false; }

	/// <summary>Turns the constant highlight on in the given colour.</summary>
	public void ConstantOn(Color color)
	{
		constantColor = color;
		constantlyOn = true;
	}

	/// <summary>Turns the highlight off.</summary>
	public void Off() { constantlyOn = false; }

	/// <summary>Re-reads the renderers' materials after the model changed; with no outline drawn there is nothing to rebuild.</summary>
	public void ReinitMaterials() { }
}
