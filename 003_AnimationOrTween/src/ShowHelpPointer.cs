#pragma warning disable
using UnityEngine;

public class ShowHelpPointer : UnitEventAction
{
	protected override void Execute(BaseUnit unit)
	{
		// Does nothing when no HUD instance exists.
		base.Execute (unit);

		if(HUD.Instance != null)
		{
			HUD.Instance.ShowHelpPointer();
		}
	}
}
