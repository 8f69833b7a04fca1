/*
 * Tweens a BaseUnit's local scale between fromScale and toScale, and each update lerps by the
 * tween factor. DoStartScaleTween starts a grow-in or shrink-out tween on the unit's GameObject.
 * If a tweener already exists, it takes the unit's full-size scale from that tweener rather than
 * from a possibly mid-tween transform. StartScaleDown ends a tween at once by firing its finished
 * callbacks. Awake must have cached the BaseUnit before Scale is read or written.
 */
using UnityEngine;


public class BaseUnitScaleTweener : UITweener
{
	BaseUnit baseUnit;

	public Vector3 fromScale = new Vector3 (1, 1, 1);
	public Vector3 toScale   = new Vector3 (1, 1, 1);
	public bool isUp         = true;
	public Vector3 Scale
	{
		set
		{
			baseUnit.gameObject.transform.localScale = new Vector3 (value.x, value.y, value.z);
		}
		get { return baseUnit.gameObject.transform.localScale; }
	}

	void Awake ()
	{
		baseUnit = GetComponent <BaseUnit> ();
	}

	protected override void OnUpdate (float factor, bool isFinished)
	{
		Scale = Vector3.Lerp (fromScale, toScale, factor);
	}

	public static void StartScaleDown (BaseUnit baseUnit)
	{
		BaseUnitScaleTweener baseUnitScaleTweener = baseUnit.GetComponent <BaseUnitScaleTweener> ();
		if (baseUnitScaleTweener == null)
		{
			return;
		}

		Vector3 scaleToChange = Vector3.one;

		if (baseUnit.shadow != null)
		{
			scaleToChange = baseUnit.transform.localScale;
		}

		// isUp picks the end state. An up tween snaps to (1,1,1), and any other tween snaps to
		// 0.01 on each axis.
		if (baseUnitScaleTweener.isUp)
		{
			scaleToChange = Vector3.one;
		}
		else
		{
			scaleToChange = new Vector3 (0.01f, 0.01f, 0.01f);
		}

		// The one-shot callback snaps the scale and rebuilds the range. For example, (1,1,1) gives
		// toScale (1,1,1) and fromScale (0,0,0). Execute then runs the finished callbacks
		// immediately.
		EventDelegate.Add (baseUnitScaleTweener.onFinished, delegate () 
				{
					baseUnitScaleTweener.Scale = scaleToChange;
					baseUnitScaleTweener.toScale = scaleToChange;
					baseUnitScaleTweener.fromScale =  Vector3.one - scaleToChange;
				}, true);

		EventDelegate.Execute (baseUnitScaleTweener.onFinished);
	}

	public static BaseUnitScaleTweener DoStartScaleTween (BaseUnit baseUnit, float duration, float delay, bool up)
	{
		Vector3 scaleToChange = Vector3.one;

		scaleToChange = baseUnit.transform.localScale;

		BaseUnitScaleTweener oldTween = baseUnit.GetComponent<BaseUnitScaleTweener>();

		if (oldTween != null)
		{
			// An up tween ends at full size and a down tween starts from it, so either way this
			// recovers the full-size scale.
			if (oldTween.isUp)
			{
				scaleToChange = oldTween.toScale;
			}
			else
			{
				scaleToChange = oldTween.fromScale;
			}
		}

		BaseUnitScaleTweener baseUnitScaleTweener = UITweener.Begin <BaseUnitScaleTweener> (baseUnit.gameObject, duration);

		baseUnitScaleTweener.isUp = up;
		if (up)
		{
			// Growing starts at 0.001 and the transform is set there at once, so the unit stays
			// near-invisible during the delay.
			baseUnitScaleTweener.fromScale = new Vector3 (0.001f, 0.001f, 0.001f);
			baseUnitScaleTweener.toScale = scaleToChange;
			baseUnit.transform.localScale = new Vector3 (0.001f, 0.001f, 0.001f);
		}
		else
		{
			baseUnitScaleTweener.toScale = new Vector3 (0.001f, 0.001f, 0.001f);
			baseUnitScaleTweener.fromScale = scaleToChange;
		}
		baseUnitScaleTweener.delay = delay;

		// After the first finish the delay is cleared, so replaying this tweener starts without
		// waiting.
		EventDelegate.Add (baseUnitScaleTweener.onFinished, delegate () 
				{
					baseUnitScaleTweener.delay = 0;
				}, true);

		return baseUnitScaleTweener;
	}
}
