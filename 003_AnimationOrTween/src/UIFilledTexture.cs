using UnityEngine;

/// <summary>
/// A texture drawn filled from the bottom up to FillAmount (0..1) of its height; the booster icon
/// empties as FillAmount goes down.
/// </summary>
public class UIFilledTexture : UITexture
{
	[SerializeField] float mFillAmount = 1f;

	public float FillAmount
	{
		get { return mFillAmount; }
		set
		{
			float fill = Mathf.Clamp01(value);
			if (mFillAmount == fill) return;
			mFillAmount = fill;
			MarkAsChanged();
		}
	}

	public override Vector4 drawingDimensions
	{
		get
		{
			Vector4 full = base.drawingDimensions;
			return new Vector4(full.x, full.y, full.z, full.y + (full.w - full.y) * mFillAmount);
		}
	}
}
