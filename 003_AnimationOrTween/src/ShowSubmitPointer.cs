/*
 * Shows the HUD submit pointer and scales up the submit button when a HUD exists.
 */
#pragma warning disable
using UnityEngine;

public class ShowSubmitPointer : UnitEventAction
{
	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke (unit);

		if(HUD.Instance != null)
		{
			HUD.Instance.ShowSubmitPointer();
			HUD.Instance.ScaleUpSubmitButton();
		}
	}
}
