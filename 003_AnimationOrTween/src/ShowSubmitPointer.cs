#pragma warning disable
using UnityEngine;

public class ShowSubmitPointer : UnitEventAction
{
	protected override void Execute(BaseUnit unit)
	{
		base.Execute (unit);

		// Shows both the submit and end-turn pointers, only when a HUD exists.
		if(HUD.Instance != null)
		{
			HUD.Instance.ShowSubmitPointer();
			HUD.Instance.ShowEndTurnPointer();
		}
	}
}
