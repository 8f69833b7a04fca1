/*
 * Shows the HUD help pointer; skipped when no HUD instance exists.
 */
#pragma warning disable
using UnityEngine;

public class ShowHelpPointer : UnitEventAction
{
	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke (unit);

		if(HUD.Instance != null)
		{
			HUD.Instance.ShowHelpPointer();
		}
	}
}
