/*
 * Tweener that passes a linear blend of from and to to a callback on each update. Calling Begin
 * with a duration of zero or less samples the end value at once and disables the tweener.
 */
using UnityEngine;

public class TweenFloat : UITweener
{
	public float from;
	public float to;

	Callback<float> callback;
	protected override void OnUpdate (float factor, bool isFinished)
	{
		if (callback != null)
			callback(from * (1f - factor) + to * factor);
	}

	static public TweenFloat Begin (GameObject go, float duration, float from, float to, Callback<float> callback)
	{
		TweenFloat comp = Begin<TweenFloat>(go, duration);
		comp.from = from;
		comp.to	 = to;
		comp.callback = callback;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
