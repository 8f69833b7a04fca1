/*
 * Enables the HUD replay control pointers; nothing happens without a HUD.
 */
#pragma warning disable
using UnityEngine;

public class ShowUndoPointer : UnitEventAction
{
	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke (unit);

		if(HUD.Instance != null)
		{
			HUD.Instance.EnableReplayControlsPointers();
		}
	}
}
